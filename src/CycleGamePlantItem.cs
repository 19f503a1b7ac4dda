/*
 * Shows the sprite for one pot's saved plant. The item type and growth level are read from
 * SaveData every frame and combined into an index into plantSprite, so the display follows saved
 * changes without further calls.
 */
using UnityEngine;
using UnityEngine.UI;

//--------------------
// CycleGamePlantItem.cs
//

public class CycleGamePlantItem : MonoBehaviour
{
    // 受取った値
    public int num;
    [SerializeField]
    float offsetY = 10.0f;

    [SerializeField]
    private GameObject potObj;


    [SerializeField]
    private Image plantImage;

    [SerializeField]
    private Sprite[] plantSprite;
    

    public void SetInfo(int num)
    {
        // 受取った値を格納
        this.num = num;

        // 引数で指定した値を使って自分の持っている変数をセットする
        SetSprite();
    }

    private void Update()
    {
        SetSprite();
    }

    /// <summary>
    /// スプライトのセット
    /// </summary>
    private void SetSprite()
    {
        int level = SaveData.PlantLevelLoad(num);
        int plantItem = SaveData.PlantItemLoad(num);

        // The index is type × PlantItem.levelCount + level, so sprites are grouped by type; with a
        // levelCount of 3, type 2 at level 1 would use sprite 7. Out-of-range indexes keep the
        // previous sprite.
        if ((plantItem * PlantItem.levelCount + level) < plantSprite.Length)
        {
            plantImage.sprite = plantSprite[plantItem * PlantItem.levelCount + level];
        }
        else 
        {
            Debug.Log("level :" + level);
        }

    }
}
