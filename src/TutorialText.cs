/*
 * Shows a tutorial label from num in the current language, with no space before the number, so num
 * 2 gives "Tutorial2"; the label is set only once, in Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チュートリアルの数に合わせた表示
/// </summary>
public class TutorialText : MonoBehaviour
{
    [SerializeField] Text text;
    [SerializeField] int num;

	private void OnValidate()
	{
        if(text == null)
        {
            text = GetComponent<Text>();
        }
	}
	void Start()
    {
        if(Language.NowLanguage == Language.LANGUAGE.Japanese)
        {
            text.text = "チュートリアル" + num;
        }
        else
        {
            text.text = "Tutorial" + num;
        }
    }
}
