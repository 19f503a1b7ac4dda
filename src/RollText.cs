/*
 * Counts a Text up from 0 to the integer it holds when enabled, over about rollTime seconds, with
 * thousands separators. Callers poll IsRunning to know when the count is done and may call Skip to
 * jump to the end.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// テキストの数値をローリングさせるためのスクリプト
/// </summary>
public class RollText : MonoBehaviour
{
    [SerializeField]
    public Text text;

    /// <summary>
    /// 表示する数値
    /// </summary>
    private float textNum = 0.0f;
    /// <summary>
    /// The parsed target, truncated to int.
    /// </summary>
    public int TextNum { get { return (int)textNum; } }

    /// <summary>
    /// 動かす時間（秒）
    /// </summary>
    [SerializeField]
    private float rollTime = 3.0f;

    /// <summary>
    /// 今
    /// </summary>
    private float nowNum = 0.0f;

    [SerializeField]
    private GameObject skipButton;


    /// <summary>
    /// ローリング中か？
    /// </summary>
    private bool isRunning = true;
    public bool IsRunning { get { return isRunning; } }

    private void OnValidate()
    {
        if (text == null)
        {
            text = gameObject.GetComponent<Text>();
        }
    }

    private void OnEnable()
    {
        Initialze();
    }

    //当てる数値を取得
    private void Initialze()
    {
        try
        {
            // The Text must hold a plain integer when the component is enabled; anything that
            // fails to parse leaves the text unchanged and marks the roll as finished.
            textNum = int.Parse(text.text);
        }
        catch (FormatException e)
        {
            Debug.Log(e.Message);
            isRunning = false;
            return;

        }

        isRunning = true;

        nowNum = 0.0f;
        // Shows "0" at once, so the target is never visible before counting starts.
        text.text = ((int)nowNum).ToString("N0");
    }

    private void Update()
    {
        if(nowNum < textNum)
        {
            float framesPerSecond = 1.0f / Time.deltaTime;

            // The step is target × deltaTime / rollTime, so the count takes rollTime seconds at
            // any frame rate; 3000 over 3 s at 60 fps adds 16.67 per frame.
            float setNum = textNum / (framesPerSecond * rollTime);

            nowNum += setNum;

            if(nowNum >= textNum)
            {
                nowNum = textNum;
            }

            text.text = ((int)nowNum).ToString("N0");
        }

        // A target of 0 or less finishes on the first frame.
        if(nowNum >= textNum)
        {
            if(skipButton != null)
            {
                skipButton.SetActive(false);
            }
            isRunning = false;
        }
    }

    public void Skip()
    {
        // Skip only moves the value; IsRunning turns false and the skip button hides on the next
        // Update.
        nowNum = textNum;

        text.text = ((int)nowNum).ToString("N0");
    }

}
