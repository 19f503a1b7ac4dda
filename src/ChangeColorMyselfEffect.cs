/*
 * Colours a sprite with one of five palette entries and, in Change mode, fades it each frame
 * toward a second entry while an overlaid ball sprite fades out in step. Initialize sets the
 * starting colour and the callback. StartSet records the distance to cover and arms Update. Update
 * moves the colour and updates the ball's alpha, and when the fade is done it invokes the callback
 * once and destroys the object. Palette entries are kept on a 0–255 scale and divided by par
 * before use, so the colour maths runs in 0–1 space.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 色変更演出
/// </summary>
public class ChangeColorMyselfEffect : MonoBehaviour
{
    /// <summary>
    /// Only Change starts the fade from Initialize; with Normal the sprite just keeps its starting
    /// colour.
    /// </summary>
    public EffectType effectType;
    public ColorType colorTypeNow;
    public ColorType colorTypeNext;

    [SerializeField]
    private SpriteRenderer myImage;
    [SerializeField]
    private SpriteRenderer ballImage;

    /// <summary>
    /// Invoked at most once, when the fade completes, then cleared so no later frame before
    /// destruction can call it again.
    /// </summary>
    System.Action endAction;

    /// <summary>
    /// nc, nowVec, endVec, maxDist, time and startFlg are written by StartSet and read each frame
    /// by Update.
    /// </summary>
    Color nc;
    Vector3 nowVec;
    Vector3 endVec;

    /// <summary>
    /// Colour-space distance between the start and target colours, fixed when StartSet runs; it
    /// scales the per-frame step and is the denominator of the ball's alpha.
    /// </summary>
    float maxDist;

    float time;
    bool startFlg;

    /// <summary>
    /// 色配列
    /// </summary>
    private Color[] colorArray = { new Color(95, 200, 0),
                                  new Color(255, 185, 0),
                                  new Color(235, 25, 25),
                                  new Color(190, 20, 255),
                                  new Color(30, 120, 255)};
    /// <summary>
    /// 色変更スピード
    /// </summary>
    private float speed = 5.0f;

    /// <summary>
    /// 下限時間
    /// </summary>
    private float limit = 0.9f;

    /// <summary>
    /// 色数値格納変数
    /// </summary>
    private float par = 255.0f;

    public enum EffectType
    {
        Normal,
        Change

    }

    public enum ColorType
    {
        /// <summary>
        /// 緑
        /// </summary>
        Green,

        /// <summary>
        /// 黄色
        /// </summary>
        Yellow,

        /// <summary>
        /// 赤
        /// </summary>
        Red,

        /// <summary>
        /// 紫
        /// </summary>
        Purple,

        /// <summary>
        /// 青
        /// </summary>
        Blue

    }

    /// <summary>
    /// 色を変更させる
    /// </summary>
    /// <param name="nowCt"></param>
    /// <param name="nextCt"></param>
    /// <param name="ballSprite"></param>
    public void Initialize(ColorType nowCt, ColorType nextCt, Sprite ballSprite, System.Action endAction)
    {
        colorTypeNow = nowCt;
        colorTypeNext = nextCt;

        // ColorType values index colorArray directly, so the enum order and the array order must
        // stay the same; for example Green (95, 200, 0) becomes about (0.37, 0.78, 0) after
        // dividing by par.
        Color nColor = colorArray[(int)colorTypeNow];
        myImage.color = new Color(nColor.r / par, nColor.g / par, nColor.b / par, 1.0f);

        if (ballImage != null)
        {
            if (ballSprite != null)
            {
                ballImage.sprite = ballSprite;
            }
            // The ball starts fully transparent here; the first Update frame raises it to nearly
            // full alpha, because the colour is then still almost maxDist away.
            ballImage.color = new Color(1, 1, 1, 0);
        }
        this.endAction = endAction;

        if (effectType == EffectType.Change)
        {
            StartSet();
        }

    }

    /// <summary>
    /// 色変更演出
    /// </summary>
    /// <returns></returns>
    private IEnumerator ColorChange()
    {
        // 現在の色と次の色の差分
        Color nc = colorArray[(int)colorTypeNext];
        // This coroutine repeats the Update fade with its own locals, which shadow the fields of
        // the same names; on reaching the target after limit it runs endAction, destroys the
        // object and leaves through yield break.
        Vector3 nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);
        Vector3 endVec = new Vector3(nc.r / par, nc.g / par, nc.b / par);

        float maxDist = Vector3.Distance(nowVec, endVec);

        float time = 0.0f;
        while (myImage.color != colorArray[(int)colorTypeNext])
        {
            nc = colorArray[(int)colorTypeNext];
            nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);
            endVec = new Vector3(nc.r / par, nc.g / par, nc.b / par);


            Vector3 newColor = Vector3.MoveTowards(nowVec, endVec, 0.5f * speed * Time.deltaTime * maxDist);
            myImage.color = new Color(newColor.x, newColor.y, newColor.z, 1);


            nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);

            float nowDist = Vector3.Distance(nowVec, endVec);
            // If the current and next colours are equal, maxDist is zero and the ball sprite stays
            // hidden.
            float alpha = maxDist > 0 ? nowDist / maxDist : 0;
            if (ballImage != null)
            {
                ballImage.color = new Color(1, 1, 1, alpha);
            }

            time += Time.deltaTime;

            if (nowDist <= 0.001f && time >= limit)
            {
                if (endAction != null)
                {
                    endAction();
                    endAction = null;
                }

                Destroy(this.gameObject);
                yield break;
            }

            yield return null;

        }

    }

    private void StartSet()
    {
        // 現在の色と次の色の差分
        nc = colorArray[(int)colorTypeNext];
        // The start point is whatever colour Initialize has just applied, so StartSet must run
        // after myImage.color is set.
        nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);
        endVec = new Vector3(nc.r / par, nc.g / par, nc.b / par);

        maxDist = Vector3.Distance(nowVec, endVec);

        // Resetting time here makes the minimum duration count from the start of this fade.
        time = 0.0f;
        startFlg = true;
    }

    private void Update()
    {
        // Nothing happens until StartSet has armed the fade, so a Normal instance never changes
        // colour or ends by itself.
        if (!startFlg)
        {
            return;
        }

        nc = colorArray[(int)colorTypeNext];
        // The target is recomputed every frame from colorTypeNext, so changing that field mid-fade
        // redirects the colour, while maxDist keeps its original value.
        nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);
        endVec = new Vector3(nc.r / par, nc.g / par, nc.b / par);

        // The step is 0.5 × speed × deltaTime × maxDist, or 2.5 × maxDist per second, so any pair
        // of colours is crossed in about 0.4 s however far apart they are; MoveTowards never
        // overshoots endVec.
        Vector3 newColor = Vector3.MoveTowards(nowVec, endVec, 0.5f * speed * Time.deltaTime * maxDist);
        myImage.color = new Color(newColor.x, newColor.y, newColor.z, 1);


        nowVec = new Vector3(myImage.color.r, myImage.color.g, myImage.color.b);

        float nowDist = Vector3.Distance(nowVec, endVec);
        // Alpha is the remaining fraction of the distance: halfway through the fade the ball is at
        // 0.5, and it reaches 0 as the colour arrives.
        float alpha = maxDist > 0 ? nowDist / maxDist : 0;
        if (ballImage != null)
        {
            ballImage.color = new Color(1, 1, 1, alpha);
        }

        time += Time.deltaTime;

        // Ending needs both arrival (within 0.001) and at least limit (0.9 s) of total time, so
        // after the roughly 0.4 s fade the sprite holds the target colour until 0.9 s have passed.
        if (nowDist <= 0.001f && time >= limit)
        {
            if (endAction != null)
            {
                endAction();
                endAction = null;
            }

            // Destroy takes effect at the end of the frame, so endAction runs while this object
            // still exists.
            Destroy(this.gameObject);
        }
    }
}
