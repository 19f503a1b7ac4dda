/*
 * Starts a rewarded ad, and in the next Update after the reward callback sets videoShown, asks
 * GameController once to confirm the boosted retry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostRetry : MonoBehaviour
{
	[SerializeField]
    GameController gameController;

    //広告・プレイ時間
    [SerializeField]
    GameObject hintAdMobDialog;
    bool videoShown;

    void Update()
    {
        if (videoShown)
        {
            videoShown = false;
            gameController.BoostRetryConfirm();
        }
    }

    public void VideoShow()
    {
        AdReward.Instance.RewardStart(GetItem);
    }

    public void GetItem()
    {
        videoShown = true;
    }
}
