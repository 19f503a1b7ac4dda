/*
 * Drives one diamond-pack button in the purchase shop. PurchaseShopManager calls Initialize with a
 * product index and that pack's price, amount and bonus, which fill the sprite and the labels. A
 * click forwards the stored product id back to the manager's Purchase. The sale badge and the
 * bonus row are shown or hidden again on every Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseShop : MonoBehaviour
{
    [SerializeField]
    private PurchaseShopManager purchaseShopManager;
    [SerializeField]
    private PurchaseShopManager.BillingProductId billingProductId;
    private int priceNum;
    private int getNum;
    private int bonusNum;
    [SerializeField]
    private Image iamge;
    [SerializeField]
    private Text priceNumText;
    [SerializeField]
    private Text getNumText;
    [SerializeField]
    private Text bonusNumText;
    [SerializeField]
    private GameObject saleParent;

    public void Initialize(int index, Sprite sprite, int priceNum, int getNum, int bonusNum)
    {
        // The index is cast straight to the enum, so 6 selects diamond_7.
        billingProductId = (PurchaseShopManager.BillingProductId)index;
        iamge.sprite = sprite;
        this.priceNum = priceNum;
        this.getNum = getNum;
        this.bonusNum = bonusNum;
        saleParent.gameObject.SetActive(false);
        // The badge shows only for diamond_7, and only while its one-time bonus is still unclaimed
        // (DiamondShopBonus1 == 0).
        if (billingProductId == PurchaseShopManager.BillingProductId.diamond_7 && SaveData.DiamondShopBonus1 == 0)
        {
            saleParent.gameObject.SetActive(true);
        }
        priceNumText.text = "￥" + this.priceNum.ToString();
        getNumText.text = "x" + this.getNum.ToString();
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            bonusNumText.text = "" + this.bonusNum.ToString() + "個"; ;
        }
        else
        {
            bonusNumText.text = "" + this.bonusNum.ToString() + " ";
        }

        // A pack with no bonus, such as diamond_1 (BonusArray entry 0), hides the whole parent row
        // rather than showing 0.
        if (bonusNum == 0)
        {
            bonusNumText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            bonusNumText.transform.parent.gameObject.SetActive(true);
        }
    }

    public void PurchaseButton()
    {
        purchaseShopManager.Purchase(billingProductId);
    }
}
