using UnityEngine;

public class FirstAlmighty : MonoBehaviour
{
    /// <summary> 遊戲控制器 </summary>
    [SerializeField] GameController gameController;
    /// <summary> AdMob 提示視窗 </summary>
    [SerializeField] GameObject hintAdMobDialog;
    /// <summary> 影片播放完成 </summary>
    bool videoShown;

    /// <summary>
    /// Runs the reward on the main thread: GetItem only sets a flag, and each frame it is cleared
    /// before the item is applied, so one completion grants exactly one item.
    /// </summary>
    private void Update()
    {
        // 如果影片播放已經完成的話
        if (videoShown)
        {
            // 重置影片已經播放旗標
            videoShown = false;
            // 呼叫遊戲控制器使用全解道具
            gameController.FirstAlmightyConfirm();
            // 提示視窗隱藏
            hintAdMobDialog.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Pass GetItem as the completion callback.
    /// </summary>
    public void VideoShow()
    {
        // 影片開始播放 - 播放完成後執行 GetItem 方法
        AdReward.Instance.RewardStart(GetItem);
    }

    public void GetItem()
    {
        // 開啟影片已經播放旗標
        videoShown = true;
    }
}
