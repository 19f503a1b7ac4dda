using System;
using System.Collections.Generic;
using JALNEDOR.Ad;
using UnityEngine;

/// <summary>
/// リワード動画. RewardStartで動画を読み込んで再生し、最後まで見て報酬が出たときだけコールバックを呼ぶ.
/// </summary>
public class AdReward : AdEventBase
{
    private static AdReward _instance = null;

    public static AdReward Instance
    {
        get
        {
            if (null == _instance)
            {
                var g = new GameObject("AdReward");
                DontDestroyOnLoad(g);
                _instance = g.AddComponent<AdReward>();
            }
            return _instance;
        }
    }

    private AdViewBase _adView = null;
    private Action _onRewarded = null;
    private bool _loading = false;

    private void Awake()
    {
        if (null == FindObjectOfType<AdfurikunMovieNativeAdViewUtility>())
        {
            gameObject.AddComponent<AdfurikunMovieNativeAdViewUtility>();
        }
        _adView = gameObject.AddComponent<AdfurikunMovieNativeAdView>();
        // SDKのコールバック(再生終了=報酬)を受ける.
        gameObject.AddComponent<AdfurikunMovieNativeAdViewThread>().Initialize(new List<IAdEvent> { this });
    }

    public void RewardStart(Action onRewarded)
    {
        _onRewarded = onRewarded;
        if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
        {
            OnAdFailedToLoad();
            return;
        }
        _loading = true;
        _adView.LoadAd(this);
    }

    #region IAdEvent
    public override void OnAdLoaded(params System.Object[] args)
    {
        // 読み込み完了はビューとSDKの両方から届くので一度だけ再生する.
        if (!_loading)
        {
            return;
        }
        _loading = false;
        _adView.ShowAd(this);
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        Debug.Log("AdReward : 動画なし");
        _loading = false;
        _onRewarded = null;
    }

    public override void OnAdOpening(params System.Object[] args)
    {
    }

    public override void OnAdClosed(params System.Object[] args)
    {
    }

    public override void OnAdLeavingApplication(params System.Object[] args)
    {
    }

    public override void OnAdRewarded(params System.Object[] args)
    {
        var onRewarded = _onRewarded;
        _onRewarded = null;
        if (null != onRewarded)
        {
            onRewarded();
        }
    }
    #endregion
}
