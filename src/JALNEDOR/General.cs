using System;
using System.Collections.Generic;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// サーバー側の設定(汎用データ)を扱います.
	/// </summary>
	public class General
	{
		/// <summary>
		/// 汎用データの一覧を取得します. 失敗したときは null が渡ります
		/// </summary>
		public JsonController GetGeneralList(Action<GeneralJson> callback)
		{
			// HTTP POST
			return new JsonController(Url.General("GetGeneralList"),
				"generate_id", MainManager.GenerateId,
				"app_ver", Application.version
			).Start<GeneralJson>(callback);
		}
	}

	[Serializable]
	public class GeneralJson : JALNEDOR.Json2.JsonBase
	{
		public List<GeneralDto> generalList;
	}

	/// <summary>
	/// id ごとに int1..3 / string1..3 の意味が変わります(GeneralController 参照).
	/// </summary>
	[Serializable]
	public class GeneralDto
	{
		public int id;
		public int int1;
		public int int2;
		public int int3;
		public string string1;
		public string string2;
		public string string3;
	}
}
