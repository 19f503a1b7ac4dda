/*
 * Wraps three POST requests for presents, and each returned JsonController is already started. The
 * two list requests turn their optional success and failure handlers into one callback through
 * Callback. GetPresent passes its callback through unchanged, so that callback must handle null
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// プレゼント(ギフト)のデータを扱います.
	/// </summary>
	public class Present
	{
		/// <summary>
		/// 受け取れるプレゼントの一覧を取得します
		/// </summary>
		public JsonController LoadPresentList(string generateId, Action<PresentJson> success = null, Action failure = null)
		{
			// HTTP POST
			return new JsonController(Url.Present("LoadPresentList"),
				"generate_id", generateId
			).Start<PresentJson>(Callback("LoadPresentList", success, failure));
		}

		/// <summary>
		/// 受け取ったプレゼントの履歴を取得します
		/// </summary>
		public JsonController LoadPresentHistoryList(string generateId, Action<PresentJson> success = null, Action failure = null)
		{
			// HTTP POST
			return new JsonController(Url.Present("LoadPresentHistoryList"),
				"generate_id", generateId
			).Start<PresentJson>(Callback("LoadPresentHistoryList", success, failure));
		}

		/// <summary>
		/// プレゼントを受け取ります. 失敗したときは null か eof が false の応答が渡ります
		/// </summary>
		public JsonController GetPresent(string generateId, int[] presentIds, Action<JsonBase> callback)
		{
			// HTTP POST
			return new JsonController(Url.Present("GetPresent"),
				"generate_id", generateId,
				"present_ids", string.Join(",", presentIds)
			).Start<JsonBase>(callback);
		}

		/// <summary>
		/// Builds the response handler. A null response runs failure and then logs, and a non-null
		/// one runs success. Either handler may be omitted.
		/// </summary>
		private static Action<PresentJson> Callback(string name, Action<PresentJson> success, Action failure)
		{
			return (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError(name + " : 通信失敗");
				}
				else if (success != null) success(json);
			};
		}
	}

	[Serializable]
	public class PresentJson : JALNEDOR.Json2.JsonBase
	{
		public List<PresentDto> presentList;
	}

	[Serializable]
	public class PresentDto
	{
		public int id;
		public int itemId;	//!< 1:ダイヤ 2:ライフ 3:チケット 4:貫通 5:オールマイティ 6:カラーチェンジ
		public int count;
		public string description;
		public string start;	//!< yyyy-MM-dd HH:mm:ss

		public DateTime Start
		{
			// Parsed on every access with invariant culture. A value that does not match the
			// pattern exactly, such as one missing its seconds part, throws FormatException.
			get { return DateTime.ParseExact(start, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
		}
	}
}
