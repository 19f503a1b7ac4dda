/*
 * Shows one reward: the sprite at iconId in iconSprites, or the template's sprite if that slot is
 * empty, and the amount as "x" plus the number, such as "x1".
 */
using UnityEngine;
using UnityEngine.UI;

//ビギナークエストの報酬アイコン
public class BeginnerQuestRewardItem : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text numText;
    [SerializeField]
    private Sprite[] iconSprites;

    public void SetInfo(BeginnerQuestRewardItemData data)
    {
        if(iconSprites[data.iconId] != null)
        {
            icon.sprite = iconSprites[data.iconId];
        }

        numText.text = "x" + data.num;
    }
}
