/*
 * Spins a loading icon by 30 degrees about every 0.05 seconds, which is roughly 600 degrees per
 * second.
 */
using UnityEngine;

public class AdLoadingEffect : MonoBehaviour
{
    public GameObject loadingImage;
    private float rotateTimer;
    private float angle = 30;
    private void OnValidate()
    {
        if (loadingImage == null)
        {
            // Falls back to the component's own object when no image is assigned.
            loadingImage = gameObject;
        }
    }

    // 広告ローディング演出で広告読み込み中のアイコン
    void Update()
    {
        // Unscaled time keeps the icon turning while Time.timeScale is 0.
        rotateTimer -= Time.unscaledDeltaTime;
        if (rotateTimer < 0)
        {
            rotateTimer = 0.05f;
            loadingImage.gameObject.transform.eulerAngles = new Vector3(0, 0, loadingImage.gameObject.transform.eulerAngles.z + angle);
        }
    }
}
