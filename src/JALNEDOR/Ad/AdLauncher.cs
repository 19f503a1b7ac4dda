/*
 * Chooses one ad view from the inspector list and forwards load, show and close requests to it.
 * The view is picked by AdManager.Judge(_spot), whose type field indexes _adViewList; the choice
 * is cached in _adViewBase and made again on every LoadAd. LoadAd registers the launcher itself as
 * the first listener, so the view's callbacks come back to its IAdEvent methods, which fan them
 * out to the inspector listeners in _adEventList. Each request is refused while AdManager is
 * Loading or FailedToLoad, and the refusal is reported to those listeners as a load failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// アドランチャー,色々できる人.
    /// </summary>
	public class AdLauncher : MonoBehaviour, IAdEvent
	{
        // Inspector Functions.
        [SerializeField]
        private int _spot = 0;
        [SerializeField]
        private bool _onEnableOpen = false;
        [SerializeField]
        private bool _onDisableClose = false;

        /// <summary>
        /// Cached choice of view, shared by the property, LoadAd and the enable hook; it stays null
        /// until a view is chosen.
        /// </summary>
        AdViewBase _adViewBase = null;
        AdParameter _adParameter = null;

        [SerializeField]
        private List<AdViewBase> _adViewList = new List<AdViewBase>();
        [SerializeField]
        private List<AdEventBase> _adEventList = new List<AdEventBase>();

        /// <summary>
        /// それぞれの広告情報.
        /// </summary>
        public AdViewBase CurrenrtAdView
        {
            get
            {
                // The view is chosen lazily on first read, so ShowAd or CloseAd before any LoadAd
                // still find one once AdManager is ready.
                if (null == _adViewBase)
                {
                    // While AdManager is loading or has failed, nothing is chosen and null is
                    // returned, so a later read tries again.
                    if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
                    {
                        return _adViewBase;
                    }

                    _adParameter = AdManager.Judge(_spot);

                    // No parameter, or a type past the end of the list, also yields null without
                    // choosing a view.
                    if (null == _adParameter || _adParameter.type >= _adViewList.Count)
                    {
                        return _adViewBase;
                    }

                    _adViewBase = _adViewList[_adParameter.type];
                }

                return _adViewBase;
            }

            private set
            {
                _adViewBase = value;
            }
        }

        private void OnEnable()
        {
            // Enable時に開始.
            if (_onEnableOpen)
            {
                // With no view chosen (AdManager loading or failed) it loads, which reports the
                // failure. The inspector listeners hear each event once, through this launcher.
                switch (null == CurrenrtAdView ? AdStatus.None : CurrenrtAdView.AdStatus)
                {
                    case AdStatus.None:
                    case AdStatus.FailedToLoad:
                        LoadAd();
                        break;

                    // A view that has already loaded is shown at once, with the launcher passed as
                    // the listener for the show.
                    case AdStatus.Loaded:
                        ShowAd(this);
                        break;

                    // Any other status, such as Loading or Show, leaves the view alone.
                    default: break;
                }
            }
        }

        private void OnDisable()
        {
            // Disable時に終了.
            if (_onDisableClose)
            {
                // Goes through CloseAd's AdManager check, so while AdManager is loading or has
                // failed, the listeners hear a load failure instead.
                CloseAd();
            }
        }

        #region IAdEvent
        /// <summary>
        /// 広告取得.
        /// </summary>
        /// <param name="iAdEventArray">アドイベント登録.</param>
        virtual public void LoadAd(params IAdEvent[] iAdEventArray)
        {
            // The launcher goes first, so the list handed to the view is the launcher followed by
            // the caller's events.
            var iAdEventList = new List<IAdEvent>();
            iAdEventList.Add(this);
            iAdEventList.AddRange(iAdEventArray);

            // Only the inspector listeners hear this failure; the events passed in as arguments
            // are not called.
            if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
            {
                OnAdFailedToLoad();
                return;
            }

            // Judged again on each load, so the cached view may be replaced by a different one.
            _adParameter = AdManager.Judge(_spot);

            if (null == _adParameter || _adParameter.type >= _adViewList.Count)
            {
                // Returns without raising any event, and the previously cached view stays in
                // place.
                return;
            }

            CurrenrtAdView = _adViewList[_adParameter.type];

            // An unassigned slot in the list leaves the cache null, so the next read of the
            // property judges again.
            if (null == CurrenrtAdView)
            {
                return;
            }

            CurrenrtAdView.LoadAd(iAdEventList.ToArray());
        }

        /// <summary>
        /// 広告表示.
        /// </summary>
        virtual public void ShowAd(params IAdEvent[] iAdEventArray)
        {
            if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
            {
                OnAdFailedToLoad();
                return;
            }

            // Unlike LoadAd, the launcher is not added to the listeners here; only the given
            // events go to the view.
            if (null != CurrenrtAdView)
            {
                CurrenrtAdView.ShowAd(iAdEventArray);
            }
        }

        /// <summary>
        /// 広告終了.
        /// </summary>
        virtual public void CloseAd(params IAdEvent[] iAdEventArray)
        {
            if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
            {
                OnAdFailedToLoad();
                return;
            }

            if (null != CurrenrtAdView)
            {
                CurrenrtAdView.CloseAd(iAdEventArray);
            }
        }

        /// <summary>
        /// 広告読み込み完了時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdLoaded(params System.Object[] args)
        {
            // With open-on-enable set, a finished load shows the ad before the inspector listeners
            // hear OnAdLoaded.
            if (_onEnableOpen)
            {
                ShowAd();
            }

            ExecuteEvent(_adEventList, action => action.OnAdLoaded(args));
        }

        /// <summary>
        /// 広告読み込み失敗時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdFailedToLoad(params System.Object[] args)
        {
            ExecuteEvent(_adEventList, action => action.OnAdFailedToLoad(args));
        }

        /// <summary>
        /// 広告を開いた時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdOpening(params System.Object[] args)
        {
            ExecuteEvent(_adEventList, action => action.OnAdOpening(args));
        }

        /// <summary>
        /// 広告を閉じた時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdClosed(params System.Object[] args)
        {
            ExecuteEvent(_adEventList, action => action.OnAdClosed(args));
        }

        /// <summary>
        /// ホームボタンなどでアプリケーション退出時の処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdLeavingApplication(params System.Object[] args)
        {
            ExecuteEvent(_adEventList, action => action.OnAdLeavingApplication(args));
        }

        /// <summary>
        /// 広告後に報酬付与処理を記述.
        /// </summary>
        /// <param name="args">引数可変.</param>
        public virtual void OnAdRewarded(params System.Object[] args)
        {
            ExecuteEvent(_adEventList, action => action.OnAdRewarded(args));
        }
        #endregion

        /// <summary>
        /// イベント処理.
        /// DestroyされたときのためにTry-Catchを挟んでいる.
        /// </summary>
        /// <param name="iAdEventList">アドイベントコンテナリスト</param>
        /// <param name="action">アドイベント処理のポインタ.</param>
        protected virtual void ExecuteEvent(List<AdEventBase> iAdEventList, Action<IAdEvent> action)
        {
            if (null == iAdEventList)
            {
                return;
            }

            // Walks backwards so RemoveAt does not shift entries not yet visited; listeners are
            // therefore called last to first in inspector order.
            for (int i = iAdEventList.Count - 1; i >= 0; i--)
            {
                // リリース対策.
                if (null == iAdEventList[i])
                {
                    // The element type is a Unity object, so destroyed listeners also compare
                    // equal to null and are removed here for good.
                    iAdEventList.RemoveAt(i);
                    continue;
                }

                // DestroyされたときのためにTry-Catchを挟んでいる.
                try
                {
                    // An exception from one listener is swallowed so the remaining listeners are
                    // still called.
                    action(iAdEventList[i]);
                }
                catch { }
            }
        }
    }
}
