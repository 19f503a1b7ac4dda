/*
 * Shows one plant slot, whose sprite depends on its saved item and level, and counts down a
 * 30-minute timer from a saved start time. When the timer runs out, or the slot has no item,
 * GameItemReset clears the time, level and pot count and saves a random new item. Update re-reads
 * the save data every frame, so changes made elsewhere show at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PlantItem : MonoBehaviour
{
    int num = 0;
    [SerializeField] Image plantImage = null;
    [SerializeField] Sprite[] plantSprite = null;
    [SerializeField] Text timerText = null;
    [SerializeField] GameObject timerTextParent = null;
    /// <summary>
    /// In seconds: 60 * 30 is 30 minutes.
    /// </summary>
    public static int resetTime = 60 * 30;
    public static int levelCount = 3;

    public void SetInfo(int num)
    {
        this.num = num;
        int level = SaveData.PlantLevelLoad(this.num);
        int item = SaveData.PlantItemLoad(this.num);

        // -1 marks a slot with no item yet; it is reset, and the fresh values are read back before
        // use.
        if (item == -1)
        {
            GameItemReset();
            level = SaveData.PlantLevelLoad(this.num);
            item = SaveData.PlantItemLoad(this.num);
        }

        // Sprites are grouped per item, levelCount levels each; item 2 at level 1 uses index 7.
        plantImage.sprite = plantSprite[item * levelCount + level];
    }


    private void Update()
    {
        // The timer is hidden by default and shown only while time remains.
        timerTextParent.SetActive(false);
        if (timerText != null)
        {
            string dataString = SaveData.PlantTimeLoad(num);

            // An empty saved time means no timer is running.
            if (!string.IsNullOrEmpty(dataString))
            {
                DateTime data = DateTime.Parse(dataString);

                DateTime now = DateTime.Now;

                TimeSpan timeSpan = now - data;

                // Remaining seconds: a timer started 29 minutes 30 seconds ago gives 1800 - 1770 =
                // 30, shown as 00:30.
                int totalSeconds = resetTime - (int)timeSpan.TotalSeconds;

                if (totalSeconds < 0)
                {
                    totalSeconds = 0;

                    //レベルを初期化
                    GameItemReset();
                }
                else
                {
                    // Minutes only covers the part under an hour, which resetTime keeps within
                    // range.
                    TimeSpan span = new TimeSpan(0, 0, totalSeconds);

                    if (Language.NowLanguage == Language.LANGUAGE.Japanese)
                    {
                        timerText.text = "あと " + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
                    }
                    else
                    {
                        timerText.text = "After " + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
                    }
                    timerTextParent.SetActive(true);
                }
            }
        }
        int level = SaveData.PlantLevelLoad(num);
        int item = SaveData.PlantItemLoad(num);
        plantImage.sprite = plantSprite[item * levelCount + level];
    }

    private void GameItemReset()
    {
        SaveData.PlantTimeRecord(num, string.Empty);
        SaveData.PlantLevelRecord(num, 0);
        SaveData.PotBubbleCountRecord(num, 0);
        SaveData.PlantItemRecord(num, GameController.GetAllCountRandom);
    }
}
