/*
 * Uploads a summary of the player's saved state to the server. Send, SendAddLogin and
 * SendAddOutProgress each total the stars over all stages and build a star_rate string and a
 * per-world star string. They post these with currency, item and progress counts read from
 * SaveData, and differ only in the trailing fields: login count, then out progress. LoginGetSend
 * sends just the generate id and diamond count. Every method turns a null reply into a failure
 * call plus an error log, and returns its started JsonController.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// ユーザーデータ機能のデータを扱います.
	/// </summary>
	public static class UserData
	{
		/// <summary>
		/// ユーザー情報の登録を行います
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController Send(Action<UserJson> success = null, Action failure = null)
		{
			// A null reply is the sole failure signal: failure runs if given and the error is
			// logged either way; any non-null reply goes to success.
			Action<UserJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("Send : 通信失敗");
				}
				else if (success != null) success(json);
			};

			//スターの取得数取得
			StageSelectData stageSelectData = new StageSelectData();

			//ワールドごとのステージ数を計算
			int levelMax = 0;
			// levelMax is the stage count over all worlds, e.g. worlds of 20, 20 and 20 stages
			// give 60.
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				levelMax += stageSelectData.OrderIdMaxArrey[i];
			}

			//総獲得スター数を算出
			int totleStar = 0;
			// Stages are numbered from 1, so StarLoad is asked for 1 through levelMax. With 45
			// stars over 60 stages, the star_rate string below is 45_60_75%; the percent is
			// truncated, so 2 stars over 3 stages gives 66. If levelMax is 0, the float quotient
			// is NaN and the int cast has no defined value.
			for (int i = 0; i < levelMax; i++)
			{
				totleStar += SaveData.StarLoad(i + 1);
			}

			//スター獲得数の獲得割合を<現在獲得スター数/ステージ数/パーセント>にしたstring
			string starRate = totleStar + "_" + levelMax + "_" + (int)((float)totleStar / levelMax * 100f) + "%";

			//ワールド毎のゲット数を「_」区切りにしたstring
			string stringWorldStar = string.Empty;
			// Builds one star total per world joined by underscores, e.g. worlds holding 7 and 4
			// stars give 7_4; no separator precedes the first entry.
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				// Offset added to this world's stage numbers, so world i reads stages offset+1
				// through offset+OrderIdMaxArrey[i].
				int totleStarOrder = stageSelectData.TotleOrderIdMax(i);
				if (i != 0)
				{
					stringWorldStar += "_";
				}
				int worldStar = 0;
				for (int j = 0; j < stageSelectData.OrderIdMaxArrey[i]; j++)
				{
					// The +1 matches the 1-based stage numbering used for the overall total.
					worldStar += SaveData.StarLoad(totleStarOrder + j + 1);
				}
				stringWorldStar += worldStar;
			}

			// HTTP POST
			return new JsonController(Url.UserData("Send"),
				"generate_id", MainManager.GenerateId,
				"name", SaveData.UserName,
				"diamond", SaveData.Diamond,
				"ticket", SaveData.Ticket,
				"item1", SaveData.ItemPenetrationHave,
				"item2", SaveData.ItemAlmightyHave,
				"item3", SaveData.ItemColorChangeHave,
				"cycle_count", SaveData.CyclePlayCount,
				"totle_star", totleStar,
				"progress", SaveData.BestStageNum,
				"star_rate", starRate,
				"world_star", stringWorldStar
			).Start<UserJson>(callback);
		}

		/// <summary>
		/// 累計ログイン数を含めてテーブルに登録します
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController SendAddLogin(Action<UserJson> success = null, Action failure = null)
		{
			// Same null-as-failure wrapping as Send.
			Action<UserJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("SendAddLogin : 通信失敗");
				}
				else if (success != null) success(json);
			};

			//スターの取得数取得
			StageSelectData stageSelectData = new StageSelectData();

			//ワールドごとのステージ数を計算
			int levelMax = 0;
			// Star totals, star_rate and the world string are computed exactly as in Send; the
			// only payload difference is total_login_count.
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				levelMax += stageSelectData.OrderIdMaxArrey[i];
			}

			//総獲得スター数を算出
			int totleStar = 0;
			for (int i = 0; i < levelMax; i++)
			{
				totleStar += SaveData.StarLoad(i + 1);
			}

			//スター獲得数の獲得割合を<現在獲得スター数/ステージ数/パーセント>にしたstring
			string starRate = totleStar + "_" + levelMax + "_" + (int)((float)totleStar / levelMax * 100f) + "%";

			//ワールド毎のゲット数を「_」区切りにしたstring
			string stringWorldStar = string.Empty;
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				int totleStarOrder = stageSelectData.TotleOrderIdMax(i);
				if (i != 0)
				{
					stringWorldStar += "_";
				}
				int worldStar = 0;
				for (int j = 0; j < stageSelectData.OrderIdMaxArrey[i]; j++)
				{
					worldStar += SaveData.StarLoad(totleStarOrder + j + 1);
				}
				stringWorldStar += worldStar;
			}

			// HTTP POST
			return new JsonController(Url.UserData("SendAddLogin"),
				"generate_id", MainManager.GenerateId,
				"name", SaveData.UserName,
				"diamond", SaveData.Diamond,
				"ticket", SaveData.Ticket,
				"item1", SaveData.ItemPenetrationHave,
				"item2", SaveData.ItemAlmightyHave,
				"item3", SaveData.ItemColorChangeHave,
				"cycle_count", SaveData.CyclePlayCount,
				"totle_star", totleStar,
				"progress", SaveData.BestStageNum,
				"star_rate", starRate,
				"world_star", stringWorldStar,
				"total_login_count", SaveData.TotalLogin
			).Start<UserJson>(callback);
		}

		/// <summary>
		/// 累計ログイン数と離脱時の進捗を含めてテーブルに登録します
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController SendAddOutProgress(Action<UserJson> success = null, Action failure = null)
		{
			// Same null-as-failure wrapping as Send.
			Action<UserJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("SendAddOutProgress : 通信失敗");
				}
				else if (success != null) success(json);
			};

			//スターの取得数取得
			StageSelectData stageSelectData = new StageSelectData();

			//ワールドごとのステージ数を計算
			int levelMax = 0;
			// Same star computations as Send; the payload adds total_login_count and out_progress.
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				levelMax += stageSelectData.OrderIdMaxArrey[i];
			}

			//総獲得スター数を算出
			int totleStar = 0;
			for (int i = 0; i < levelMax; i++)
			{
				totleStar += SaveData.StarLoad(i + 1);
			}

			//スター獲得数の獲得割合を<現在獲得スター数/ステージ数/パーセント>にしたstring
			string starRate = totleStar + "_" + levelMax + "_" + (int)((float)totleStar / levelMax * 100f) + "%";

			//ワールド毎のゲット数を「_」区切りにしたstring
			string stringWorldStar = string.Empty;
			for (int i = 0; i < stageSelectData.OrderIdMaxArrey.Length; i++)
			{
				int totleStarOrder = stageSelectData.TotleOrderIdMax(i);
				if (i != 0)
				{
					stringWorldStar += "_";
				}
				int worldStar = 0;
				for (int j = 0; j < stageSelectData.OrderIdMaxArrey[i]; j++)
				{
					worldStar += SaveData.StarLoad(totleStarOrder + j + 1);
				}
				stringWorldStar += worldStar;
			}

			// HTTP POST
			return new JsonController(Url.UserData("SendAddOutProgress"),
				"generate_id", MainManager.GenerateId,
				"name", SaveData.UserName,
				"diamond", SaveData.Diamond,
				"ticket", SaveData.Ticket,
				"item1", SaveData.ItemPenetrationHave,
				"item2", SaveData.ItemAlmightyHave,
				"item3", SaveData.ItemColorChangeHave,
				"cycle_count", SaveData.CyclePlayCount,
				"totle_star", totleStar,
				"progress", SaveData.BestStageNum,
				"star_rate", starRate,
				"world_star", stringWorldStar,
				"total_login_count", SaveData.TotalLogin,
				"out_progress", SaveData.OutProgress
			).Start<UserJson>(callback);
		}

		/// <summary>
		/// 現在のダイヤ数を送信します
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController LoginGetSend(Action<UserJson> success = null, Action failure = null)
		{
			// Lightweight upload with no star computation, sending only the generate id and
			// current diamond count.
			Action<UserJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("LoginGetSend : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			return new JsonController(Url.UserData("LoginGetSend"),
				"generate_id", MainManager.GenerateId,
				"diamond", SaveData.Diamond
			).Start<UserJson>(callback);
		}
	}

	/// <summary>
	/// Reply wrapper holding a result code and one user record.
	/// </summary>
	[Serializable]
	public class UserDataJson : JALNEDOR.Json2.JsonBase
	{
		/// <summary>
		/// Only sets result; userData is left null.
		/// </summary>
		public UserDataJson(int result)
		{
			this.result = result;
		}

		public UserDto userData;	//!< ユーザーデータ
		public int result;
	}
}
