// Stand-in for the Igaworks Adbrix Android plug-in (IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix): prints what it is asked.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public static class IgaworksUnityPluginAOS
	{
		public static class Adbrix
		{
			public enum Currency
			{
				JP_JPY,
			}

			public static void purchase(string orderId, string productId, string productName, double price, int quantity, Currency currency, string category)
			{
				Debug.Log("Adbrix: purchase " + orderId + " " + productId + " " + productName + " " + price + " x" + quantity + " " + currency + " " + category);
			}
		}
	}
}
