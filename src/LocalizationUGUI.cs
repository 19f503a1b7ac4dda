using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGUIの言語設定
/// </summary>
[ExecuteInEditMode]
public class LocalizationUGUI : MonoBehaviour
{
    /// <summary>
    /// Text
    /// </summary>
    public Text text;
    /// <summary>
    /// キー
    /// </summary>
    public string key;

    /// <summary>
    /// Registration happens on every enable, edit mode included, so the key takes effect even when
    /// the text is edited in the scene.
    /// </summary>
    private void OnEnable()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }

        Localization.SetLocalizationText(key, ref text);
    }
}
