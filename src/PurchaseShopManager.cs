/*
 * Runs the diamond shop. On enable it clones a hidden template into six PurchaseShop slots and
 * fills them from parallel price, amount and bonus tables indexed by BillingProductId. A button
 * press calls Purchase, which records the chosen product, shows the loading overlay and starts a
 * consumable ProductBuyer. That buyer's success or failure callback clears the pending buyer,
 * hides the overlay and shows a result panel. On success GetItem credits the diamonds, updates the
 * one-time bonus flag, saves and refreshes the slots, and then the sale is reported to the
 * analytics services.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using UnityEngine.Purchasing;
using JALNEDOR.Purchase4.Android.Consumable;

public class PurchaseShopManager : MonoBehaviour
{
    [SerializeField]
    private PurchaseShop purchaseShopButtonOriginal;
    [SerializeField]
    private List<Sprite> spriteList;
    /// <summary>
    /// Holds the product currently being bought. Purchase sets it and the callbacks and GetItem
    /// read it, so only one purchase can be tracked at a time.
    /// </summary>
    private BillingProductId billingProductId;
    private List<PurchaseShop> purchaseShopButtonList;
    [SerializeField]
    private GameObject success;
    [SerializeField]
    private GameObject failure;
    private string itemName = "ダイヤ";
    public enum BillingProductId
    {
        diamond_1,
        diamond_2,
        diamond_3,
        diamond_4,
        diamond_5,
        diamond_6,
        diamond_7,
    }
    /// <summary>
    /// Store product ids indexed by (int)BillingProductId, so their order must match the enum.
    /// </summary>
    public static string[] ProductName =
    {
        "com.obveza.bubblekitten.diamond_1",
        "com.obveza.bubblekitten.diamond_2",
        "com.obveza.bubblekitten.diamond_3",
        "com.obveza.bubblekitten.diamond_4",
        "com.obveza.bubblekitten.diamond_5",
        "com.obveza.bubblekitten.diamond_6",
        "com.obveza.bubblekitten.diamond_7"
    };
    /// <summary>
    /// Price, diamonds granted and bonus per product, all indexed like ProductName. Entry 6 is the
    /// one-time diamond_7 pack: it costs the same 240 as diamond_1 but grants 40 diamonds instead
    /// of 20.
    /// </summary>
    public static int[] PriceArray = { 240, 480, 960, 2400, 4800, 9800,240 };
    public static int[] GetArray = { 20, 42, 88, 240, 500, 1050,40 };
    public static int[] BonusArray = { 0,2, 8, 40, 100, 233,0 };

    private bool loadingFlg;
    private float loadingTimer;
    private const float loadingTimeLimit = 10;

    void OnEnable()
    {
        if (success != null) success.SetActive(false);
        if (failure != null) failure.SetActive(false);
        // The slots are cloned only once; later enables reuse them and just refresh their
        // contents.
        if (purchaseShopButtonList == null || purchaseShopButtonList.Count == 0)
        {
            purchaseShopButtonList = new List<PurchaseShop>();
            purchaseShopButtonOriginal.gameObject.SetActive(false);
            // Only six slots are built, so index 6 appears only when ItemInitialize puts it into
            // slot 0.
            for (int i = 0; i < 6; i++)
            {
                var g = Instantiate(purchaseShopButtonOriginal);
                g.transform.SetParent(purchaseShopButtonOriginal.transform.parent);
                g.transform.localScale = purchaseShopButtonOriginal.transform.localScale;
                g.transform.position = purchaseShopButtonOriginal.transform.position;
                g.gameObject.SetActive(true);
                purchaseShopButtonList.Add(g);
            }
        }
        ItemInitialize();
    }

    private void Update()
    {
        if (loadingFlg)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0. When it
            // expires, the overlay and this shop panel are both hidden.
            loadingTimer -= Time.unscaledDeltaTime;
            if (loadingTimer < 0)
            {
                loadingFlg = false;
                MainManager.Instance.loadingObject.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }
    }

    private void GetItem()
    {
        var bpID = billingProductId;
        var ammountRate = GetArray[(int)bpID];
        // Example: buying diamond_7 adds 40 diamonds and sets DiamondShopBonus1 to 1, so the
        // refresh below puts diamond_1 (¥240, x20) back into slot 0.
        if (bpID == BillingProductId.diamond_7 && SaveData.DiamondShopBonus1 == 0)
        {
            SaveData.DiamondShopBonus1 = 1;
        }
        SaveData.Diamond += ammountRate;
        PlayerPrefs.Save();
        ItemInitialize();
    }

    private void ItemInitialize()
    {
        for (int i = 0; i < purchaseShopButtonList.Count; i++)
        {
            int dataIndex = i;
            // While the bonus is unclaimed, slot 0 shows the diamond_7 offer instead of diamond_1,
            // so spriteList needs at least seven sprites.
            if (dataIndex == 0 && SaveData.DiamondShopBonus1 == 0)
            {
                dataIndex = 6;
            }
            PurchaseShop sho;
            sho = purchaseShopButtonList[i];
            sho.Initialize(dataIndex, spriteList[dataIndex], PriceArray[dataIndex], GetArray[dataIndex], BonusArray[dataIndex]);
        }
    }

    private JALNEDOR.Purchase4.Android.Consumable.ProductBuyer _productBuyer;

    /**
    * アイテムの購入を行います。
    */
    public void Purchase(BillingProductId bpID)
    {
        // A non-null buyer means a purchase is still pending. A second press is reported as a
        // failure, which also clears the pending buyer.
        if (_productBuyer == null)
        {
            MainManager.Instance.loadingObject.gameObject.SetActive(true);
            // Stored before the buyer starts, because the callbacks look up the product by this
            // id.
            billingProductId = bpID;
            //GameのProductBuyerを作成して開始する
            _productBuyer = new JALNEDOR.Purchase4.Android.Consumable.ProductBuyer(
            MainManager.GenerateId,
            ProductName[(int)billingProductId],
                new Action<JALNEDOR.Purchase4.IPurchase>(ProductBuyerSuccess),
                new Action<JALNEDOR.Purchase4.IPurchase>(ProductBuyerFailed)
            );
        }
        else
        {
            ProductBuyerFailed(null);
        }
    }

    /**
    * アイテムの購入に成功(した時にCF内部から呼ばれます)
    */
    public void ProductBuyerSuccess(JALNEDOR.Purchase4.IPurchase purchase)
    {
        _productBuyer = null;
        // The callback argument is expected to be the consumable ProductBuyer. Its Product
        // supplies the currency code, transaction id and localized price used by the analytics
        // calls below, which run after the diamonds are credited.
        ProductBuyer productBuyer = purchase as ProductBuyer;
        Product p = productBuyer.GetProduct(ProductName[(int)billingProductId]);
        var isoCurrencyCode = p.metadata.isoCurrencyCode;
        var transaction_id = p.transactionID;

        MainManager.Instance.loadingObject.gameObject.SetActive(false);
        loadingFlg = false;
        if (success != null) success.SetActive(true);
        GetItem();
        Debug.Log("課金成功");

        //分析機能にログ送出(GA)
        JALNEDOR.GoogleAnalytics.LogPurchase((int)billingProductId, ProductName[(int)billingProductId], ProductName[(int)billingProductId], ProductName[(int)billingProductId], p.metadata.localizedPrice.ToString(), "1", transaction_id, isoCurrencyCode);
        //分析機能にログ送出(AppsFlyer)
        JALNEDOR.AppsFlyerManager.Purchase(p.metadata.isoCurrencyCode, p.metadata.localizedPrice.ToString());

        //分析機能にログ送出(ADBrix)
        try
        {
            // Any exception from this report is swallowed, so it cannot disturb the flow after the
            // diamonds have been granted.
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(transaction_id, ProductName[(int)billingProductId], billingProductId.ToString(), PriceArray[(int)billingProductId], 1, IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.Currency.JP_JPY, "diamond");
        }
        catch
        {

        };
    }

    /**
    * アイテムの購入に失敗(した時にCF内部から呼ばれます)
    */
    public void ProductBuyerFailed(JALNEDOR.Purchase4.IPurchase purchase)
    {
        // Clearing the buyer lets the next Purchase call start a new attempt.
        _productBuyer = null;
        MainManager.Instance.loadingObject.gameObject.SetActive(false);
        loadingFlg = false;
        if (failure != null) failure.SetActive(true);
        Debug.Log("課金失敗");

    }

}
