/*
 * Shows PlantItem.resetTime seconds as two-digit minutes and seconds, so 125 gives "02:05"; hours
 * are dropped, so 3700 gives "01:40".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// リセット時間の表示
/// </summary>
public class TutorialTimeText : MonoBehaviour
{
    [SerializeField] Text text;

	private void OnValidate()
	{
        if(text == null)
        {
            text = GetComponent<Text>();
        }
	}
	void Start()
    {
        int sec = PlantItem.resetTime;
        TimeSpan ts = new TimeSpan(0, 0, sec);

        text.text = ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
    }
}
