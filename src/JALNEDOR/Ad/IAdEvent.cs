/*
 * Receives ad lifecycle notifications, each with an untyped params argument list, and adds a
 * rewarded callback beyond the five events the ad clients declare.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
	/// <summary>
	/// Ad機能のイベント用スクリプトです
	/// </summary>
	public interface IAdEvent
	{
		void OnAdLoaded(params object[] args);

		void OnAdFailedToLoad(params object[] args);

		void OnAdOpening(params object[] args);

		void OnAdClosed(params object[] args);

		void OnAdLeavingApplication(params object[] args);

		void OnAdRewarded(params object[] args);
	}
}
