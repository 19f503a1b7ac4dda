/*
 * Sets its Text to say that the world after the selected one has opened, using that world's
 * Japanese or English name from fields 2 and 3 of its first stageData row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialNewMapText : MonoBehaviour
{

    [SerializeField] Text text = null;

    private void OnValidate()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
    }

    private void Start()
    {
        StageSelectData data = new StageSelectData();

        string[] worldData = StageSelectData.stageData[SaveData.SelectWorld + 1];
        string[] strOne = worldData[0].Split(',');
        string jp = strOne[2];
        string en = strOne[3];

        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            text.text = jp + "が開放されました";
        }
        else
        {
            text.text = en + " has been released";
        }
    }
}
