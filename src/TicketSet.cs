using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the ticket count and, every frame, either "MAX" or a mm:ss countdown to the next ticket,
/// read from TicketManager.
/// </summary>
public class TicketSet : MonoBehaviour
{
    [SerializeField]private Text ticketNumText;
    [SerializeField]private Text ticketRestTimeText;

    [SerializeField]private GameObject ticketBuyDialog;

    // Use this for initialization
    void Start ()
    {
        // Fills the texts once before the first frame so they never show placeholder values.
        Update();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // チケット表示
        ticketNumText.text = SaveData.Ticket.ToString();

        // 値がMAXならMAX
        if( TicketManager.IsTicketMax() )
        {
            ticketRestTimeText.text = "MAX";
        }
        else
        {
            // 回復時間を表示状態に直す
            System.TimeSpan restTime = new System.TimeSpan(0, 0, TicketManager.RestTime());

            // TimeSpan.Minutes leaves out whole hours. 300 s shows 05:00, but 3700 s would show
            // 01:40.
            ticketRestTimeText.text = restTime.Minutes.ToString("00") + ":" + restTime.Seconds.ToString("00");
        }
    }

    // チケットを買うダイアログを開く
    public void ticketUseDialogOpenButton()
    {
        ticketBuyDialog.gameObject.SetActive(true);
    }
}
