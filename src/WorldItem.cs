/*
 * One entry in the world list. SetInfo reads the world's names and icon from the first row of its
 * stageData, totals the saved stars of its stages and colours a clear-rate gauge. Presses go back
 * to the owning WorldMapDialog through SelectWorld, and LanguageUpdate can be called again to
 * redraw the name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldItem : MonoBehaviour
{
    int num = 0;
    [SerializeField] WorldMapDialog worldMapDialog = null;
    [SerializeField] Image worldItemIcon = null;
    [SerializeField] Sprite[] worldItemSprite = null;
    [SerializeField] Text worldItemText = null;
    [SerializeField] Text worldItemStarText = null;
    [SerializeField] Image worldItemGauge = null;
    [SerializeField] Text worldItemGaugeText = null;
    [SerializeField] Color[] gaugeColor = null;
    [SerializeField] Image backImage = null;
    [SerializeField] Sprite[] backSprite = null;

    string worldName = string.Empty;
    string worldEnName = string.Empty;

    public void SetInfo(int num)
    {
        this.num = num;

        StageSelectData ssd = new StageSelectData();

        string[] worldData = StageSelectData.stageData[this.num];
        string[] strOne = worldData[0].Split(',');
        worldName = strOne[2];
        worldEnName = strOne[3];
        // Field 4 is a 1-based icon number; when it is empty, icon 1 is used.
        int iconType = 1;
        if (!string.IsNullOrEmpty(strOne[4])) iconType = int.Parse(strOne[4]);



        LanguageUpdate();

        worldItemIcon.sprite = worldItemSprite[iconType - 1];

        int starCount = 0;
        int starMax = 0;

        // For each stage row after the header, the row counts towards starCount when none of the
        // '_'-separated values in its first field is 0; starMax keeps the largest value seen.
        for (int i = 1; i < worldData.Length; i++)
        {
            string[] str = worldData[i].Split(',');
            string[] str2 = str[0].Split('_');

            List<int> progressList = new List<int>();
            for (int j = 0; j < str2.Length; j++)
            {
                progressList.Add(int.Parse(str2[j]));
            }
            bool starAll = true;
            for (int j = 0; j < progressList.Count; j++)
            {
                if (progressList[j] == 0) starAll = false;
                if (starMax < progressList[j]) starMax = progressList[j];
            }
            if (starAll) starCount++;
        }

        int startOrderMax = ssd.TotleOrderIdMax(num);
        int endOrderMax = ssd.TotleOrderIdMax(num + 1);

        int worldstarMax = 0;
        if(num >= 0 && num < ssd.OrderIdMaxArrey.Length)
        {
            // Three stars per stage, with the stage count taken as the difference of consecutive
            // TotleOrderIdMax values, so 10 stages give 30.
            worldstarMax = (endOrderMax - startOrderMax) * 3;
        }

        int getStar = 0;
        // Sums saved stars over the global stages startOrderMax + 1 through startOrderMax plus the
        // world's stage count.
        for (int i = 1; i <= ssd.OrderIdMaxArrey[num]; i++)
        {
            getStar += SaveData.StarLoad(startOrderMax + i);
        }

        worldItemStarText.text = getStar.ToString() + "/" + worldstarMax.ToString();

        float per = ssd.StageClearRate(num);

        // Rounded down, so 99.6 shows as 99% and does not reach the 100 colour.
        per = Mathf.Floor(per);

        worldItemGauge.fillAmount = per / 100f;

        // gaugeColor needs four entries, for below 30, 30 to 69, 70 to 99, and 100 or more.
        if (per >= 100) worldItemGauge.color = gaugeColor[3];
        else if (per >= 70) worldItemGauge.color = gaugeColor[2];
        else if (per >= 30) worldItemGauge.color = gaugeColor[1];
        else worldItemGauge.color = gaugeColor[0];

        worldItemGaugeText.text = per+"%";
    }

    public void LanguageUpdate()
    {
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            worldItemText.text = worldName;
        }
        else
        {
            worldItemText.text = worldEnName;
        }
    }

    public void SelectActive(bool active)
    {
        backImage.sprite = backSprite[active == true ? 0 : 1];
    }

    public void SelectWorld()
    {
        worldMapDialog.SelectWorld(num);
    }
}
