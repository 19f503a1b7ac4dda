using System;
using JALNEDOR.Ad;
using UnityEngine;

/// <summary>
/// インタースティシャル広告. Showで広告を読み込んで出し、閉じたら(出せなかったときも)コールバックを呼ぶ.
/// </summary>
public class AdInterstitial : AdEventBase
{
    private static AdInterstitial _instance = null;

    public static AdInterstitial Instance
    {
        get
        {
            if (null == _instance)
            {
                var g = new GameObject("AdInterstitial");
                DontDestroyOnLoad(g);
                _instance = g.AddComponent<AdInterstitial>();
            }
            return _instance;
        }
    }

    private AdViewBase _adView = null;
    private Action _onClosed = null;
    private bool _loading = false;

    private void Awake()
    {
        if (null == FindObjectOfType<AdfurikunMovieNativeAdViewUtility>())
        {
            gameObject.AddComponent<AdfurikunMovieNativeAdViewUtility>();
        }
        _adView = gameObject.AddComponent<AdfurikunMovieNativeAdView>();
    }

    public void Show(Action onClosed)
    {
        _onClosed = onClosed;
        if (AdStatus.FailedToLoad == AdManager.AdStatus || AdStatus.Loading == AdManager.AdStatus)
        {
            OnAdFailedToLoad();
            return;
        }
        _loading = true;
        _adView.LoadAd(this);
    }

    private void End()
    {
        var onClosed = _onClosed;
        _onClosed = null;
        if (null != onClosed)
        {
            onClosed();
        }
    }

    #region IAdEvent
    public override void OnAdLoaded(params System.Object[] args)
    {
        if (!_loading)
        {
            return;
        }
        _loading = false;
        _adView.ShowAd(this);
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        // 広告が無くてもゲームは先へ進める.
        Debug.Log("AdInterstitial : 広告なし");
        _loading = false;
        End();
    }

    public override void OnAdOpening(params System.Object[] args)
    {
    }

    public override void OnAdClosed(params System.Object[] args)
    {
        End();
    }

    public override void OnAdLeavingApplication(params System.Object[] args)
    {
    }

    public override void OnAdRewarded(params System.Object[] args)
    {
    }
    #endregion
}
