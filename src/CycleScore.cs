/*
 * Renders a number string as a row of digit images. Each call destroys the previous clones, then
 * clones a hidden template Image once per character under imageParent and gives each clone the
 * sprite for its character. Calling again with the same string does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スコアの桁ごとのスプライトを管理をするクラス
/// </summary>
public class CycleScore : MonoBehaviour
{
    [SerializeField]
    private Sprite[] numSprite;

    [SerializeField]
    Image numImage;

    [SerializeField]
    private Transform imageParent;

    /// <summary>
    /// Clones made by the last call; they are destroyed on the next call with different text.
    /// </summary>
    List<Image> imageList = new List<Image>();

    string saveText = string.Empty;

    /// <summary>
    /// 数字スプライトのセット
    /// </summary>
    /// <param name="text">score</param>
    public void SetTextSprite(string text)
    {
        // Caching the last string avoids rebuilding the images every frame while the score is
        // unchanged.
        if (saveText == text) return;
        saveText = text;

        foreach (Image image in imageList)
        {
            Destroy(image.gameObject);
        }
        imageList.Clear();

        for (int i = 0, length = text.Length; i < length; i++)
        {
            Sprite sprite = null;

            // Digits 0–9 map to numSprite[0]–[9] and a comma maps to numSprite[10]; "1,234" yields
            // sprites 1, 10, 2, 3, 4. Any other character still gets an image, with a null sprite.
            switch (text[i])
            {
                case '0':
                    sprite = numSprite[0];
                    break;
                case '1':
                    sprite = numSprite[1];
                    break;
                case '2':
                    sprite = numSprite[2];
                    break;
                case '3':
                    sprite = numSprite[3];
                    break;
                case '4':
                    sprite = numSprite[4];
                    break;
                case '5':
                    sprite = numSprite[5];
                    break;
                case '6':
                    sprite = numSprite[6];
                    break;
                case '7':
                    sprite = numSprite[7];
                    break;
                case '8':
                    sprite = numSprite[8];
                    break;
                case '9':
                    sprite = numSprite[9];
                    break;
                case ',':
                    sprite = numSprite[10];
                    break;
                default:
                    break;
            }
            // The template is hidden so that only clones appear; a clone of an inactive object
            // starts inactive and is switched on after setup.
            if (numImage.gameObject.activeSelf)
            {
                numImage.gameObject.SetActive(false);
            }
            var curimage = GameObject.Instantiate(numImage);

            curimage.transform.SetParent(imageParent);
            // After parenting, every clone takes the template's local position and scale.
            curimage.gameObject.transform.localPosition = numImage.gameObject.transform.localPosition;
            curimage.gameObject.transform.localScale = numImage.gameObject.transform.localScale;

            curimage.sprite = sprite;
            curimage.gameObject.SetActive(true);
            imageList.Add(curimage);
        }
    }
}
