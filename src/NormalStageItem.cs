/*
 * One entry in the stage list: it shows its global stage number and saved stars, and forwards
 * presses to the owning NormalStageDialog using its number within the world.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NormalStageItem : MonoBehaviour
{
    int num = 0;
    [SerializeField] NormalStageDialog nsg = null;
    [SerializeField] Text numText = null;
    [SerializeField] Image starImage = null;
    [SerializeField] Sprite[] starSprite = null;
    [SerializeField] Image backImage = null;
    [SerializeField] Sprite[] backSprite = null;
    [SerializeField] GameObject selectFrameObj = null;
    [SerializeField] GameObject activeObj = null;
    [SerializeField] RectTransform myRectTransform = null;

    public RectTransform MyRectTransform { get { return myRectTransform; } }

    /// <summary>
    /// num is 1-based within the selected world; the label and the star lookup add TotleOrderIdMax
    /// for that world, and the saved star count indexes starSprite directly.
    /// </summary>
    public void SetInfo(int num)
    {
        this.num = num;
        StageSelectData ssd = new StageSelectData();
        numText.text = (ssd.TotleOrderIdMax(SaveData.SelectWorld) + this.num).ToString();
        starImage.sprite = starSprite[SaveData.StarLoad(ssd.TotleOrderIdMax(SaveData.SelectWorld) + this.num)];
    }

    /// <summary>
    /// Clears every highlight before highlighting this entry, so it ends up the only one selected.
    /// </summary>
    public void PrintDialog()
    {
        nsg.PrintDialog(num);
        nsg.ResetSelectActive();
        SelectActive(true);
    }

    public void SelectActive(bool active)
    {
        // Index 0 is the selected background.
        backImage.sprite = backSprite[active == true ? 0 : 1];
        selectFrameObj.SetActive(active);
    }

    public void Pressing()
    {
        nsg.ButtonDown(num);
    }

    public void SetActiveObj(bool active)
    {
        activeObj.SetActive(active);
    }
}
