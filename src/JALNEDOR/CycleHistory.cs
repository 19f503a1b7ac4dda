/*
 * Reports one play cycle's results to the server: the score, play and continue counts, and seven
 * item counts. It adds the generate id, a debug flag and the app version. The request goes through
 * Json2.JsonController. A null JSON reply counts as failure, which logs an error and calls
 * failure. Any other reply is passed to success. Both callbacks are optional.
 */
using System;
using UnityEngine;

namespace JALNEDOR {
    /// <summary>
  	/// サイクル関連サーバー通信用
	/// </summary>
	public class CycleHistory {

		/// <summary>
		/// サイクルの枚数を記録する
		/// </summary>
		/// <param name="score">スコア数</param>
		/// <param name="play_count">プレイ回数</param>
		/// <param name="continue_count">コンティニュー回数</param>
		/// <param name="success">成功時</param>
		/// <param name="failure">失敗時</param>
		public static void InsertGameCycle(int score,
			int play_count,
			int continue_count,
			int item1_count,
			int item2_count,
			int item3_count,
			int item4_count,
			int item5_count,
			int item6_count,
			int item7_count,
			Action<JALNEDOR.Json2.JsonBase> success = null, Action failure = null) {

			Action<Json2.JsonBase> callback = (json) => {
				if (json == null) {
				   if (failure != null) failure();
                    Debug.LogError("InsertGameCycle : 通信失敗");
                } else {
				   if (success != null) success(json);
				}
			};
			
			// The parameters are given as a flat list of alternating field names and values.
			new Json2.JsonController(Url.CycleHistory("InsertGameCycleAddDiamondPiace"), new object[] {
				"generate_id", MainManager.GenerateId,
				"score", score,
				"play_count", play_count,
				"continue_count", continue_count,
				"item1_count", item1_count,
				"item2_count", item2_count,
				"item3_count", item3_count,
				"item4_count", item4_count,
				"item5_count", item5_count,
				"item6_count", item6_count,
				"item7_count", item7_count,
				"debug", GameController.DebugMode ? 1 : 0,
				"app_ver", Application.version
			}).Start<JALNEDOR.Json2.JsonBase>(callback);


		}
	}
}
