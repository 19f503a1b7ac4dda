// Stand-in for the Tapjoy SDK's callback base (Tapjoy.TapjoyRuntimeCallbacks).
namespace Tapjoy
{
	public abstract class TapjoyRuntimeCallbacks
	{
		public abstract string GetFyberUserId();
	}
}
