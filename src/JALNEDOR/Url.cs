/*
 * Joins a base address, a controller name and an action into endpoint URLs. The environment
 * variable is read on every access, so a change to it takes effect at once. The Settings asset is
 * read once and cached in a static field, so it is not re-read afterwards.
 */
using System;
using UnityEngine;

namespace JALNEDOR
{
	/// <summary>
	/// サーバーの URL を作ります. ベースは Resources/Settings の serverUrl、
	/// 環境変数 GAME_SERVER_URL があればそちらを使います. 形は「ベース + Controller/Action」です.
	/// </summary>
	public static class Url
	{
		[Serializable]
		private class Settings
		{
			public string serverUrl;
		}

		private static string settingUrl;

		public static string Base
		{
			get
			{
				string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
				if (string.IsNullOrEmpty(url))
				{
					if (settingUrl == null)
					{
						// A missing Settings asset makes this line throw.
						settingUrl = JsonUtility.FromJson<Settings>(Resources.Load<TextAsset>("Settings").text).serverUrl;
					}
					url = settingUrl;
				}
				// A slash is added only when missing. For example, base api gives api/, so
				// User("Login") yields api/User/Login.
				return url.EndsWith("/") ? url : url + "/";
			}
		}

		private static string Get(string controller, string action)
		{
			return Base + controller + "/" + action;
		}

		public static string User(string action) { return Get("User", action); }
		public static string Referrer(string action) { return Get("Referrer", action); }
		public static string General(string action) { return Get("General", action); }
		public static string UserData(string action) { return Get("UserData", action); }
		public static string Ranking(string action) { return Get("Ranking", action); }
		public static string Present(string action) { return Get("Present", action); }
		public static string Takeover(string action) { return Get("Takeover", action); }
		public static string GameHistory(string action) { return Get("GameHistory", action); }
		public static string DiamondUseHistory(string action) { return Get("DiamondUseHistory", action); }
		public static string CycleHistory(string action) { return Get("CycleHistory", action); }
		public static string FeedBack(string action) { return Get("FeedBack", action); }
		public static string Incentive(string action) { return Get("Incentive", action); }
	}
}
