// Stand-in for Firebase Analytics (Firebase.Analytics.FirebaseAnalytics): prints what it is asked.
using UnityEngine;

namespace Firebase.Analytics
{
	/// <summary>
	/// Calls only log here; real Firebase Analytics records and sends the data.
	/// </summary>
	public static class FirebaseAnalytics
	{
		public const string UserPropertySignUpMethod = "sign_up_method";
		public const string EventLogin = "login";

		public static void SetAnalyticsCollectionEnabled(bool enabled)
		{
			Debug.Log("FirebaseAnalytics: collection enabled " + enabled);
		}

		public static void SetUserProperty(string name, string property)
		{
			Debug.Log("FirebaseAnalytics: user property " + name + " = " + property);
		}

		public static void SetUserId(string userId)
		{
			Debug.Log("FirebaseAnalytics: user id " + userId);
		}

		public static void LogEvent(string name)
		{
			Debug.Log("FirebaseAnalytics: event " + name);
		}
	}
}
