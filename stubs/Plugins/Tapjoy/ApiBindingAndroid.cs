// Stand-in for the Tapjoy SDK's Android binding (TapjoyUnity.Internal.ApiBindingAndroid): prints what it is asked.
using UnityEngine;

namespace TapjoyUnity.Internal
{
	public static class ApiBindingAndroid
	{
		public static void Install()
		{
			Debug.Log("Tapjoy: ApiBindingAndroid.Install");
		}
	}
}
