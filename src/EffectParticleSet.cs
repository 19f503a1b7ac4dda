/*
 * Holds one particle GameObject reference assigned in the Inspector.
 */
using UnityEngine;

public class EffectParticleSet : MonoBehaviour
{
	public GameObject particles;
}
