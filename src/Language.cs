/*
 * Chooses the current language once, from a stored setting or the device language, and passes its
 * enum name to Localization, whose language list must hold the names "Japanese" and "English".
 */
using UnityEngine;

/// <summary>
/// 言語
/// </summary>
public class Language : MonoBehaviour
{
    /// <summary>
    /// 現在の言語
    /// </summary>
    public static LANGUAGE NowLanguage = LANGUAGE.Japanese;
    /// <summary>
    /// 言語
    /// </summary>
    public enum LANGUAGE
    {
        Japanese,
        English
    }

    /// <summary>
    /// 言語設定
    /// </summary>
    public static void SetLanguage()
    {
        //デバッグ設定見てない時
        if (SaveData.LanguageKey == -1)
        {
            // A LanguageKey of -1 means no stored choice; any device language other than Japanese
            // falls back to English.
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                NowLanguage = LANGUAGE.Japanese;
            }
            else
            {
                NowLanguage = LANGUAGE.English;
            }
        }
        else
        {
            // The stored key is cast by enum order, so 0 gives Japanese and 1 gives English.
            NowLanguage = (LANGUAGE)SaveData.LanguageKey;
        }

        Localization.Initialize(NowLanguage.ToString());
        Debug.Log("言語設定完了");
    }
}
