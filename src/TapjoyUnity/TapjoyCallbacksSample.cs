/*
 * Subclass of TapjoyRuntimeCallbacks that reports an empty Fyber user id.
 */
using UnityEngine;
using Tapjoy;
using TapjoyUnity;
namespace TapjoyUnity {
	public class TapjoyCallbacksSample : TapjoyRuntimeCallbacks

 {

		public override string GetFyberUserId ()
		{
			return string.Empty;
		}
	}
	}
