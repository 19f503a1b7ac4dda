/*
 * Localizes a Text by a numeric key, which is turned into its decimal string, so key 12 looks up
 * "12", then hands the Text to FontManager when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGUIの言語設定
/// </summary>
[ExecuteInEditMode]
public class LocalizationUGUICustom : MonoBehaviour
{
    /// <summary>
    /// Text
    /// </summary>
    public Text text;
    /// <summary>
    /// キー
    /// </summary>
    public int key;

    private void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        Localization.SetLocalizationText(key.ToString(), ref text);
        if(FontManager.Incetanse != null)
        FontManager.Incetanse.ChinieseSet(ref text);
    }
}
