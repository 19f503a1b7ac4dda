using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// ユーザーの登録とログインを行います. GenerateId は SaveData の「GenerateIdSave」に保存されます.
	/// </summary>
	public class User
	{
		public string GenerateId
		{
			get { return SaveData.GenerateId; }
			set { SaveData.GenerateId = value; }
		}

		/// <summary>
		/// 新しいユーザーを登録します. 失敗したときは null が渡ります
		/// </summary>
		public JsonController Register(Action<UserJson> callback)
		{
			// HTTP POST
			return new JsonController(Url.User("Register"),
				"app_ver", Application.version
			).Start<UserJson>(callback);
		}

		/// <summary>
		/// 保存されている GenerateId でログインします. 失敗したときは null が渡ります
		/// </summary>
		public JsonController Login(Action<UserJson> callback)
		{
			// HTTP POST
			return new JsonController(Url.User("Login"),
				"generate_id", GenerateId,
				"app_ver", Application.version
			).Start<UserJson>(callback);
		}
	}

	[Serializable]
	public class UserJson : JALNEDOR.Json2.JsonBase
	{
		public UserDto user;
	}

	[Serializable]
	public class UserDto
	{
		public string generateId;
	}
}
