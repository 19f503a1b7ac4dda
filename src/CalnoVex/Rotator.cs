/*
 * Spins the object about upVec at rotationSpeed degrees per second.
 */
using UnityEngine;

namespace CalnoVex
{
	public class Rotator : MonoBehaviour
	{
		public float rotationSpeed = 55.0f;
		public Vector3 upVec = Vector3.up;

		void Update()
		{
			transform.Rotate(upVec * Time.deltaTime * rotationSpeed);
		}
	}
}
