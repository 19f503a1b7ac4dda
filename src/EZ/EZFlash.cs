/*
 * Pulses the alpha of up to four targets on the same object (Image, Text, CanvasGroup,
 * SpriteRenderer) between startValue and endValue on a 0–255 scale. OnValidate fills missing
 * targets and clamps the inspector values. Start zeroes the state. Each Update moves nowValue
 * toward the current end, reverses at either end with an optional pause, and then ValueSet writes
 * nowValue/255 as alpha to every target that is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EZ
{
    public class EZFlash : MonoBehaviour
    {
        [Header("----- Target -----")]
        [SerializeField] private Image targetImage;
        [SerializeField] private Text targetText;
        [SerializeField] private CanvasGroup targetCanvasGroup;
        [SerializeField] private SpriteRenderer targetSpriteRenderer;

        [Header("----- Value -----")]
        [SerializeField] private float startValue;
        [SerializeField] private float endValue = 255;

        [Header("----- Option -----")]
        [SerializeField] private bool wait;
        /// <summary>
        /// The value moves speed×300 units per second. At speed 1, a 0→255 sweep takes 0.85 s.
        /// </summary>
        [SerializeField] private float speed = 1f;
        [SerializeField] private float waitTime = 0.2f;

        //  定数
        private const float ValueMin = 0f;
        private const float ValueMax = 255f;
        private const float SpeedMin = 0.001f;
        private const float SpeedMax = 1000f;
        /// <summary>
        /// Converts the inspector speed into units per second on the 0–255 scale.
        /// </summary>
        private const float SpeedCorrect = 300f;

        //  内部変数
        private bool reverse;
        /// <summary>
        /// Starts at 0 rather than startValue, so the first rise begins from fully transparent.
        /// </summary>
        private float nowValue;
        private float waitTimer;

        /// <summary>
        /// Runs in the editor when inspector values change. It takes each missing target from the
        /// same GameObject and keeps the values within 0–255 and the speed within 0.001–1000.
        /// </summary>
        void OnValidate()
        {
            if (targetImage == null)
            {
                targetImage = this.gameObject.GetComponent<Image>();
            }
            if(targetText == null)
            {
                targetText = this.gameObject.GetComponent<Text>();
            }
            if(targetCanvasGroup == null)
            {
                targetCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
            }
            if(targetSpriteRenderer ==null)
            {
                targetSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            }

            // Values outside 0–255 are pulled back to the nearest bound.
            if (startValue < ValueMin)
            {
                startValue = ValueMin;
            }
            if (startValue > ValueMax)
            {
                startValue = ValueMax;
            }

            if (endValue < ValueMin)
            {
                endValue = ValueMin;
            }
            if (endValue > ValueMax)
            {
                endValue = ValueMax;
            }

            if (speed < SpeedMin)
            {
                speed = SpeedMin;
            }
            if (speed > SpeedMax)
            {
                speed = SpeedMax;
            }
        }

        /// <summary>
        /// Clears the direction, value and pause, then applies alpha 0 at once.
        /// </summary>
        private void Start()
        {
            this.reverse = false;
            this.nowValue = 0;
            this.waitTimer = 0;
            //  発光の更新
            this.ValueSet();
        }

        /// <summary>
        /// Updating stops only while all four targets are null; any one that is set keeps the pulse
        /// running.
        /// </summary>
        private void Update()
        {
            //  制御対象がいなくなったら終了
            if (targetImage == null && targetText == null && targetCanvasGroup == null && targetSpriteRenderer == null)
            {
                //  終了
                return;
            }
            //  発光待ち
            if (this.wait)
            {
                // The timer starts at 0, so the first frame doesn't pause, and it only counts down
                // while waiting is on.
                this.waitTimer -= Time.deltaTime;
                if (this.waitTimer > 0)
                {
                    //  待機
                    return;
                }
            }

            //  発光パターンによって処理
            if (!this.reverse)
            {
                //  暗く
                this.nowValue += speed * SpeedCorrect * Time.deltaTime;
                // An overshoot is set to endValue, the direction is reversed, and the pause timer
                // is armed.
                if (this.nowValue >= endValue)
                {
                    //  最大
                    this.nowValue = endValue;
                    //  反転
                    this.reverse = !this.reverse;
                    //  待機
                    this.waitTimer = waitTime;
                }
            }
            else
            {
                //  明るく
                this.nowValue -= speed * SpeedCorrect * Time.deltaTime;
                // Going down, the value stops at startValue, reverses and arms the same pause.
                if (this.nowValue <= startValue)
                {
                    //  最小
                    this.nowValue = startValue;
                    //  反転
                    this.reverse = !this.reverse;
                    //  待機
                    this.waitTimer = waitTime;
                }
            }
            //  発光の更新
            this.ValueSet();
        }

        /// <summary> 値を画像に合わせる </summary>
        private void ValueSet()
        {
            // Only alpha changes; each target keeps its RGB. A value of 127.5 gives alpha 0.5.
            var changeValue = nowValue == 0 ?
                0.0f :
                nowValue / ValueMax;

            if (targetImage != null)
            {
                var color = targetImage.color;

                targetImage.color = new Color(color.r, color.g, color.b, changeValue);
            }
            if (targetText != null)
            {
                var color = targetText.color;

                targetText.color = new Color(color.r, color.g, color.b, changeValue);
            }
            if (targetCanvasGroup != null)
            {
                targetCanvasGroup.alpha = changeValue;
            }
            if (targetSpriteRenderer != null)
            {
                var color = targetSpriteRenderer.color;

                targetSpriteRenderer.color = new Color(color.r, color.g, color.b, changeValue);
            }

        }
    }
}
