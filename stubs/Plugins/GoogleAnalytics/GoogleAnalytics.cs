// Stand-in for the maker's Google Analytics wrapper (JALNEDOR.GoogleAnalytics): prints what it is asked.
using UnityEngine;

namespace JALNEDOR
{
	public static class GoogleAnalytics
	{
		public static void LogScreen(string screenName)
		{
			Debug.Log("GoogleAnalytics: screen " + screenName);
		}

		public static void LogPurchase(int id, string name, string sku, string category, string price, string quantity, string transactionId, string currencyCode)
		{
			Debug.Log("GoogleAnalytics: purchase " + id + " " + name + " " + sku + " " + category + " price " + price + " x" + quantity + " transaction " + transactionId + " " + currencyCode);
		}
	}
}
