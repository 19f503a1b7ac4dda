/*
 * Fetches, submits and renames ranking entries on the server. Each method wraps its callbacks so
 * that a null RankingJson goes to failure plus an error log, and any other reply goes to success.
 * It then starts a JsonController and returns it to the caller. Fetching sends no fields;
 * submitting reads the user name and cycle best score from SaveData; renaming sends only the
 * generate id and user name. RankingJson carries a result code and a list of RankingDto rows.
 */
using System;
using UnityEngine;
using JALNEDOR.Json2;

namespace JALNEDOR
{
	/// <summary>
	/// ランキング機能のデータを扱います.
	/// </summary>
	public static class Ranking
	{
		/// <summary>
		/// ランキングデータのリストを取得します
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController GetRankingList(Action<RankingJson> success = null, Action failure = null)
		{
			// A null reply counts as failure: the failure callback runs if given, then the error
			// is logged regardless.
			Action<RankingJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("GetRankingList : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			return new JsonController(Url.Ranking("GetRankingList"))
				.Start<RankingJson>(callback);
		}

		/// <summary>
		/// ランキングデータの一覧に登録を行います
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController InsertRankingList(Action<RankingJson> success = null, Action failure = null)
		{
			// Same wrapping; the score submitted is SaveData.CycleBestScore under the key score.
			Action<RankingJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("InsertRankingList : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			return new JsonController(Url.Ranking("InsertRankingList"),
				"generate_id", MainManager.GenerateId,
				"user_name", SaveData.UserName,
				"score", SaveData.CycleBestScore
				).Start<RankingJson>(callback);
		}

		/// <summary>
		/// ランキングデータのユーザー名の更新を行います
		/// </summary>
		/// <param name="success">成功したとき</param>
		/// <param name="failure">失敗したとき</param>
		public static JsonController UpDateRankingNameList(Action<RankingJson> success = null, Action failure = null)
		{
			// Same wrapping; the name is sent under the key userName, while InsertRankingList uses
			// user_name.
			Action<RankingJson> callback = (json) =>
			{
				if (json == null)
				{
					if (failure != null) failure();
					Debug.LogError("UpDateRankingNameList : 通信失敗");
				}
				else if (success != null) success(json);
			};

			// HTTP POST
			return new JsonController(Url.Ranking("UpDateRankingNameList"),
				"generate_id", MainManager.GenerateId,
				"userName", SaveData.UserName
			).Start<RankingJson>(callback);
		}
	}

	/// <summary>
	/// One ranking row, with insert and update times held as strings.
	/// </summary>
	[Serializable]
	public class RankingDto
	{
		public int id;	//!< id
		public string generate_id;
		public string user_name;
		public int score;
		public string insert_date;
		public string insert_datetime;
		public string update_date;
		public string update_datetime;
	}

	[Serializable]
	public class RankingJson : JALNEDOR.Json2.JsonBase
	{
		/// <summary>
		/// Only sets result; rankingList is left null.
		/// </summary>
		public RankingJson(int result)
		{
			this.result = result;
		}

		public System.Collections.Generic.List<RankingDto> rankingList;
		public int result;
	}
}
