/*
 * A bubble sprite with a countdown timer. Initialize sets its sprite. EraseTimeSet picks a random
 * lifetime scaled by speed and records the current scale. In effect mode, Update rescales the
 * sprite each frame and destroys it once the timer drops below 0.3.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class FinishBubble : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer uiSprite;
    /// <summary>
    /// はじく確認用
    /// </summary>
    public Rigidbody rigidBody;
    /// <summary>
    /// 落ちダイポップ演出用
    /// </summary>
    public bool effect;
    private Vector3 scaleDefault;

    public void Initialize(Sprite sprite)
    {
        uiSprite.sprite = sprite;
    }

    [HideInInspector]
    public float timer = 1.6f;

    /// <summary>
    /// 演出用消滅時間
    /// </summary>
    /// <param name="speed"></param>
    public void EraseTimeSet(float speed)
    {
        if (effect)
        {
            // For example, a speed of 2 gives a timer between 2.6 and 3.6.
            timer = Random.Range(1.3f, 1.8f) * speed;
        }
        else
        {
            timer = Random.Range(1.3f, 1.7f) * speed;
        }

        scaleDefault = this.transform.localScale;
    }

    private void Update()
    {
        // The timer counts down in every mode, but only effect mode acts on it here.
        timer -= Time.deltaTime;

        if (effect)
        {
            this.transform.localScale = new Vector3(scaleDefault.x * Random.Range(-1, 1), scaleDefault.y * Random.Range(-1, 1), 1);

            if (timer < 0.3f)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
