/*
 * Shows an interstitial through the shared ad player and runs the caller's callback at most once,
 * when the ad is rewarded, closed or fails to load, so play moves on even without an ad.
 */
using System;
using UnityEngine;

/// <summary>
/// インタースティシャル広告. Showで広告を読み込んで出し、最後まで再生するか閉じたら(出せなかったときも)コールバックを呼ぶ.
/// </summary>
public class AdInterstitial : AdPlayer<AdInterstitial>
{
    public void Show(Action onClosed)
    {
        Play(onClosed);
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        // 広告が無くてもゲームは先へ進める.
        Debug.Log("AdInterstitial : 広告なし");
        base.OnAdFailedToLoad(args);
        End();
    }

    public override void OnAdClosed(params System.Object[] args)
    {
        End();
    }

    public override void OnAdRewarded(params System.Object[] args)
    {
        // 最後まで再生した.
        End();
    }
}
