/*
 * Sends a POST marking the referrer type as user without waiting for the result. A failed request
 * is only logged.
 */
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// 流入元を送ります.
	/// </summary>
	public class Referrer
	{
		/// <summary>
		/// 流入元をユーザーとして送ります. 結果は待ちません
		/// </summary>
		public void SendReferrerTypeUser(string generateId)
		{
			// HTTP POST
			new JsonController(Url.Referrer("SendReferrerTypeUser"),
				"generate_id", generateId,
				"type", "user",
				"app_ver", Application.version
			).Start<JsonBase>((json) =>
			{
				if (json == null) Debug.LogError("SendReferrerTypeUser : 通信失敗");
			});
		}
	}
}
