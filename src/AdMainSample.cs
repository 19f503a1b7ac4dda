/*
 * Sample scene controller that drives an AdLauncher from UI buttons and prints each ad call and
 * event to a Text. Load starts a spinning icon by storing Loading in the _update delegate, which
 * Update runs every frame. The loaded or failed event clears that delegate again. Every call and
 * event prepends a line, tagged with the current view's type name, to _pendingLog, and Update
 * flushes that buffer into the Text.
 */
using System;
using JALNEDOR.Ad;
using UnityEngine;
using UnityEngine.UI;

public class AdMainSample : AdEventBase
{
    [SerializeField]
    protected AdLauncher _adLauncher = null;
    [SerializeField]
    protected Image _image = null;
    [SerializeField]
    protected Text _log = null;

    /// <summary>
    /// Per-frame action run by Update; it is null when idle and set to Loading while a load is in
    /// progress.
    /// </summary>
    protected Action _update = null;
    protected string _pendingLog = string.Empty;

    #region Unity functions.
    private void Update()
    {
        if (null != _update)
        {
            _update.Invoke();
        }

        // Events add text to _pendingLog, and Update moves it into the UI Text once per frame, newest
        // entry first.
        if (!string.IsNullOrEmpty(_pendingLog))
        {
            _log.text = _pendingLog + "\n" + _log.text;
            _pendingLog = string.Empty;
        }
    }
    #endregion

    /// <summary>
    /// ローディングアイコンの回転.
    /// </summary>
    private void Loading()
    {
        // Turns 2 degrees about the z axis per frame, so the speed follows the frame rate: at 60
        // fps that is 120 degrees a second.
        _image.transform.Rotate(0f, 0f, 2f);
    }

    public void Load()
    {
        _update = Loading;
        // Passing this makes the sample one of the listeners handed to the chosen view, alongside
        // the launcher itself.
        _adLauncher.LoadAd(this);
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : LoadAd\n" + _pendingLog;
    }

    public void Show()
    {
        _adLauncher.ShowAd();
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : ShowAd\n" + _pendingLog;
    }

    public void SwitchActive(GameObject g)
    {
        if (null != g)
        {
            g.SetActive(!g.activeSelf);
        }
    }

    #region IAdEvent.
    public override void OnAdLoaded(params System.Object[] args)
    {
        Debug.Log("########## OnAdLoaded");
        // Stops the spinner; if neither this nor the failure event arrives, the icon keeps
        // turning.
        _update = null;
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLoaded\n" + _pendingLog;
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        Debug.Log("########## OnAdFailedToLoad");
        _update = null;
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdFailedToLoad\n" + _pendingLog;
    }

    public override void OnAdOpening(params System.Object[] args)
    {
        Debug.Log("########## OnAdOpening");
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdOpening\n" + _pendingLog;
    }

    public override void OnAdClosed(params System.Object[] args)
    {
        Debug.Log("########## OnAdClosed");
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdClosed\n" + _pendingLog;
    }

    public override void OnAdLeavingApplication(params System.Object[] args)
    {
        Debug.Log("########## OnAdLeavingApplication");
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdLeavingApplication\n" + _pendingLog;
    }

    public override void OnAdRewarded(params System.Object[] args)
    {
        Debug.Log("########## OnAdRewarded");
        _pendingLog = _adLauncher.CurrenrtAdView.GetType().Name + " : OnAdRewarded\n" + _pendingLog;
    }
    #endregion
}
