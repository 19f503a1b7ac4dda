/*
 * Shows one beginner quest row and grants its rewards. SetInfo must run first: it stores the data
 * and id, fills the text, clones a reward icon per entry, and picks the claim button, the blocked
 * button or the check icon from the condition and the saved claim. Get pays each reward into
 * SaveData, records the claim under the quest id and switches the row to the check icon.
 */
using UnityEngine;
using UnityEngine.UI;

//ビギナークエスト項目


public class BeginnerQuestItem : MonoBehaviour
{
    private BeginnerQuestData data;
    private int questID;

    [SerializeField]
    private Text questText;
    [SerializeField]
    private Transform rewardItemParent;
    [SerializeField]
    private BeginnerQuestRewardItem item;

    [SerializeField]
    private GameObject getButton;
    [SerializeField]
    private GameObject notGetButton;
    [SerializeField]
    private GameObject chackIcon;

    [SerializeField]
    private BeginnerRewardReceipt beginnerRewardReceipt;

    public void SetInfo(int questID, BeginnerQuestData data, bool conGet)
    {
        this.questID = questID;
        this.data = data;
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            this.questText.text = data.questText;
        }
        else
        {
            this.questText.text = data.questTextEn;
        }
        // The template icon is hidden; only clones are shown.
        item.gameObject.SetActive(false);
        foreach (BeginnerQuestRewardItemData rewardItemData in data.datas)
        {
            var get = Instantiate(item);
            get.gameObject.transform.SetParent(rewardItemParent);
            get.gameObject.transform.localScale = item.gameObject.transform.localScale;
            get.gameObject.SetActive(true);

            get.SetInfo(rewardItemData);
        }

        // All three states are cleared first, so exactly one is shown after the checks below.
        getButton.SetActive(false);
        notGetButton.SetActive(false);
        chackIcon.SetActive(false);

        if(conGet)
        {
            getButton.SetActive(true);
        }
        else
        {
            notGetButton.SetActive(true);
        }

        // A claim saved as 1 overrides the condition, so a claimed quest shows only the check
        // icon.
        if(SaveData.BeginnerQuestLoad(this.questID) == 1)
        {
            //受け取り済み
            getButton.SetActive(false);
            notGetButton.SetActive(false);
            chackIcon.SetActive(true);
        }
    }

    private void Update()
    {
        // Runs every frame so a language change is picked up without rebuilding; data is null
        // until SetInfo runs.
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            this.questText.text = data.questText;
        }
        else
        {
            this.questText.text = data.questTextEn;
        }
    }

    public void Get()
    {
        //報酬付与
        beginnerRewardReceipt.Set(data.datas);
        foreach (BeginnerQuestRewardItemData rewardItemData in data.datas)
        {
            // Ids outside 0 to 3 are ignored and grant nothing.
            switch (rewardItemData.iconId)
            {
                case 0:
                    //ダイヤ
                    SaveData.Diamond += rewardItemData.num;
                    break;
                case 1:
                    //せいぎのみかた
                    SaveData.ItemAlmightyHave += rewardItemData.num;
                    break;
                case 2:
                    //あなほっち
                    SaveData.ItemPenetrationHave += rewardItemData.num;
                    break;
                case 3:
                    //きまぐれ
                    SaveData.ItemColorChangeHave += rewardItemData.num;
                    break;
                default:
                    break;
            }
        }

        // Recording 1 marks the quest claimed; SetInfo and the dialog's NewGet and AllClear read
        // this slot.
        SaveData.BeginnerQuestRecord(this.questID, 1);

        getButton.SetActive(false);
        notGetButton.SetActive(false);
        chackIcon.SetActive(true);

    }
}
