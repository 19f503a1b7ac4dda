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
        plantItemOrigin.gameObject.SetActive(false);

        // With 5 pots this is 2: two mirrored pairs plus one centre pot.
        int itemCenterFloor = Mathf.FloorToInt(generateCount / 2.0f);

        //1-x-1
        for (int i = 0, int_up = itemCenterFloor; i < int_up; i++)
        {
            // Distance from the centre; i = 0 gives 2 with 5 pots, so the outermost pair is placed
            // first.
            int centerNum = i - itemCenterFloor;
            if (centerNum < 0)
            {
                centerNum *= -1;
            }

            //値　マイナス
            CycleGamePlantItem ctm_a = GameObject.Instantiate(plantItemOrigin);
            {
                ctm_a.transform.SetParent(plantItemParent.transform);

                ctm_a.transform.localScale = plantItemOrigin.transform.localScale;

                // Left side, mirrored in x and raised by offset.y per step from the centre.
                ctm_a.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x + offset.x * centerNum * -1,
                    plantItemOrigin.gameObject.transform.localPosition.y + offset.y * centerNum,
                    0.0f);

                ctm_a.gameObject.SetActive(true);
                // Left items get indexes from 0 upward, right items from the last index down, so
                // indexes run left to right.
                ctm_a.SetInfo(i);
            }

            //値　プラス
            CycleGamePlantItem ctm_p = GameObject.Instantiate(plantItemOrigin);
            {
                ctm_p.transform.SetParent(plantItemParent.transform);

                ctm_p.transform.localScale = plantItemOrigin.transform.localScale;

                ctm_p.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x + offset.x * centerNum,
                    plantItemOrigin.gameObject.transform.localPosition.y + offset.y * centerNum,
                    0.0f);

                ctm_p.gameObject.SetActive(true);
                ctm_p.SetInfo(generateCount - (i + 1));
            }
        }

        //中央
        if ((generateCount % 2) == 1)
        {
            CycleGamePlantItem ctm = GameObject.Instantiate(plantItemOrigin);
            {
                ctm.transform.SetParent(plantItemParent.transform);

                ctm.transform.localScale = plantItemOrigin.transform.localScale;

                ctm.transform.localPosition = new Vector3(
                    plantItemOrigin.gameObject.transform.localPosition.x,
                    plantItemOrigin.gameObject.transform.localPosition.y,
                    0.0f);

                ctm.gameObject.SetActive(true);
                ctm.SetInfo(itemCenterFloor);
            }
        }

    }
}
