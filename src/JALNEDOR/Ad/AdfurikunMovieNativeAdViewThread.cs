/*
 * Component that receives the movie ad callbacks and relays them to a list of IAdEvent listeners
 * set by Initialize. The ArrayList overload unpacks the status, app id and error code and passes
 * them to the typed overload. That overload walks the list from its end, drops null entries, and
 * maps load, load error and play finish to OnAdLoaded, OnAdFailedToLoad and OnAdRewarded.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using UnityEngine.UI;


//adfurikunのNativeAD実装に参照

namespace JALNEDOR.Ad
{
    public class AdfurikunMovieNativeAdViewThread : MonoBehaviour
    {
        /// <summary>
        /// イベント一覧.
        /// </summary>
        public List<IAdEvent> _iAdEventList = new List<IAdEvent>();
        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="iAdEventList">アドイベント一覧.</param>
        public void Initialize(List<IAdEvent> iAdEventList)
        {
            _iAdEventList = iAdEventList;
        }

        /// <summary>
        /// コールバック.
        /// </summary>
        /// <param name="vars">VARS.</param>
        void MovieNativeAdViewCallback(ArrayList vars)
        {
            if (null == _iAdEventList || 0 == _iAdEventList.Count)
            {
                return;
            }

            // Expects a boxed int at index 0 and strings at indexes 1 and 2; any other type there
            // makes the cast throw.
            int status = (int)vars[0];
            string appId = (string)vars[1];
            string errorCode = (string)vars[2];

            // Type型のintをEnumに変換
            AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus movieStatus = (AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus)status;

            MovieNativeAdViewCallback(appId, movieStatus, errorCode);
        }

        /// <summary>
        /// コールバック.
        /// </summary>
        /// <param name="appId">APP identifier.</param>
        /// <param name="status">動画ステータス.</param>
        /// <param name="errorCode">Error code.</param>
        void MovieNativeAdViewCallback(string appId, AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus status, string errorCode)
        {
            // 入っていなければスルー
            if (null == _iAdEventList || 0 == _iAdEventList.Count)
            {
                return;
            }

			// The backward walk keeps RemoveAt safe; with the list holding the launcher and then
			// the sample, the sample is called before the launcher.
			for (int i = _iAdEventList.Count - 1; 0 <= i; i--)
            {
                // リリース対策.
                if (null == _iAdEventList[i])
                {
                    // Entries are typed by the interface, so the check above is a plain reference
                    // comparison that removes null slots.
                    _iAdEventList.RemoveAt(i);
                    continue;
                }

                switch (status)
                {
                    case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.NativeLoad:
                        _iAdEventList[i].OnAdLoaded();     // ロード完了
                        break;
                    case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.NativeLoadError:
                        _iAdEventList[i].OnAdFailedToLoad();    // ロード失敗
                        break;
                    case AdfurikunMovieNativeAdViewUtility.ADF_MovieStatus.NativePlayFinish:
                        _iAdEventList[i].OnAdRewarded();   // 最後まで再生(報酬)
                        break;
                    // Any other status ends the whole dispatch, so no listener is notified.
                    default:
                        return;
                }
            }
        }
    }
}
