/*
 * Spins a GameObject continuously by rotateVec scaled by speed, adding one increment per frame.
 * OnValidate, which runs in the Editor, defaults the target to this object and clamps speed to
 * 0.001–50.
 */
using UnityEngine;

namespace EZ
{
    public class EZRotate : MonoBehaviour
    {
        [Header("----- Target -----")]
        [SerializeField]
        private GameObject target;

        private const float ValueMin = -9999.0f;
        private const float ValueMax = 9999.0f;
        private const float SpeedMin = 0.001f;
        private const float SpeedMax = 50.0f;
        private const float SpeedCorrect = 80f;

        [Header("----- Value -----")]
        [SerializeField]
        private Vector3 rotateVec = Vector3.forward;
        [SerializeField]
        private float speed = 1.0f;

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

        private void Update()
        {
            if (target == null)
            {
                return;
            }

            ValueSet();
        }

        private void ValueSet()
        {
            if (target != null)
            {
                // Degrees per second equal rotateVec × 80 × speed: rotateVec (0,0,1) at speed 1
                // turns 80 degrees a second about the local z axis, since Rotate defaults to self
                // space.
                target.transform.Rotate( this.rotateVec * SpeedCorrect * speed * Time.deltaTime );
            }
        }
    }
}
