/*
 * Declares the same two-method popup listener, for popup click and cancel-button click, in two
 * separate namespaces.
 */
namespace IgaworksUnityAOS
{
	interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick();

		void onCancelPopupBtnClick();
	}
}

namespace IgaworksUnityAOS.IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
	interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick();

		void onCancelPopupBtnClick();
	}
}
