/*
 * Keeps one scene-wide instance, published through Incetanse in Awake, that holds two reference
 * Text components whose fonts serve as the default font and the font for other languages.
 * Localization code checks Incetanse for null before calling ChinieseSet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FontManager : MonoBehaviour
{
	//シングルトン
	public static FontManager Incetanse = null;

	[SerializeField] Text fontDefault;
	[SerializeField] Text fontChange;


	List<Text> ChineseTextList = new List<Text>();
	List<string> ChineseStringList = new List<string>();

	int frameCount = 0;

	/// <summary>
	/// デフォルトのフォント
	/// </summary>
	public Font FontDefault
	{
		get
		{
			return fontDefault.font;
		}
	}
	/// <summary>
	/// 他言語用のフォント
	/// </summary>
	public Font FontChange
	{
		get
		{
			return fontChange.font;
		}
	}

	private void Awake()
	{
		Incetanse = this;
	}

	void Update()
    {
	}

	public void ChinieseSet(ref Text text)
	{
		if (text == null)
		{
			return;
		}
	}

	/// <summary>
	/// 中国語のフォント関係無く設定
	/// </summary>
	/// <param name="text"></param>
	/// <returns></returns>
	public Text ChinieseSetProp(Text text)
	{
		return text;
	}

	/// <summary>
	/// Across two frame ends, swaps the string for a full-width space and then restores the saved
	/// string, so the Text is rebuilt with its own content one frame later.
	/// </summary>
	IEnumerator ChineseTextRefresh(Text text)
	{
		yield return new WaitForEndOfFrame();
		var savedText = text.text;
		if (text != null)
			text.text = "　";

		yield return new WaitForEndOfFrame();
		if (text != null)
			text.text = savedText;
	}
}
