/*
 * Decides whether the next CYCLE play costs a ticket or lives and shows that choice. UseTicketSet
 * sets the shared CycleStageDialog flags and swaps every icon's sprite. HasTicketSelectDialog
 * calls it first and then opens the dialog that matches the result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// チケットを使用したかどうかの確認するダイアログクラス
/// </summary>
public class TicketChackDialog : MonoBehaviour
{
    /// <summary>
    /// ダイアログ
    /// 0:selectTicket
    /// </summary>
    [SerializeField]
    GameObject[] openDialog;

    /// <summary>
    /// 使用アイテムアイコン
    /// </summary>
    [SerializeField]
    private Image[] useIcon;

    /// <summary>
    /// 使用アイテムアイコンSprite
    /// 0:select
    /// 1:life
    /// </summary>
    [SerializeField]
    private Sprite[] useItemSprites;

    /// <summary>
    /// 使用アイテムアイコンをセット
    /// </summary>
    public void UseTicketSet()
    {
        //チケット有り
        if (TicketManager.IsTicketHave())
        {
            // With a ticket, every icon shows the ticket sprite and lives are not checked.
            CycleStageDialog.useTicket = true;

            //アイコンをチケットに変更
            for (int i = 0, length = useIcon.Length; i < length;i++)
            {
                useIcon[i].sprite = useItemSprites[(int)CycleStageDialog.UseItemIcon.TICKET];
            }
        }
        //チケット無し
        else
        {
            CycleStageDialog.useTicket = false;

            //ライフ無し
            if (!LifeManager.IsLifeHave(CycleStageDialog.cycleUseLife))
            {
                // Without a ticket or enough lives (CycleStageDialog.cycleUseLife), notTicketLife
                // is set and the icons still show the ticket sprite.
                CycleStageDialog.notTicketLife = true;

                //アイコンをチケットに変更
                for (int i = 0, length = useIcon.Length; i < length; i++)
                {
                    useIcon[i].sprite = useItemSprites[(int)CycleStageDialog.UseItemIcon.TICKET];
                }
            }
            //ライフあり
            else
            {
                // Lives cover the play, so the icons switch to the life sprite.
                CycleStageDialog.notTicketLife = false;

                //アイコンをライフに変更
                for (int i = 0, length = useIcon.Length; i < length; i++)
                {
                    useIcon[i].sprite = useItemSprites[(int)CycleStageDialog.UseItemIcon.LIFE];
                }
            }
        }
    }

    /// <summary>
    /// ボタン。プレイボタンを押した時にダイアログを表示
    /// </summary>
    public void HasTicketSelectDialog()
    {
        // Refreshing first makes the dialog choice reflect the current ticket and life counts
        // rather than an earlier check.
        UseTicketSet();

        //チケットを使用するなら
        if (CycleStageDialog.useTicket)
        {
            //ダイアログ表示
            openDialog[(int)CycleStageDialog.OpenDialogSelect.TICKET_SELECT].SetActive(true);
        }
        else
        {
            // Both the no-ticket-with-lives case and the no-ticket-no-lives case open this dialog;
            // notTicketLife tells them apart.
            openDialog[(int)CycleStageDialog.OpenDialogSelect.NOT_TICKET_SELECT].SetActive(true);
        }
    }
}
