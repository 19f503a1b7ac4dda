/*
 * Shows spriteList frames on a SpriteRenderer using unscaled time, after a random cooldown between
 * randomCoolTimeMin and randomCoolTimeMax. Each frame lasts intervalTime, or its own timerList
 * entry when timerSeparate is set. At the last frame loopType decides whether to loop, hold, hide
 * or destroy, and a new cooldown is drawn. When alpha is set, the renderer's alpha follows
 * alphaCurve across the whole run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteChangeAnimation : MonoBehaviour{

	public enum LoopType
	{
		None,   //ループしない
		Loop,   //初めに戻る
		EndHide, //最後まで行ったら消える
		EndDestroy, //最後まで行ったら破棄
	}; 

	[Header("--------- 必須パラメータ ---------")]
	[SerializeField]
	private LoopType loopType = LoopType.None;

    [SerializeField]
    private float randomCoolTimeMin = 0f;
    [SerializeField]
    private float randomCoolTimeMax = 0f;
    private float randomCool = 0f;

    private float interval;
	[SerializeField]
	private float intervalTime = 0.1f;
	[SerializeField]
	private List<Sprite> spriteList = new List<Sprite>();
	private int spriteCount = 0;

	[SerializeField]
	private SpriteRenderer spriteRenderer = null;

    [SerializeField]
    [Header("--------- 個別時間設定 ---------")]
    private bool timerSeparate = false;
    [SerializeField]
    private List<float> timerList = new List<float>();


    [SerializeField]
    [Header("--------- アルファ切り替え ---------")]
    private bool alpha = false;
    [SerializeField]
    private AnimationCurve alphaCurve = null;
    private float alphaTimeNow = 0f;
    private float alphaTimeMax = 0f;

    /// <summary>
    /// Resizes timerList to match spriteList, keeping existing times and filling new slots with
    /// intervalTime. Example: 3 timers and 5 sprites give those 3 plus two intervalTime entries.
    /// </summary>
    void OnValidate()
    {
        if(spriteRenderer == null)
        {
            spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        }

        List<float> timerListOld = new List<float>();
        for (int i = 0; i < timerList.Count; i++)
        {
            timerListOld.Add(timerList[i]);
        }
        timerList = new List<float>();
        for (int i = 0; i < spriteList.Count; i++)
        {
            if(timerListOld.Count > i)
            {
                timerList.Add(timerListOld[i]);
            }
            else
            {
                timerList.Add(intervalTime);
            }
        }
    }

    void Start(){
        if(timerSeparate == true)
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
            }

            // Otherwise interval starts at 0, so the first sprite appears on the first update past
            // the cooldown. Here it waits timerList[0] first.
            interval = timerList[spriteCount];
        }

        // The run length is the sum of all frame times. Example: four sprites at 0.1 give 0.4
        // seconds.
        float max = 0f;

        if (timerSeparate == true)
        {
            for (int i = 0; i < timerList.Count; i++)
            {
                max += timerList[i];
            }
        }
        else
        {
            for (int i = 0; i < spriteList.Count; i++)
            {
                max += intervalTime;
            }
        }

        alphaTimeMax = max;

        randomCool = Random.Range(randomCoolTimeMin, randomCoolTimeMax);
    }

    void Update(){
        if(spriteRenderer == null)
        {
            return;
        }

        if (spriteList == null)
        {
            return;
        }

        if (spriteList.Count == 0)
        {
            return;
        }

        randomCool -= Time.unscaledDeltaTime;
        if(randomCool > 0f)
        {
            return;
        }

        alphaTimeNow += Time.unscaledDeltaTime;

        interval -= Time.unscaledDeltaTime;

        // When the interval expires, it is reset to the shown frame's duration, and the sprite at
        // spriteCount is drawn before the index advances.
        if (interval < 0f)
        {
            if (timerSeparate == true)
            {
                interval = timerList[spriteCount];
            }
            else
            {
                interval = intervalTime;
            }
            spriteRenderer.sprite = spriteList[spriteCount];
            spriteCount++;

            // Past the last index, Loop wraps to 0. Every other type stays on the last index, so
            // that frame is redrawn at each interval. Alpha time restarts either way.
            if(spriteCount > spriteList.Count - 1)
            {
                if (loopType == LoopType.Loop)
                {
                    spriteCount = 0;
                }
                else
                {
                    spriteCount--;
                }

                alphaTimeNow = 0f;

                if (loopType == LoopType.EndDestroy)
                {
                    Destroy(this.gameObject);
                }
                if (loopType == LoopType.EndHide)
                {
                    this.gameObject.SetActive(false);
                }

                randomCool = Random.Range(randomCoolTimeMin, randomCoolTimeMax);
            }

            if(alpha == true)
            {
                // The curve is sampled at elapsed time over run length. Example: 0.2 of 0.4
                // seconds samples 0.5.
                float a = alphaCurve.Evaluate(alphaTimeNow / alphaTimeMax);
                spriteRenderer.color = new Color(1f, 1f, 1f, a);
            }

        }
    }
}
