/*
 * Shared base for the interstitial and reward players: each type T lazily gets one instance on a
 * scene-surviving object that owns its ad view. Play stores the callback, sets _loading and asks
 * the view to load with this object as event receiver; OnAdLoaded shows the ad once, and
 * subclasses call End to run the callback.
 */
using System;
using JALNEDOR.Ad;
using UnityEngine;

/// <summary>
/// AdReward と AdInterstitial の共通部分. 初めて使うときに自分で作られるシングルトンで、広告を読み込んで出す.
/// </summary>
public abstract class AdPlayer<T> : AdEventBase where T : AdPlayer<T>
{
    private static T _instance = null;

    public static T Instance
    {
        get
        {
            // AddComponent runs Awake at once, so the ad view exists before any caller can reach
            // Play.
            if (null == _instance)
            {
                var g = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(g);
                _instance = g.AddComponent<T>();
            }
            return _instance;
        }
    }

    private AdViewBase _adView = null;
    protected Action _callback = null;
    private bool _loading = false;

    private void Awake()
    {
        if (null == FindObjectOfType<AdfurikunMovieNativeAdViewUtility>())
        {
            gameObject.AddComponent<AdfurikunMovieNativeAdViewUtility>();
        }
        _adView = gameObject.AddComponent<AdfurikunMovieNativeAdView>();
    }

    protected void Play(Action callback)
    {
        _callback = callback;
        _loading = true;
        _adView.LoadAd(this);
    }

    /// <summary>
    /// コールバックを一度だけ呼ぶ.
    /// </summary>
    protected void End()
    {
        // The field is cleared before invoking, so a second End, even one raised inside the
        // callback, finds null and does nothing.
        var callback = _callback;
        _callback = null;
        if (null != callback)
        {
            callback();
        }
    }

    #region IAdEvent
    public override void OnAdLoaded(params System.Object[] args)
    {
        // 読み込み完了はSDKのコールバックを受けるスレッドごとに届くので一度だけ再生する.
        if (!_loading)
        {
            return;
        }
        _loading = false;
        _adView.ShowAd(this);
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        _loading = false;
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
    }
    #endregion
}
