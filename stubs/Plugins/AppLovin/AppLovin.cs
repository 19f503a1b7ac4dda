// Stand-in for the AppLovin Unity SDK (AppLovin): prints what it is asked.
using UnityEngine;

public static class AppLovin
{
	public static void InitializeSdk()
	{
		Debug.Log("AppLovin: InitializeSdk");
	}
}
