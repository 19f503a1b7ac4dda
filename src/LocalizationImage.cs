/*
 * Swaps an Image's sprite per language, also in edit mode. imageList is indexed by the position of
 * the current language in Localization.Languages, so its sprites must follow that order. Enabled
 * components register with Localization, which calls ChangeImage again when the language changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 言語ごとの画像
/// </summary>
[ExecuteInEditMode]
public class LocalizationImage : MonoBehaviour
{
    /// <summary>
    /// イメージ
    /// </summary>
    public Image image;

    public int index;
    /// <summary>
    /// イメージ一覧
    /// </summary>
    public List<Sprite> imageList = new List<Sprite>();

    private void OnEnable()
    {
        // With no sprites the component is not registered and keeps its sprite.
        if (imageList.Count == 0)
        {
            return;
        }

        Localization.SetLocalizationImage(this);

        ChangeImage();
    }

    public void ChangeImage()
    {
        // If the current language is not in the list, the sprite stays as it is.
        for (int j = 0, c = Localization.Languages.Length; j < c; j++)
        {
            if (Localization.Languages[j] == Localization.CurrentLanguage)
            {
                ChangeImage(j);
                break;
            }
        }
    }

    public void ChangeImage(int index)
    {
        if (this != null && image == null)
        {
            image = GetComponent<Image>();
        }
        // An index past the list, such as 2 with two sprites, leaves the sprite unchanged.
        if (image != null && index < imageList.Count)
        {
            image.sprite = imageList[index];
        }
    }
}
