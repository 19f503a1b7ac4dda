/*
 * Reports a diamond spend to the server by passing its fields, plus the generate id, debug flag (1
 * or 0) and app version, to a JsonController; sub_int and sub_string default to 0 and empty.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// ダイヤ使用履歴のデータを扱います.
	/// </summary>
	public class DiamondUseHistory
	{
		/// <summary>
		/// ダイヤ使用を登録
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static void InsertDiamondUse(string type_name, int type_id, int use_num, int rest_num, int sub_int = 0, string sub_string = "", Action<JsonBase> success = null, Action failure = null)
		{
			// A null reply is the failure case: failure runs if given, and the error is logged
			// either way.
			Action<JsonBase> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("InsertDiamondUse : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			new JsonController(Url.DiamondUseHistory("InsertDiamondUse"),
				"generate_id", MainManager.GenerateId,
				"type_name", type_name,
				"type_id", type_id,
				"use_num", use_num,
				"rest_num", rest_num,
				"sub_int", sub_int,
				"sub_string", sub_string,
				"debug", GameController.DebugMode ? 1 : 0,
				"app_ver", Application.version
				).Start<JsonBase>(callback);
		}
	}
}
