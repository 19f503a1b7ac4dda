/*
 * Builds the beginner quest list and decides which quests are met. Start clones the hidden item
 * template once per master entry and hands each clone its index, its data and the result of the
 * matching QuestN check. That index is also the SaveData slot that records a claim. The QuestN
 * checks read progress from SaveData, and NewGet and AllClear compare those checks with the
 * recorded claims, so other components can show a notice or hide the feature.
 */
using UnityEngine;

public class BeginnerQuestDialog : MonoBehaviour
{
    [SerializeField]
    private Transform itemParent;

    [SerializeField]
    private BeginnerQuestItem item;

    /// <summary>
    /// Order matters: an entry's index selects its check in Start's switch and its claim slot in
    /// SaveData. Reward ids 0 to 3 map to diamonds and three items in BeginnerQuestItem.Get, and
    /// the last entry grants one of each item.
    /// </summary>
    private BeginnerQuestData[] questMasterData =
        {
            new BeginnerQuestData("１.星を１５個集めよう", "1. Let's collect 15 stars.",
                new [] { new BeginnerQuestRewardItemData(0,1), }),

            new BeginnerQuestData("２.アイテムを使ってみよう", "2. Let's use items.",
                new [] { new BeginnerQuestRewardItemData(0,1), }),

            new BeginnerQuestData("３.ステージ１０をクリアしよう", "3. Let's clear stage 10.",
                new [] { new BeginnerQuestRewardItemData(0,1), }),

            new BeginnerQuestData("４.アイテム作りでスコア１５,０００を取ろう", "4. Take a score of 15,000 by creating items.",
                new [] { new BeginnerQuestRewardItemData(0,1), }),

            new BeginnerQuestData("５.項目すべてを達成しよう", "5. Let's achieve all the conditions.",
                new [] { new BeginnerQuestRewardItemData(1,1),new BeginnerQuestRewardItemData(2,1),new BeginnerQuestRewardItemData(3,1), }),
        };

    void Start()
    {
        // The template stays inactive and only serves as the source for clones.
        item.gameObject.SetActive(false);

        for (int i=0, iMax= questMasterData.Length;i< iMax;i++)
        {
            BeginnerQuestItem newItem = Instantiate(item);
            newItem.gameObject.transform.SetParent(itemParent);
            // Copying the template scale keeps clones the same size after reparenting.
            newItem.gameObject.transform.localScale = item.gameObject.transform.localScale;
            newItem.gameObject.SetActive(true);

            switch(i)
            {
                case 0:
                    newItem.SetInfo(i, questMasterData[i], Quest0());
                    break;
                case 1:
                    newItem.SetInfo(i, questMasterData[i], Quest1());
                    break;
                case 2:
                    newItem.SetInfo(i, questMasterData[i], Quest2());
                    break;
                case 3:
                    newItem.SetInfo(i, questMasterData[i], Quest3());
                    break;
                case 4:
                    newItem.SetInfo(i, questMasterData[i], Quest4());
                    break;
                default:
                    break;
            }
        }
    }

    private bool Quest0()
    {
        //星を15獲得
        bool conGet = false;
        int starCount = 0;
        // Adds stars stage by stage using 1-based stage numbers and stops as soon as the running
        // total reaches 15; for example, 3+3+3+3+3 ends after stage 5.
        for (int i=0, iMax= StageData.StageMax;i<iMax;i++)
        {
            starCount += SaveData.StarLoad(i + 1);
            if(starCount >= 15)
            {
                conGet = true;
                break;
            }
        }
        return conGet;
    }

    private bool Quest1()
    {
        //アイテムを使う
        bool conGet = false;
        if (SaveData.BeginnerQuestItemUse == 1)
        {
            conGet = true;
        }
        return conGet;
    }

    private bool Quest2()
    {
        //ステージ１０をクリアしよう
        bool conGet = false;
        if(SaveData.BestStageNum >= 10)
        {
            conGet = true;
        }
        return conGet;
    }

    private bool Quest3()
    {
        //15000点達成
        bool conGet = false;
        if(SaveData.CycleBestScore >= 15000)
        {
            conGet = true;
        }
        return conGet;
    }

    private bool Quest4()
    {
        bool conGet = false;
        // Needs the four other conditions to be met now, not claimed.
        if (Quest0() && Quest1() && Quest2() && Quest3())
        {
            conGet = true;
        }
        return conGet;
    }

    public bool NewGet()
    {
        //未クリアの項目があるか
        bool newGet = false;

        // True when any quest is met but its slot still holds 0, meaning unclaimed; && binds
        // tighter than ||, so each line pairs a check with its own slot.
        if(Quest0() && SaveData.BeginnerQuestLoad(0) == 0
            || Quest1() && SaveData.BeginnerQuestLoad(1) == 0
            || Quest2() && SaveData.BeginnerQuestLoad(2) == 0
            || Quest3() && SaveData.BeginnerQuestLoad(3) == 0
            || Quest4() && SaveData.BeginnerQuestLoad(4) == 0)
        {
            newGet = true;
        }

        return newGet;
    }

    public bool AllClear()
    {
        //すべての項目をクリアしているか
        bool allClear = false;

        // Only a recorded 1 in all five slots counts; quests that are met but unclaimed do not.
        if(SaveData.BeginnerQuestLoad(0) == 1
            && SaveData.BeginnerQuestLoad(1) == 1
            && SaveData.BeginnerQuestLoad(2) == 1
            && SaveData.BeginnerQuestLoad(3) == 1
            && SaveData.BeginnerQuestLoad(4) == 1)
        {
            allClear = true;
        }

        return allClear;
    }
}
