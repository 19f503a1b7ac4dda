/*
 * Runs a follow-up rating prompt as a chain of dialogs. Initialize decides once whether to open
 * dialog1. Yes opens the review dialog, and no opens dialog2, which sends typed feedback and then
 * shows dialog3. Start sets the first dialog's texts, Japanese for Japanese players and English
 * for all others.
 */
using UnityEngine;
using UnityEngine.UI;

public class SecondRateDialog : MonoBehaviour
{
	public static int ServerSecondRateUseFlg = 1;
	public static int ServerSecondRateCountMax = 3;
    public static string secondRateMeesageString = "にゃんこバブルを\n楽しんで頂けてますか？";
    public static string secondRateButtonYString = "はい";
    public static string secondRateButtonNoString = "あんまり";

	public static string secondRateMeesageStringEN = "Do you enjoy shogi?";
	public static string secondRateButtonYStringEN = "Yes";
	public static string secondRateButtonNoStringEN = "No";

	public static string secondRateMeesageStringCN = "您使用得还开心吗？";
	public static string secondRateButtonYStringCN = "是";
	public static string secondRateButtonNoStringCN = "不太开心";

	[SerializeField]
    GameObject dialog1;
    [SerializeField]
    GameObject dialog2;
    [SerializeField]
    GameObject dialog3;
    [SerializeField]
    GameObject rateDialog;
    [SerializeField]
    InputField inputField;

    [SerializeField]
    Text secondRateMeesageText;
    [SerializeField]
    Text secondRateButtonYText;
    [SerializeField]
    Text secondRateButtonNoText;

    /// <summary>
    /// Returns true only when it opened dialog1. SecondAppRateCount must reach
    /// ServerSecondRateCountMax (with 3, a count of 2 returns false), win must be 0, the use flag
    /// nonzero, and the dialog not shown before.
    /// </summary>
    public bool Initialize(int win)
    {
        if (SaveData.SecondAppRateCount < ServerSecondRateCountMax)
        {
            return false;
        }

        if (win != 0)
        {
            return false;
        }
			
        if (ServerSecondRateUseFlg == 0)
        {
            return false;
        }

        if (SaveData.SecondAppRateFlg == 1)
        {
            return false;
        }

        // Set before showing, so a later call always returns false.
        SaveData.SecondAppRateFlg = 1;
        dialog1.gameObject.SetActive(true);
        return true;
    }

    void Start()
    {
        if (Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            secondRateMeesageText.text = secondRateMeesageString;
            secondRateButtonYText.text = secondRateButtonYString;
            secondRateButtonNoText.text = secondRateButtonNoString;
        }
        else
        {
            secondRateMeesageText.text = secondRateMeesageStringEN;
            secondRateButtonYText.text = secondRateButtonYStringEN;
            secondRateButtonNoText.text = secondRateButtonNoStringEN;
        }
    }

	public void DialogPositive1 () {
        dialog1.gameObject.SetActive(false);
        rateDialog.gameObject.SetActive(true);
    }

    public void Dialognegative1()
    {
        dialog1.gameObject.SetActive(false);
        dialog2.gameObject.SetActive(true);
    }

    /// <summary>
    /// Empty input keeps dialog2 open and sends nothing. Otherwise the feedback goes out with type
    /// 1, the player id and the app version.
    /// </summary>
    public void DialogPositive2()
    {
        if (string.IsNullOrEmpty(inputField.text))
        {
            return;
        }

        dialog2.gameObject.SetActive(false);
        dialog3.gameObject.SetActive(true);
        JALNEDOR.FeedBack.Send(MainManager.GenerateId, 1, inputField.text, Application.version);
    }

    public void Dialognegative2()
    {
        dialog2.gameObject.SetActive(false);
    }

    public void DialogPositive3()
    {
        dialog3.gameObject.SetActive(false);
    }
        
    /// <summary>
    /// Opens dialog1 directly, skipping every check in Initialize.
    /// </summary>
    public void DialogDebugButton()
    {
        dialog1.gameObject.SetActive(true);
    }
}
