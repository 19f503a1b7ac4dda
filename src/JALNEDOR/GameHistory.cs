/*
 * Records play results and rewarded-video grants on the server. Each method wraps the caller's
 * success and failure callbacks in one that treats a null reply as failure. It then passes a flat
 * list of alternating keys and values to JsonController and starts it. Both uploads attach the
 * generate id, the debug flag (1 or 0) and the app version; InsertGameNormal also sends the stage
 * data version. VideoType and VideoTitleArray describe the kinds of rewarded video.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// ゲームプレイ履歴のデータを扱います.
	/// </summary>
	public class GameHistory
	{
		/// <summary>
		/// ゲームプレイ通常ステージの結果の登録を行います
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static void InsertGameNormal(int level, int result, int score, int star, int play_count, int play_count_max, int play_time, int continue_count, int plusball_count, int item1, int item2, int item3, int sub_int, string sub_string, Action<JsonBase> success = null, Action failure = null)
		{
			// Null means no parsed reply came back: failure, if given, runs first and then the
			// error is logged; any other reply goes to success.
			Action<JsonBase> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("InsertGameNormal : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			new JsonController(
				Url.GameHistory("InsertGameNormal"),
				"generate_id", MainManager.GenerateId,
				"version", StageData.StageVersion,
				"level", level,
				"result", result,
				"score", score,
				"star", star,
				"play_count", play_count,
				"play_count_max", play_count_max,
				"play_time", play_time,
				"continue_count", continue_count,
				"plusball_count", plusball_count,
				"item1", item1,
				"item2", item2,
				"item3", item3,
				"debug", GameController.DebugMode ? 1 : 0,
				"sub_int", sub_int,
				"sub_string", sub_string,
				"app_ver", Application.version
			).Start<JsonBase>(callback);

		}

		/// <summary>
		/// 動画見た報酬を登録
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static void InsertVideo(string type_name, int type_id, int get_type, int get_num, int play_level, int play_count, int sub_int, string sub_string, Action<JsonBase> success = null, Action failure = null)
		{
			// Same null-as-failure wrapping as InsertGameNormal.
			Action<JsonBase> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("InsertVideo : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			new JsonController(Url.GameHistory("InsertVideo"), success, failure,
				"generate_id", MainManager.GenerateId,
				"type_name", type_name,
				"type_id", type_id,
				"get_type", get_type,
				"get_num", get_num,
				"play_level", play_level,
				"play_count", play_count,
				"debug", GameController.DebugMode ? 1 : 0,
				"sub_int", sub_int,
				"sub_string", sub_string,
				"app_ver", Application.version
			).Start<JsonBase>(callback);
		}

		/// <summary>
		/// Numbering starts at 1, so BoostRetry is 1, LoginBonusAgain 2 and FirstAlmighty 3.
		/// </summary>
		public enum VideoType { BoostRetry = 1, LoginBonusAgain, FirstAlmighty}

 		/// <summary>
 		/// Titles are listed in VideoType's order; since the enum starts at 1, a type's title sits
 		/// at index (int)type - 1, e.g. LoginBonusAgain (2) at index 1.
 		/// </summary>
 		public static string[] VideoTitleArray = { "ブーストリトライ", "ログインボーナス再度", "初球オールマイティ" };
	}
}
