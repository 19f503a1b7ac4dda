/*
 * Trades diamonds for a full refill of lives or tickets. The price comes from Price, indexed by
 * the enum's int value: Life costs 10 and Ticket costs 12. ChageCheckOpenButton points the confirm
 * button at DiamondExchange and shows the confirmation dialog. DiamondExchange opens the purchase
 * shop if diamonds are short. Otherwise it grants the refill, deducts the price, closes both
 * dialogs, shows the result and records the spend.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondExchangeManager : MonoBehaviour
{
    // 交換
    public enum ExchangeType
    {
        Life,   // ライフ
        Ticket, // チケット
    }

    // どれを購入するのかのフラグ
    public ExchangeType exchangeType;

    [SerializeField] private GameObject dialog;

    [SerializeField] private PurchaseShopManager purchaseShopManager;       // 購入ショップ

    // 交換の確認ダイアログ
    [SerializeField] private GameObject changeCheckDialog;
    [SerializeField] private Button changeCheckButton;

    // 交換結果ダイアログ
    [SerializeField] private GameObject resultDialog;

    //価格テキスト
    [SerializeField] private Text priceText;

    // 交換の値段
    public static int[] Price = new int[]
    {
        10,
        12
    };

    // Use this for initialization
    void Start()
    {
        //現在の価格を表示
        if (priceText != null)
        {
            // Price follows enum order, so a new ExchangeType needs a matching Price entry. For
            // example, Ticket has index 1 and shows "x12".
            priceText.text = "x" + Price[(int)exchangeType].ToString();
        }
    }

    // 交換確認ダイアログを開く
    public void ChageCheckOpenButton()
    {
        // ボタン入替
        changeCheckButton.onClick.RemoveAllListeners();
        // Clearing first keeps repeated openings from stacking listeners, which would exchange
        // more than once per tap.
        changeCheckButton.onClick.AddListener(DiamondExchange);
        changeCheckDialog.gameObject.SetActive(true);
    }

    // ダイヤモンド交換
    public void DiamondExchange()
    {
        // ダイヤモンドが足りなかったら
        if(Price[(int)exchangeType] > SaveData.Diamond)
        {
            // 購入ダイアログを開く
            purchaseShopManager.gameObject.SetActive(true);
            return;
        }

        switch ( exchangeType )
        {

            case ExchangeType.Life:
                // ライフ交換
                SaveData.Life += SaveData.LifeMax;
                break;

            case ExchangeType.Ticket:
                // チケット交換
                SaveData.Ticket += SaveData.TicketMax;
                break;
        }
        // ダイヤーモンドの引く
        SaveData.Diamond -= Price[(int)exchangeType];

        // 閉じる
        dialog.gameObject.SetActive(false);

        // 変換ダイアログを閉じる
        changeCheckDialog.gameObject.SetActive(false);

        // 変換結果を開く
        if(resultDialog != null)
        {
            resultDialog.gameObject.SetActive( true );
        }

        // ダイヤの使用履歴を残す
        JALNEDOR.DiamondUseHistory.InsertDiamondUse(
            exchangeType.ToString(),                 // ライフ、チケットのどちらか
            5 + (int)exchangeType,   // 5 : ライフ変換、6 : チケット変換
            Price[(int)exchangeType],                // ダイヤ消費量
            SaveData.Diamond                        // 総所持ダイヤ
            );
    }
}
