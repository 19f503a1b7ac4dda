/*
 * Handles changing the takeover ID and password. Chack screens the two fields locally, then
 * TextChack asks the server about the name and then the password, waiting on connect, which each
 * callback clears. buttonCover is lifted only when the name check returns false and the password
 * check returns true; otherwise a localized error is shown and resized. UpdateNameButton then
 * sends the change and, on a reply with takeover data, swaps to the completion dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SaveDataIDDialog : MonoBehaviour
{
	private bool connect = false;
	[SerializeField]
	private Text nowIDText = null;
	[SerializeField]
	private InputField[] inputField = null;
	[SerializeField]
	private GameObject errerMessage = null;
	[SerializeField]
	private GameObject buttonCover = null;

	[SerializeField]
	private GameObject loadObj = null;
	[SerializeField]
	private RectTransform loadObjRect = null;

	[SerializeField]
	private GameObject completeDialog = null;
	[SerializeField]
	private GameObject failureDialog = null;

	[SerializeField]
	private Text errorMessege = null;
	[SerializeField]
	private RectTransform errorMessegeRect = null;

	private int nowtextStrNum = 0;
	private string[] textStr = { "×既にそのIDは使用されています", "×パスワードが一致していません" };
	private string[] textStrEn = { "This ID is already in use.", "Passwords do not match." };
	private string[] textStrCn = { "此ID已被使用。", "密码不匹配。" };

	[SerializeField]
	private InputLimit[] inputLimit = null;
	private bool[] inputOk = new bool[2];

	[SerializeField]
	private float oneSize = 27.0f;

	void OnEnable()
	{
		// Prefills the ID field with the current name; the password field is always emptied and
		// the save button covered.
		if (UsedTakeover.Instance.Name != string.Empty)
		{
			inputField[0].text = UsedTakeover.Instance.Name;
			nowIDText.text = UsedTakeover.Instance.Name;
		}
		inputField[1].text = string.Empty;
		errerMessage.SetActive(false);
		buttonCover.SetActive(true);
	}

	// エラーメッセージを非表示する(保存ボタンで登録成功した時にSetActive(true)でテキストを表示しているため)
	public void Chack()
	{
		errerMessage.SetActive(false);
		buttonCover.SetActive(true);

		// No request is made for empty fields, an unchanged ID or lengths outside InputLimit's 4
		// to 8.
		if (inputField[0].text == string.Empty || inputField[1].text == string.Empty)
		{
			return;
		}

		if (inputField[0].text == UsedTakeover.Instance.Name)
		{
			return;
		}

		inputLimit[0].Check();
		inputLimit[1].Check();

		if (!inputLimit[0].GetOK || !inputLimit[1].GetOK)
		{
			return;
		}

		StartCoroutine(TextChack());
	}

	private IEnumerator TextChack()
	{
		loadObj.SetActive(true);
		errerMessage.SetActive(false);
		buttonCover.SetActive(true);

		// UIDの被りチェック
		connect = true;
		UsedTakeover.Instance.CheckName(inputField[0].text, NameChackSuccess);

		// Polls each frame until NameChackSuccess clears connect, so the password check starts
		// only after the name reply.
		while (connect)
		{
			yield return new WaitForSeconds(0.0f);
		}

		// パスワードチェック
		connect = true;
		UsedTakeover.Instance.CheckPassword(inputField[1].text, PasswordChackSuccess);

		while (connect)
		{
			yield return new WaitForSeconds(0.0f);
		}

		// Passes only when the name check result is false and the password check result is true.
		if (!inputOk[0] && inputOk[1])
		{
			buttonCover.SetActive(false);
		}
		else
		{
			// A true name result shows message 0 (ID in use) first; otherwise a false password
			// result shows message 1.
			if (inputOk[0])
			{
				nowtextStrNum = 0;
				LanguageChange();
			}
			else if (!inputOk[1])
			{
				nowtextStrNum = 1;
				LanguageChange();
			}

			ResizeText();

			errerMessage.SetActive(true);
			buttonCover.SetActive(true);
		}

		loadObj.SetActive(false);
	}

	private void NameChackSuccess(bool result)
	{
		connect = false;
		inputOk[0] = result;
	}

	private void PasswordChackSuccess(bool result)
	{
		connect = false;
		inputOk[1] = result;
	}

	private void TextChackFailure()
	{
		connect = false;
	}

	// テキスト変更ダイアログのエラーメッセージを非表示にする(ダイアログの「いいえ」で使用)
	public void ErrerMessageOff()
	{
		errerMessage.SetActive(false);
	}

	// セーブデータの変更
	public void UpdateNameButton()
	{
		// Passes the password field first and the ID field second; a reply without takeover data
		// leaves the dialog open with no message.
		UsedTakeover.Instance.UpdateName(inputField[1].text, inputField[0].text,
		(json) =>
		{
			if (json.takeover == null || json.takeover.data == string.Empty)
			{
				return;
			}

			completeDialog.SetActive(true);
			failureDialog.SetActive(false);
			this.gameObject.SetActive(false);
			return;
		}
		);
	}

	private void ResizeText()
	{
		int len = errorMessege.text.Length;

		// Width grows with the character count: 26 characters at oneSize 27 give 702, and loadObj
		// moves to 351 plus its own width.
		errorMessegeRect.sizeDelta = new Vector2(len * oneSize, errorMessegeRect.sizeDelta.y);
		loadObjRect.localPosition = new Vector3(errorMessegeRect.sizeDelta.x / 2 + loadObjRect.sizeDelta.x, loadObjRect.localPosition.y, loadObjRect.localPosition.z);
	}

	public void LanguageChange()
	{
		// Japanese uses the Japanese texts, and every other language uses the English ones.
		switch (Language.NowLanguage)
		{
			case Language.LANGUAGE.Japanese:
				errorMessege.text = textStr[nowtextStrNum];
				break;
			default:
				errorMessege.text = textStrEn[nowtextStrNum];
				break;
		}
	}
}
