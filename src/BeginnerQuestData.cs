/*
 * Holds one beginner quest: Japanese text, English text, and the reward entries granted when it is
 * claimed.
 */
using UnityEngine;

public class BeginnerQuestData
{
    public string questText;
    public string questTextEn;
    public BeginnerQuestRewardItemData[] datas;

    public BeginnerQuestData(string questText, string questTextEn, BeginnerQuestRewardItemData[] datas)
    {
        this.questText = questText;
        this.questTextEn = questTextEn;
        this.datas = datas;
    }
}
