/*
 * Runs the end screen of a CYCLE game. The buttons stay hidden until the score RollText finishes
 * counting, then appear together with the high-score marker if the GameController reports a new
 * best. When the diamond-piece RollText finishes, pieces are converted into whole diamonds in
 * SaveData and the remainder is shown. The ticket or life icon for the next play is chosen at
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// CYCLEゲームエンド画面（成長）
/// </summary>
public class CycleEndManager : MonoBehaviour
{
    [SerializeField]
    private RollText scoreText;

    /// <summary>
    /// This flag and shownDiaPiace make each finish-handling block in Update run only once.
    /// </summary>
    bool shown = false;

    [SerializeField]
    private GameObject buttonParent;

    [SerializeField]
    private GameController gc;

    [SerializeField]
    private GameObject highScoreObj;

    [SerializeField]
    private Text highScoreText;

    [SerializeField]
    private RollText diaPiaceText;

    bool shownDiaPiace = false;

    [SerializeField]
    private GameObject diamondPiaceObj;

    /// <summary>
    /// ダイヤ交換に必要なダイヤかけら数
    /// 注意：TutorialController.csにdiamondPiaceExchangeNumが参照してるので変更時はそっちも変更必要()
    /// </summary>
    private const int diamondPiaceExchangeNum = 15;

    [SerializeField]
    private GameObject[] useIcon;

    private void Start()
    {
        //ボタン親オブジェクト非表示
        buttonParent.SetActive(false);

        //最終スコア取得
        if(scoreText.TextNum == SaveData.CycleBestScore)
        {
            highScoreText.text = scoreText.TextNum.ToString("N0");
        }
        shown = false;
        shownDiaPiace = false;

        //使用チケットアイコン非表示
        foreach(GameObject icon in useIcon)
        {
            icon.SetActive(false);
        }
        UseIconChange();
    }

    private void Update()
    {
        if(!scoreText.IsRunning && !shown)
        {
            shown = true;

            //ボタン親オブジェクト表示
            buttonParent.SetActive(true);

            //ちょうせんしゃ表示
            if (gc.CycleHighScore)
            {
                highScoreObj.SetActive(true);
            }
        }

        if (!diaPiaceText.IsRunning && !shownDiaPiace)
        {
            shownDiaPiace = true;

            bool exchanged = false;
            int diaNum = 0;

            // Each pass trades 15 pieces for one diamond until fewer than 15 remain; for example,
            // 32 pieces give 2 diamonds and leave 2.
            while (true)
            {
                if (SaveData.DiamondPiace >= diamondPiaceExchangeNum)
                {
                    exchanged = true;
                    SaveData.DiamondPiace -= diamondPiaceExchangeNum;
                    SaveData.Diamond += 1;

                    diaNum++;
                    Debug.Log("ダイヤゲット　" + diaNum + "個");
                    continue;
                }

                //ダイヤかけら交換後の数が交換可能数より小さかったら終了
                break;
            }

            //ダイヤかけら交換表示
            if (exchanged)
            {
                diamondPiaceObj.SetActive(true);
                // The remainder is written straight into the Text, replacing the rolled value with
                // the count left after the exchange.
                diaPiaceText.text.text = SaveData.DiamondPiace.ToString("N0");
            }
        }
    }

    /// <summary>
    /// useIcon[0] is shown when a ticket will be used, or when there is neither a ticket nor 2
    /// lives; useIcon[1] is shown only when lives will be used, so the array needs at least two
    /// entries.
    /// </summary>
    public void UseIconChange()
    {
        if (TicketManager.IsTicketHave())
        {
            CycleStageDialog.useTicket = true;
            useIcon[0].SetActive(true);
        }
        else
        {
            CycleStageDialog.useTicket = false;

            if (!LifeManager.IsLifeHave(2))
            {
                CycleStageDialog.notTicketLife = true;
                useIcon[0].SetActive(true);
            }
            else
            {
                CycleStageDialog.notTicketLife = false;
                useIcon[1].SetActive(true);
            }
        }
    }
}
