/*
 * Drives the cycle-mode dialog: each time it is enabled it decides whether a play will spend a
 * ticket or two lives, and Start shows this week's best score and builds one plant cell per
 * generated plant. Play needs a user name, so without one it opens the name dialog, whose button
 * saves the name and calls Play again. With a name, Play spends the chosen item or opens the
 * no-ticket dialog, then sets cycle mode at stage 1 and fades to the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CycleStageDialog : MonoBehaviour
{
    /// <summary>
    /// Lives spent per cycle play when no ticket is held, and the amount IsLifeHave must confirm.
    /// </summary>
    public const int cycleUseLife = 2;
    /// <summary>
    /// Cast to int to index useItemSprites, so that array must hold the ticket icon at 0 and the
    /// life icon at 1.
    /// </summary>
    public enum UseItemIcon
    {
        TICKET,
        LIFE
    }

    public enum OpenDialogSelect
    {
        TICKET_SELECT,
        NOT_TICKET_SELECT
    }

    [SerializeField] Text bestScoreText;    //ベストスコア表示用

    [SerializeField] private PlantItem plantItemOrigin;
    [SerializeField] private RectTransform plantItemParent;
    [SerializeField] private GridLayoutGroup plantItemParentGrid;
    [SerializeField] private GameObject ticketNotHaveDialog;
    [SerializeField] private GameObject nameInputDialog;
    [SerializeField] private InputField nameInputText;
    [SerializeField] private GameObject tutorialCycle_2_1;

    [SerializeField] private Text diamondPiaceText;


    [SerializeField] private Image useItemImage;
    [SerializeField] private Sprite[] useItemSprites;

    /// <summary>
    /// Static; set by UseTicketSet and read by Play, which then shows the no-ticket dialog instead
    /// of starting.
    /// </summary>
    public static bool notTicketLife;

    /// <summary>
    /// A ticket takes precedence over lives; Play acts on the flags this leaves and does not check
    /// the counts again.
    /// </summary>
    public void UseTicketSet()
    {
        if (TicketManager.IsTicketHave() == true)
        {
            useTicket = true;
            useItemImage.sprite = useItemSprites[(int)UseItemIcon.TICKET];
        }
        else
        {
            useTicket = false;
            if (LifeManager.IsLifeHave(cycleUseLife) == false)
            {
                notTicketLife = true;
                useItemImage.sprite = useItemSprites[(int)UseItemIcon.TICKET];
            }
            else
            {
                notTicketLife = false;
                useItemImage.sprite = useItemSprites[(int)UseItemIcon.LIFE];
            }

        }
    }

    /// <summary>
    /// Rerunning on each enable picks up ticket and life counts that changed while the dialog was
    /// hidden.
    /// </summary>
    private void OnEnable()
    {
        UseTicketSet();
    }
    // Use this for initialization
    void Start()
    {
        BestScoreCheckAndPrint();
        GenarateItem();
        if (SaveData.TutorialCycle < 2)
        {
            tutorialCycle_2_1.SetActive(true);            
        }

        diamondPiaceText.text = SaveData.DiamondPiace.ToString();

    }

    /// <summary>
    /// ベストスコア表示用
    /// </summary>
    private void BestScoreCheckAndPrint()
    {
        //比較対象がない場合はそのまま表示
        if (!string.IsNullOrEmpty(SaveData.CycleBestScoreTime))
        {
            DateTime recordTime = DateTime.Parse(SaveData.CycleBestScoreTime);

            DateTime nowTime = DateTime.Now;
            //今週の月曜０時を求める
            DateTime thisWeekMonday = GetNearestDayOfWeek(nowTime, DayOfWeek.Monday);

            thisWeekMonday = new DateTime(thisWeekMonday.Year, thisWeekMonday.Month, thisWeekMonday.Day);

            // A record from before this Monday midnight is reset. For example, if it is now
            // Wednesday 10:00, Monday 00:00 is two days back, and a record from the Sunday before
            // gives a positive difference. A record at exactly midnight also resets.
            if ((int)(thisWeekMonday - recordTime).TotalSeconds >= 0)
            {
                //遅い場合は初期値を返す
                SaveData.CycleBestScore = 0;
                SaveData.CycleBestScoreTime = string.Empty;
            }


        }



        bestScoreText.text = SaveData.CycleBestScore.ToString("N0");
    }

    void GenarateItem()
    {
        plantItemOrigin.gameObject.SetActive(false);
        // Each cell takes an equal share of the parent width, e.g. 600 wide with 3 plants gives
        // 200 per cell.
        plantItemParentGrid.cellSize = new Vector2((plantItemParent.sizeDelta.x) / PlantManager.generateCount, plantItemParent.sizeDelta.y);
        for (int i = 0; i < PlantManager.generateCount; i++)
        {
            PlantItem plant = Instantiate(plantItemOrigin);
            plant.transform.SetParent(plantItemParent.transform);
            plant.transform.localScale = plantItemOrigin.transform.localScale;
            plant.gameObject.SetActive(true);
            plant.SetInfo(i);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Play()
    {
        if (SaveData.TutorialCycle < 2)
        {
            // Advanced before the name check, so the tutorial overlay is not shown on the next
            // Start.
            SaveData.TutorialCycle = 2;

        }
        if (string.IsNullOrEmpty(SaveData.UserName))
        {
            //名前入力画面を開く
            nameInputDialog.SetActive(true);
        }
        else
        {
            if (useTicket == false)
            {
                if (notTicketLife)
                {
                    ticketNotHaveDialog.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    LifeManager.LifeUse(cycleUseLife);
                }
            }
            else
            {
                //チケット使用
                TicketManager.TicketUse();
            }

            // 効果音
            SoundManager.PlaySe(SoundName.Se.SE_TicketUse);

            // サイクルモードでは１番ステージから
            GameController.StageNumber = 1;

            // サイクルモードをオン
            GameController.CycleMode = true;

            // StageNumber and CycleMode are set before the fade so the Game scene runs cycle mode
            // from stage 1.
            Debug.Log("CycleMode");

            // シーン遷移
            SceneChange.FadeInOut(SceneName.Game.ToString());

        }
    }


    /// <summary>
    /// 直近（過去方向）の指定曜日を返す
    /// </summary>
    /// <param name="day"></param>
    /// <param name="wantDayOfWeek"></param>
    /// <returns></returns>
    public static DateTime GetNearestDayOfWeek(DateTime day, DayOfWeek wantDayOfWeek)
    {
        //日曜始まりの曜日
        DayOfWeek nowDayOfWeek = day.DayOfWeek;

        //曜日が一致するかどうか
        if (nowDayOfWeek == wantDayOfWeek)
        {
            return day;
        }

        //週の始まりが日曜のため、月曜始まりの最大値にする
        if (nowDayOfWeek == DayOfWeek.Sunday)
        {
            // Sunday is 0 in DayOfWeek, so this steps back 6 days to the previous Monday.
            return day.AddDays(-6);
        }

        // E.g. Thursday (4) wanting Monday (1) moves -4 + 1 = -3 days.
        return day.AddDays(-(int)(day.DayOfWeek) + (int)wantDayOfWeek);
    }

    public static bool useTicket = false;

    public void InputNameOnlyButton()
    {
        // The field is saved even when empty; only a non-empty name closes the dialog and
        // continues to Play.
        SaveData.UserName = nameInputText.text;
        if (!string.IsNullOrEmpty(SaveData.UserName))
        {
            if (SaveData.TutorialCycle < 3)
            {

                SaveData.TutorialCycle = 3;
            }
            nameInputDialog.SetActive(false);

            Play();
        }
    }
}
