/*
 * Rebuilds the reward notice for a claimed quest. Each Set destroys the icons made by the previous
 * call, then clones the hidden template once per reward entry and keeps the clones in the list for
 * the next call.
 */
using System.Collections.Generic;
using UnityEngine;


//報酬獲得時の通知
public class BeginnerRewardReceipt : MonoBehaviour
{
    [SerializeField]
    private Transform rewardItemParent;

    [SerializeField]
    private BeginnerQuestRewardItem item;

    private List<BeginnerQuestRewardItem> list = new List<BeginnerQuestRewardItem>();

    public void Set(BeginnerQuestRewardItemData[] datas)
    {
        //前のデータを削除
        if (list.Count > 0)
        {
            foreach (BeginnerQuestRewardItem questRewardItem in list)
            {
                // Destroy is deferred to the end of the frame, so old icons can still show during
                // this frame.
                Destroy(questRewardItem.gameObject);
            }
        }
        list.Clear();

        item.gameObject.SetActive(false);
        foreach (BeginnerQuestRewardItemData rewardItemData in datas)
        {
            var get = Instantiate(item);
            get.gameObject.transform.SetParent(rewardItemParent);
            get.gameObject.transform.localScale = item.gameObject.transform.localScale;
            get.gameObject.SetActive(true);

            get.SetInfo(rewardItemData);

            list.Add(get);
        }
    }
}
