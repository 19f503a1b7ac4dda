/*
 * Ad view that plays native movie ads through the scene's AdfurikunMovieNativeAdViewUtility
 * object, setting AdStatus to Loading, Show and then None around its load, show and close calls.
 * The first LoadAd adds a thread component to the same GameObject and hands it the base class's
 * listener list, so the SDK's load, failure and finish callbacks reach those listeners. The view
 * itself calls OnAdOpening after play and OnAdClosed after hiding.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    public class AdfurikunMovieNativeAdView : AdViewBase
    {
        /// <summary>
        /// スレッド.
        /// </summary>
        private AdfurikunMovieNativeAdViewThread _adfurikunMovieNativeAdViewThread = null;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public AdfurikunMovieNativeAdView()
        {

        }

        /// <summary>
        /// Static, so every instance shares one utility; it is looked up on first access and, while
        /// none is found, searched for again on each access.
        /// </summary>
        static private AdfurikunMovieNativeAdViewUtility _adfurikunMovieNativeAdViewUtility = null;

        public static AdfurikunMovieNativeAdViewUtility AdfurikunMovieNativeAdViewUtility
        {
            get
            {
                if(null == _adfurikunMovieNativeAdViewUtility)
                {
                    _adfurikunMovieNativeAdViewUtility = FindObjectOfType<AdfurikunMovieNativeAdViewUtility>();
                }
                return _adfurikunMovieNativeAdViewUtility;
            }
        }

        // Override
        public override void LoadAd(params IAdEvent[] iAdEventArray)
        {
            AdStatus = AdStatus.Loading;

            base.LoadAd(iAdEventArray);

            // The first load sets up the view and the thread that passes the SDK's callbacks to
            // the registered events.
            if (null == _adfurikunMovieNativeAdViewThread)
            {
                _adfurikunMovieNativeAdViewThread = gameObject.AddComponent<AdfurikunMovieNativeAdViewThread>();
                // Initialize stores this list object, not a copy, and only the first load passes
                // it.
                _adfurikunMovieNativeAdViewThread.Initialize(_iAdEventList);

                Vector2 videoPos = new Vector2(0, Screen.height * 0.85f);
                Vector2 adPos = new Vector2(Screen.width, Screen.height * 0.15f);

                Debug.Log("AAAAAAAAAAAAAAAAA position : " + videoPos);
                Debug.Log("AAAAAAAAAAAAAAAAA position : " + adPos);

                // Places the movie view over the whole screen, from (0, 0) with the screen's width
                // and height.
                AdfurikunMovieNativeAdViewUtility.setMovieNativeAdView(0, 0, Screen.width, Screen.height);
            }
            // A load is requested on every call, not only the first.
            AdfurikunMovieNativeAdViewUtility.loadMovieNativeAdView();
        }

        // Override
        public override void ShowAd(params IAdEvent[] iAdEventArray)
        {
            AdStatus = AdStatus.Show;

			base.ShowAd(iAdEventArray);

			AdfurikunMovieNativeAdViewUtility.playMovieNativeAdView();

            // Closed is raised by CloseAd; the end of the movie comes from the SDK as the reward.
            OnAdOpening();
        }

        // Override
        public override void CloseAd(params IAdEvent[] iAdEventArray)
        {
            base.CloseAd(iAdEventArray);

            AdfurikunMovieNativeAdViewUtility.pauseMovieNativeAdView();
            AdfurikunMovieNativeAdViewUtility.hideMovieNativeAdView();

            OnAdClosed();

            // Reset after OnAdClosed, so code run by that call still sees the earlier status.
            AdStatus = AdStatus.None;
        }
    }
}
