/*
 * Each frame, once the current state on Animator layer 0 has played through once, re-enables the
 * Animator and deactivates this object.
 */
using UnityEngine;

public class AnimationActiveFalseToObject : MonoBehaviour
{
	public Animator anim;
	protected AnimatorStateInfo animInfo;
	
	void Update()
	{
		if (anim.runtimeAnimatorController != null)
		{
			animInfo = anim.GetCurrentAnimatorStateInfo(0);
			if (animInfo.normalizedTime >= 1f)
			{
				anim.enabled = true;
				gameObject.SetActive(false);
			}
		}
	}
}
