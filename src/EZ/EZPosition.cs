/*
 * Moves a GameObject's local position back and forth between two points at a constant rate,
 * optionally pausing at each end. Each Update picks the current goal from the reverse flag. Once
 * the object is within 0.1 of that goal, it flips the flag and restarts the pause timer, then
 * steps toward the goal. OnValidate, which runs in the Editor, defaults the target to this object
 * and clamps speed to 0.001–1000.
 */
using UnityEngine;

namespace EZ
{
    /// <summary>
    /// Ping-pongs the target's local position between startVec and endVec, optionally pausing at
    /// each end.
    /// </summary>
    public class EZPosition : MonoBehaviour
    {
        [Header("----- Target -----")]
        [SerializeField]
        private GameObject target;

        [Header("----- Option -----")]
        [SerializeField]
        private bool wait = false;

        private const float SpeedMin = 0.001f;
        private const float SpeedMax = 1000.0f;
        private const float SpeedCorrect = 100f;

        private bool reverse = false;
        private float waitTimer;

        [Header("----- Value -----")]
        [SerializeField]
        private Vector3 startVec = Vector3.zero;
        [SerializeField]
        private Vector3 endVec = new Vector3( 0, 10, 0 );
        [SerializeField]
        private float speed = 1.0f;
        [SerializeField]
        private float waitTime = 0.2f;
        private Vector3 targetVec = Vector3.zero;

        private void OnValidate()
        {
            if (target == null)
            {
                target = this.gameObject;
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
            waitTimer = 0.0f;
        }

        private void Update()
        {
            if (target == null)
            {
                return;
            }

            // The timer only counts down while waiting is enabled; it starts at zero, so the first
            // movement begins at once.
            if (wait == true)
            {
                waitTimer -= Time.deltaTime;
                if (waitTimer > 0)
                {
                    return;
                }
            }

            if (reverse == false)
            {
                targetVec = endVec;
            }
            else
            {
                targetVec = startVec;
            }

            // On arrival the flag flips, but this frame still steps toward the old goal held in
            // targetVec; the new goal is used from the next Update, after any pause.
            if ( Vector3.Distance( target.transform.localPosition, targetVec ) <= 0.1f )
            {
                reverse = !reverse;

                waitTimer = waitTime;
            }

            // Step per frame is 0.5 × speed × 100 × deltaTime, so speed 1 covers 50 units per
            // second, about 0.83 per frame at 60 fps. MoveTowards never overshoots, so the 0.1
            // arrival check is always reached.
            var nowSpeed = speed * SpeedCorrect * Time.deltaTime;
            target.transform.localPosition = Vector3.MoveTowards(target.transform.localPosition, targetVec, 0.5f * nowSpeed);
        }
    }
}
