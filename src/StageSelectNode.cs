/*
 * Drives one stage button on the select map. SetInfo picks one of three looks from SaveData. A
 * stage past the best plus one is locked and its button hidden. The next stage with no stars shows
 * as new. Any other stage is open with its star image shown. The release effect plays once, the
 * first time a new-stage button is shown. Open stores the stage number in
 * GameController.StageNumber and shows the stage dialog.
 */
using UnityEngine;

public class StageSelectNode : MonoBehaviour
{
    [SerializeField]
    GameObject normalStageDialog;
    [SerializeField]
    CycleScore cycleScore;
    [SerializeField]
    private Sprite[] buttonSprites;
    [SerializeField]
    private UnityEngine.UI.Image buttonImage;
    [SerializeField]
    private Sprite[] starSprites;
    [SerializeField]
    private UnityEngine.UI.Image starImage;
    [SerializeField]
    UnityEngine.UI.Button button;


    [SerializeField]
    GameObject releaseEffect;
    [SerializeField]
    Animator releaseAnim;

    [SerializeField]
    private int stageNum = 1;

    /// <summary>
    ///　ステージの番号をセットしよう
    /// </summary>
    /// <param name="num">ステージID</param>
    public void SetInfo(int num)
    {
        stageNum = num;    // 引数に指定されたステージ番号をボタンのステージ番号と同じにする。

        if(cycleScore != null)
        {
            cycleScore.SetTextSprite(stageNum.ToString());
        }

        bool active = false;
        bool buttonActive = true;
        bool lastStage = false;

        // With BestStageNum 30, stage 32 is locked, stage 31 with 0 stars is new, and stages up to
        // 30, or a starred 31, are open.
        if (stageNum > SaveData.BestStageNum + 1)       // ベストスコアより1多いステージIDを超えるものは
        {
            buttonImage.sprite = buttonSprites[0];		   // 開放されてませんを表示
            buttonActive = false;
        }
        else if (stageNum == SaveData.BestStageNum+ 1 && SaveData.StarLoad(stageNum) == 0)       // 最後の開放されているステージだったら
        {
            buttonImage.sprite = buttonSprites[1];		   // 開放されたけどまだやってません！を表示
            lastStage = true;
        }
        else
        {
            buttonImage.sprite = buttonSprites[2];		   // 開放されているステージを表示
            active = true;
        }

        starImage.gameObject.SetActive(active);
        // The star count indexes starSprites directly, so it must lie within that array; the
        // sprite is set even when the image is hidden.
        starImage.sprite = starSprites[SaveData.StarLoad(stageNum)];
        button.gameObject.SetActive(buttonActive);
        releaseEffect.SetActive(false);
        releaseAnim.enabled = false;
        // The flag is recorded as 1 before the effect plays, so only the first SetInfo call for
        // this stage shows it.
        if(SaveData.StageSelectButtonFirstLoad(stageNum) == 0&&lastStage)
        {
            SaveData.StageSelectButtonFirstRecord(stageNum, 1);
            releaseEffect.SetActive(true);
            releaseAnim.enabled = true;
        }
       
    }

    /// <summary>
    /// ボタンを押すと、番号を保持させて遷移する
    /// </summary>
    public void Open()
    {
        // Stores the number from SetInfo, or the serialized default of 1 if SetInfo was never
        // called.
        GameController.StageNumber = stageNum;
        normalStageDialog.SetActive(true);
    }
}
