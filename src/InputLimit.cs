/*
 * Checks an input field's length: Check sets GetOK true only for 4 to 8 characters inclusive.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputLimit : MonoBehaviour
{
	private const int MinNum = 4; // パスワードの文字数の制限の最小
	private const int MaxNum = 8; // パスワードの文字数の制限の最大

	private bool ok;

	public bool GetOK
	{
		get
		{
			return ok;
		}
	}

	[SerializeField]
	public InputField inputField = null;

	public void Check()
	{
		// Reset first so that a stale pass never survives a failed check.
		ok = false;

		// InputFieldがからだったらreturn
		if (inputField.text == string.Empty) return;

		// 文字数が最小未満
		if (inputField.text.Length < MinNum)
		{
			return;
		}

		// 文字数が最大超過
		if (inputField.text.Length > MaxNum)
		{
			return;
		}

		// 上記の判定が通ったら成功
		ok = true;
	}
}
