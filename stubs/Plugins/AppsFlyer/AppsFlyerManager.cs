// Stand-in for the maker's AppsFlyer wrapper (JALNEDOR.AppsFlyerManager): prints what it is asked.
using UnityEngine;

namespace JALNEDOR
{
	public static class AppsFlyerManager
	{
		public static void Purchase(string currencyCode, string price)
		{
			Debug.Log("AppsFlyer: purchase " + price + " " + currencyCode);
		}
	}
}
