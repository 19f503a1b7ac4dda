/*
 * Pulses a GameObject's uniform local scale between startValue and endValue at speed units per
 * second, optionally pausing at each end. Update advances nowValue in the current direction. When
 * it reaches an end it clamps there, flips direction and restarts the pause timer, then ValueSet
 * writes the value to all three axes. OnValidate, run in the Editor, clamps both ends to ±9999 and
 * speed to 0.001–1000, and defaults the target to this object.
 */
using UnityEngine;

namespace EZ
{
    public class EZScale : MonoBehaviour
    {
        [Header("----- Target -----")]
        [SerializeField]
        private GameObject target;

        [Header("----- Value -----")]
        [SerializeField]
        private float startValue = 0;
        [SerializeField]
        private float endValue = 1;

        [Header("----- Option -----")]
        [SerializeField]
        private bool wait = false;

        private const float ValueMin = -9999.0f;
        private const float ValueMax = 9999.0f;
        private const float SpeedMin = 0.001f;
        private const float SpeedMax = 1000.0f;
        private const float SpeedCorrect = 1f;

        private bool reverse = false;
        private float nowValue;
        [SerializeField]
        private float speed = 1.0f;
        [SerializeField]
        private float waitTime = 0.2f;
        private float waitTimer;

        private void OnValidate()
        {
            if (target == null)
            {
                target = this.gameObject;
            }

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

        private void Start()
        {
            reverse = false;
            // The value always starts from 0, not startValue, so the first rise begins at zero
            // scale: with startValue 0.5 and endValue 1 the object grows from 0 to 1 and only then
            // swings between 0.5 and 1.
            nowValue = 0.0f;
            waitTimer = 0.0f;
            // Applied here so the object shows its starting scale before the first Update.
            ValueSet();
        }

        private void Update()
        {
            if ( target == null )
            {
                return;
            }

            if (wait == true)
            {
                waitTimer -= Time.deltaTime;
                if( waitTimer > 0 )
                {
                    return;
                }
            }

            if (reverse == false)
            {
                // SpeedCorrect is 1, so speed 2 adds 2 to the scale per second; the value is
                // clamped to endValue, so a long frame never overshoots.
                nowValue += speed * SpeedCorrect * Time.deltaTime;
                if (nowValue >= endValue)
                {
                    nowValue = endValue;
                    reverse = !reverse;
                    waitTimer = waitTime;
                }
            }
            else
            {
                nowValue -= speed * SpeedCorrect * Time.deltaTime;
                if (nowValue <= startValue)
                {
                    nowValue = startValue;
                    reverse = !reverse;
                    waitTimer = waitTime;
                }
            }

            ValueSet();
        }

        private void ValueSet()
        {
            if ( target != null)
            {
                target.transform.localScale = new Vector3(nowValue, nowValue, nowValue);
            }
        }
    }
}
