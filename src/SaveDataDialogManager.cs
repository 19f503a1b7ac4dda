/*
 * Chooses between the register and change save-data dialogs, and labels their button, by whether a
 * takeover UID exists. Japanese gets Japanese text, and every other language gets English.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveDataDialogManager : MonoBehaviour
{
	[SerializeField]
	private GameObject saveDialog = null;
	[SerializeField]
	private GameObject saveChangeDialog = null;

	[SerializeField]
	private Text saveButtonText = null;
	private string[] saveButtonStrList = { "登録", "変更" };
	private string[] saveButtonStrListEn = { "Registration", "Change" };
	private string[] saveButtonStrListCn = { "注册", "更改" };

	void OnEnable()
	{
		ChangeText();
	}

	public void SelectDialog()
	{
		// Both dialogs are closed first so that exactly one is open afterwards.
		saveDialog.SetActive(false);
		saveChangeDialog.SetActive(false);

		if (string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
		{
			saveDialog.SetActive(true);
		}
		else
		{
			saveChangeDialog.SetActive(true);
		}
	}

	public void ChangeText()
	{
		// No UID picks index 0 (register), and an existing UID picks index 1 (change).
		if (string.IsNullOrEmpty(UsedTakeover.Instance.Uid))
		{
			switch (Language.NowLanguage)
			{
				case Language.LANGUAGE.Japanese:
					saveButtonText.text = saveButtonStrList[0];
					break;
				default:
					saveButtonText.text = saveButtonStrListEn[0];
					break;
			}

		}
		else
		{
			switch (Language.NowLanguage)
			{
				case Language.LANGUAGE.Japanese:
					saveButtonText.text = saveButtonStrList[1];
					break;
				default:
					saveButtonText.text = saveButtonStrListEn[1];
					break;
			}
		}
	}
}
