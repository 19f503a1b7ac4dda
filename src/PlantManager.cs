/*
 * Lays out generateCount plant items in a fan around a hidden template. Pairs are placed
 * symmetrically left and right of the centre, further out and higher the further they are from it,
 * and one centre item is added when the count is odd. Each clone receives its pot index through
 * SetInfo, from 0 on the far left to generateCount − 1 on the far right.
 */
using UnityEngine;

/// <summary>
/// 植物を管理しているスクリプト
/// </summary>
public class PlantManager : MonoBehaviour
{
    //生成数
    public static int generateCount = 5;

    [SerializeField]
    CycleGamePlantItem plantItemOrigin;

    [SerializeField]
    RectTransform plantItemParent;

    [SerializeField]
    UnityEngine.UI.GridLayoutGroup plantItemParentGrid;

    [SerializeField]
    private Vector2 offset = new Vector2(90.0f, 10.0f);

    /// <summary>
    /// スタート
    /// </summary>
    void Start()
    {
        GenarateItem();
    }

    /// <summary>
    /// アイテム生成
    /// </summary>
    private void GenarateItem()
    {
        // Hiding the template keeps only the clones visible; clones also start inactive and are
        // shown after positioning.
        plantItemOrigin.gameObject.SetActive(false);

        // Number of left/right pairs; with 5 items this is 2.
        int itemCenterFloor = Mathf.FloorToInt(generateCount / 2.0f);

        //1-x-1
        for (int i = 0, max = itemCenterFloor; i < max; i++)
        {
            // Distance in steps from the centre: for 5 items, i = 0 gives 2 and i = 1 gives 1.
            int centerNum = i - itemCenterFloor;
            if (centerNum < 0)
            {
                centerNum *= -1;
            }

            //値　マイナス
            CycleGamePlantItem leftItem = GameObject.Instantiate(plantItemOrigin);
            {
                leftItem.transform.SetParent(plantItemParent.transform);

                leftItem.transform.localScale = plantItemOrigin.transform.localScale;

                // With the default offset (90, 10), the outer left item sits at x − 180 and y + 20
                // relative to the template.
                leftItem.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x + offset.x * centerNum * -1,
                    plantItemOrigin.gameObject.transform.localPosition.y + offset.y * centerNum,
                    0.0f);

                leftItem.gameObject.SetActive(true);
                // Left items take indexes 0, 1 and so on, and the matching right item takes the
                // mirrored index: 4 for i = 0 and 3 for i = 1 when there are 5 items.
                leftItem.SetInfo(i);
            }

            //値　プラス
            CycleGamePlantItem rightItem = GameObject.Instantiate(plantItemOrigin);
            {
                rightItem.transform.SetParent(plantItemParent.transform);

                rightItem.transform.localScale = plantItemOrigin.transform.localScale;

                rightItem.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x + offset.x * centerNum,
                    plantItemOrigin.gameObject.transform.localPosition.y + offset.y * centerNum,
                    0.0f);

                rightItem.gameObject.SetActive(true);
                rightItem.SetInfo(generateCount - (i + 1));
            }
        }

        //中央
        if ((generateCount % 2) == 1)
        {
            // The centre item takes index itemCenterFloor, which is 2 for 5 items, filling the gap
            // between the two sides.
            CycleGamePlantItem centerItem = GameObject.Instantiate(plantItemOrigin);
            {
                centerItem.transform.SetParent(plantItemParent.transform);

                centerItem.transform.localScale = plantItemOrigin.transform.localScale;

                centerItem.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x,
                    plantItemOrigin.gameObject.transform.localPosition.y,
                    0.0f);

                centerItem.gameObject.SetActive(true);
                centerItem.SetInfo(itemCenterFloor);
            }
        }

    }
}
