/*
 * Each frame, shows the life count and a mm:ss countdown to the next life, or "MAX" when full. A
 * button opens the life purchase dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>ライフのセット</summary>
public class LifeSet : MonoBehaviour
{
    /// <summary>ライフの数を表示するテキスト</summary>
    [SerializeField]
    private Text lifeNumText;
    /// <summary>次のライフが回復するまでの時間を表示</summary>
    [SerializeField]
    private Text lifeRestTimeText;
    [SerializeField]
    private GameObject lifeBuyDialog;


    private void Start()
	{
		// Calling Update here fills the texts before the first frame is drawn.
		Update();
	}

	private void Update()
	{
		lifeNumText.text = SaveData.Life.ToString();

        if (LifeManager.IsLifeMax())
		{
			lifeRestTimeText.text = "MAX";
		}
		else
		{
            // Only the Minutes and Seconds parts are shown, so 185 seconds reads 03:05 and any
            // whole hours are dropped.
            TimeSpan t = new TimeSpan(0, 0, LifeManager.RestTime());

            lifeRestTimeText.text = t.Minutes.ToString("00" )+ ":" + t.Seconds.ToString("00");
        }
	}


    /// <summary>ライフ補充ダイアログのセット</summary>
    public void LifeUseDialogOpenButton()
    {
        lifeBuyDialog.gameObject.SetActive(true);
    }
}
