/*
 * Plays a reward video through the shared ad player; the callback runs only from OnAdRewarded, and
 * a failed load discards it so it never fires.
 */
using System;
using JALNEDOR.Ad;
using UnityEngine;

/// <summary>
/// リワード動画. RewardStartで動画を読み込んで再生し、最後まで見て報酬が出たときだけコールバックを呼ぶ.
/// </summary>
public class AdReward : AdPlayer<AdReward>
{
    public void RewardStart(Action onRewarded)
    {
        Play(onRewarded);
    }

    public override void OnAdFailedToLoad(params System.Object[] args)
    {
        Debug.Log("AdReward : 動画なし");
        base.OnAdFailedToLoad(args);
        _callback = null;
    }

    public override void OnAdRewarded(params System.Object[] args)
    {
        End();
    }
}
