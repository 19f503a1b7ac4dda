/*
 * Fills the review dialog's texts and records the player's choice. Start uses the server-provided
 * text for each field when it is non-empty, and otherwise the built-in string; Japanese players
 * get JP texts and every other language the US ones. The three buttons set SaveData fields, save
 * PlayerPrefs and close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : MonoBehaviour {
    [SerializeField]
    Text titleText;
    [SerializeField]
    Text messageText;
    [SerializeField]
    Text rateButtonText;

    string titleStringJP = "レビューのお願い";
    string titleStringUS = "Review";
    string titleStringCN = "请您进行评论";

    string messageStringJP = "少しでもよいアプリになるように\n日々改善をおこなっております。\n★５レビューで応援して頂けると\n開発者一同、大変励みになります";
    string messageStringUS = "Are you playing to enjoy? Please give an evaluation if it is good.";
    string messageStringCN = "我们将不断改善应用程序\n令其变得更好。\n您的5★评价\n是对我们开发团队最好的鼓励";

    string rateButtonStringJP = "評価";
    string rateButtonStringUS = "Rate";
    string rateButtonStringCN = "评价";

	// Use this for initialization
	void Start () {
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            if (!string.IsNullOrEmpty(ServerSave.RateDialogTitleJP))
            {
                titleText.text = ServerSave.RateDialogTitleJP;
            }
            else
            {
                titleText.text = titleStringJP;
            }

            if (!string.IsNullOrEmpty(ServerSave.RateDialogMessageJP))
            {
                messageText.text = ServerSave.RateDialogMessageJP;
            }
            else
            {
                messageText.text = messageStringJP;
            }

            if (!string.IsNullOrEmpty(ServerSave.RateDialogRateButtonJP))
            {
                rateButtonText.text = ServerSave.RateDialogRateButtonJP;
            }
            else
            {
                rateButtonText.text = rateButtonStringJP;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(ServerSave.RateDialogTitleUS))
            {
                titleText.text = ServerSave.RateDialogTitleUS;
            }
            else
            {
                titleText.text = titleStringUS;
            }

            if (!string.IsNullOrEmpty(ServerSave.RateDialogMessageUS))
            {
                messageText.text = ServerSave.RateDialogMessageUS;
            }
            else
            {
                messageText.text = messageStringUS;
            }

            if (!string.IsNullOrEmpty(ServerSave.RateDialogRateButtonUS))
            {
                rateButtonText.text = ServerSave.RateDialogRateButtonUS;
            }
            else
            {
                rateButtonText.text = rateButtonStringUS;
            }
        }
	}

    /// <summary>
    /// Sets both rate flags and saves before leaving for the store page, so the choice persists
    /// even if the app is not resumed.
    /// </summary>
    public void RatePositive()
    {
        SaveData.AppRateFlg = 1;
        SaveData.FirstAppRateFlg = 1;

        PlayerPrefs.Save();

        gameObject.SetActive(false);
        Application.OpenURL(SaveData.MarketURL);

    }

    /// <summary>
    /// Marks the dialog as answered without setting FirstAppRateFlg.
    /// </summary>
    public void RateNegative()
    {
        SaveData.AppRateFlg = 1;

        PlayerPrefs.Save();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only resets AppRateCount to 0 and leaves AppRateFlg unset.
    /// </summary>
    public void RateNeutral()
    {
        SaveData.AppRateCount = 0;

        PlayerPrefs.Save();

        gameObject.SetActive(false);
    }
}
