/*
 * Shows the held diamond count in a Text and makes the number roll toward changes instead of
 * jumping. OnEnable shows the current value at once. Update then moves nowDiamon toward
 * SaveData.Diamond every frame, in either direction, and writes the truncated number to the label.
 */
using UnityEngine;
using UnityEngine.UI;

//////////////////////////////////
// 所持しているダイヤの枚数をセットする //
//////////////////////////////////
public class DiamondTextSet : MonoBehaviour
{
    // どのテキストを管理するかの
    public enum ItemType
    {
        Diamond,
    }

    public ItemType itemType;

    [SerializeField] Text uILabel;
    float nowDiamon;

    private void OnValidate()
    {
        if (uILabel == null)
        {
            // In the editor, this fills the label from a Text on the same object when none is
            // assigned.
            uILabel = gameObject.GetComponent<Text>();
        }
    }

    private void OnEnable()
    {
        if (uILabel == null)
        {
            uILabel = gameObject.GetComponent<Text>();
        }

        if (uILabel != null)
        {
            uILabel.text = HaveNum().ToString();
        }

        nowDiamon = HaveNum();
    }

    private void Update()
    {
        if (uILabel != null)
        {
            CoinCheck();
        }
    }

    // コイン演出
    void CoinCheck()
    {
        // 供給
        if (nowDiamon < HaveNum())
        {
            // Each step is 1 plus a tenth of the gap. Going from 0 to 100, the shown value goes
            // 11, then about 20.9, and so on, clamped at 100.
            nowDiamon += 1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10;

            if (nowDiamon > HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }

        // 消費
        if (nowDiamon > HaveNum())
        {
            nowDiamon -= 1f + Mathf.Abs(Mathf.Abs(HaveNum()) - Mathf.Abs(nowDiamon)) / 10;

            if (nowDiamon < HaveNum())
            {
                nowDiamon = HaveNum();
            }
        }

        uILabel.text = ((int)nowDiamon).ToString();
    }

    // 管理しているものの値を取ってくる
    int HaveNum()
    {
        if ( itemType == ItemType.Diamond)
        {
            return SaveData.Diamond;
        }

        // Both branches return SaveData.Diamond.
        return SaveData.Diamond;
    }
}
