/*
 * Counts down 24 hours from the first time this component starts, then hides the beginner quest
 * feature; it also hides itself once every reward has been claimed. On start it shows the notice
 * image when some quest is met but still unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

//ビギナークエスト残り時間
public class BeginnerQuestTimer : MonoBehaviour
{
    private const int BeginnerQuestRepairTime = 60 * 60 * 24;//24時間
    
    [SerializeField]
    private Text timerText;
    [SerializeField]
    private BeginnerQuestDialog beginnerQuestDialog;
    [SerializeField]
    private GameObject appealImage;//お知らせ項目があることを目立たせる画像

    void Start()
    {
        if (string.IsNullOrEmpty(SaveData.BeginnerQuestStartDate))
        {
            // Stored as text in the current culture's format, which DateTime.Parse in TextDisplay
            // reads back.
            SaveData.BeginnerQuestStartDate = System.DateTime.Now.ToString();
            PlayerPrefs.Save();
        }

        appealImage.SetActive(beginnerQuestDialog.NewGet());
    }

    void Update()
    {
        TextDisplay();

        if(beginnerQuestDialog.AllClear())
        {
            //すべての項目を取得済みのとき
            this.gameObject.SetActive(false);
        }
    }

    private void TextDisplay()
    {
        if (string.IsNullOrEmpty(SaveData.BeginnerQuestStartDate)) return;

        System.DateTime startDateTime = System.DateTime.Parse(SaveData.BeginnerQuestStartDate);
        System.DateTime nowDateTime = System.DateTime.Now;

        System.TimeSpan span = nowDateTime - startDateTime;
        // Example: 3661 seconds elapsed gives 86400 - 3661 = 82739 seconds left, shown as
        // 22:58:59; after 24 hours the value is clamped to 0.
        int remainingTime = BeginnerQuestRepairTime - (int)span.TotalSeconds;
        if (remainingTime < 0) remainingTime = 0;
        span = new System.TimeSpan(0, 0, remainingTime);

        if (span.TotalSeconds == 0)
        {
            this.gameObject.SetActive(false);
            beginnerQuestDialog.gameObject.SetActive(false);
        }
        else
        {
            timerText.text = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
        }

    }
}
