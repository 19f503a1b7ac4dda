/*
 * Fetches the current incentive from the server and keeps it in a static property that
 * IncentiveController reads. The caller's callback runs after that property is updated.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// サーバーのインセンティブ(URLを開くと報酬がもらえる告知)を扱います.
	/// </summary>
	public static class Incentive
	{
		/// <summary>
		/// 今のインセンティブ. 取得できていなければnull.
		/// </summary>
		public static IncentiveDto DefaultIncentive { get; private set; }

		/// <summary>
		/// 今のインセンティブを取得してDefaultIncentiveに入れます. 失敗したときはnullが渡ります
		/// </summary>
		public static JsonController SetDefaultIncentive(Action<IncentiveJson> callback)
		{
			Action<IncentiveJson> onResponse = (json) =>
			{
				// On a failed request the previously stored incentive is kept, not cleared.
				if (json == null)
				{
					Debug.LogError("SetDefaultIncentive : 通信失敗");
				}
				else
				{
					DefaultIncentive = json.incentive;
				}
				// The caller is notified in both cases, after DefaultIncentive has been set on
				// success.
				if (callback != null) callback(json);
			};

			// HTTP POST
			return new JsonController(Url.Incentive("GetDefaultIncentive"),
				"generate_id", MainManager.GenerateId
			).Start<IncentiveJson>(onResponse);
		}
	}

	[Serializable]
	public class IncentiveJson : JsonBase
	{
		public IncentiveDto incentive;
	}

	/// <summary>
	/// incentiveType 1:ダイヤ 2:貫通 3:オール 4:色変更、incentiveVolume個.
	/// </summary>
	[Serializable]
	public class IncentiveDto
	{
		public int id;
		public string title;
		public string message;
		public string textOk;
		public string textNg;
		public string url;
		public int incentiveType;
		public int incentiveVolume;
	}
}
