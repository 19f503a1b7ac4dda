/*
 * Pairs a reward kind id, used as sprite index and grant switch, with an amount.
 */
using UnityEngine;

public class BeginnerQuestRewardItemData
{
    public int iconId;
    public int num;

    public BeginnerQuestRewardItemData(int iconId, int num)
    {
        this.iconId = iconId;
        this.num = num;
    }
}
