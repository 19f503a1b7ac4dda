using UnityEngine;

public class SpecialEffectConnecter : MonoBehaviour
{
    [SerializeField] private SpriteRenderer SpriteRenderer;

    [SerializeField] float timer = -1f;

    private System.Action endAction;
    public void Initialize(Sprite sprite , System.Action endAction)
    {
        if (SpriteRenderer != null && sprite != null)
        {
            SpriteRenderer.sprite = sprite;
        }
        this.endAction = endAction;
        return;
    }

    private void Update()
    {
        // Unscaled time keeps the countdown running while timeScale is zero. With the default of
        // -1, the action fires once, on the first Update.
        timer -= Time.unscaledDeltaTime;
        if (timer < 0f && endAction != null)
        {
            endAction();
            endAction = null;
        }
    }
}
