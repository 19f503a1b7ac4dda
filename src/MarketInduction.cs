/*
 * Shows a store update dialog from server-supplied version data. DataSet stores the values and
 * raises ShowStart, and the next Update runs DialogCheck. DialogCheck opens the dialog at most
 * once per run, through the static ShowFlg, when the server's show flag is 1 and CompareVersion of
 * the server and app versions returns 1. A nonzero force value hides the close button.
 */
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

public class MarketInduction : MonoBehaviour
{
	public static bool ShowFlg = false;
	public static bool MarketUpdateFlg = false;

	[SerializeField]
	GameObject dialogObject;
	[SerializeField]
	GameObject closeButton;
	[SerializeField]
	Text titleText;
	[SerializeField]
	Text titleSubText;
	[SerializeField]
	Text yesButtonText;

	private static string ServerAppMessage = "更新があります";
	private static string ServerAppMessageEN = "There is update data on Google Play.";

	private static string ServerAppVer = "1.0.0";
	private static int ServerAppShow = 0;
	private static int ServerAppForce = 0;
	private static int ServerAppVerLower = 0;
	public static int AppVersion = 1;

	public static bool ShowStart = false;

	public static void DataSet(string serverAppVer, string serverAppMessage, string serverAppMessageEN, int serverAppShow, int serverAppForce)
	{
		ServerAppVer = serverAppVer;
		ServerAppMessage = serverAppMessage;
		ServerAppMessageEN = serverAppMessageEN;
		ServerAppShow = serverAppShow;
		ServerAppForce = serverAppForce;
		ShowStart = true;
	}

	private void Update()
	{
		if (ShowStart)
		{
			ShowStart = false;
			DialogCheck();
		}
	}

	/// <summary>
	/// Opens the store link but leaves the dialog open.
	/// </summary>
	public void YesButton()
	{
		Application.OpenURL(SaveData.MarketURL);
		MarketUpdateFlg = false;
	}

	public void NoButton()
	{
		gameObject.SetActive(false);
		MarketUpdateFlg = false;
	}

	private void DialogCheck()
	{
		titleSubText.text = ServerAppMessage;

		if (Language.NowLanguage != Language.LANGUAGE.Japanese)
		{
			titleSubText.text = ServerAppMessageEN;
		}

		if (ShowFlg == false && ServerAppShow == 1 && ApplicationExtensions.CompareVersion(ServerAppVer, Application.version) == 1)
		{
			dialogObject.gameObject.SetActive(true);
			ShowFlg = true;
			MarketUpdateFlg = true;

			titleSubText.text = ServerAppMessage;

			if (Language.NowLanguage != Language.LANGUAGE.Japanese)
			{
				titleSubText.text = ServerAppMessageEN;
			}
			Debug.Log("【アプリ情報】 更新あり");
		}
		else
		{
			Debug.Log("【アプリ情報】 最新版");
		}

		// Runs whether or not the dialog was opened above.
		if (ServerAppForce == 0)
		{
			closeButton.gameObject.SetActive(true);
		}
		else
		{
			closeButton.gameObject.SetActive(false);
		}
	}
}
