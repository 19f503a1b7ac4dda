/*
 * Each time the object is enabled, it waits one frame and then waits on the animator through
 * WaitForAnimation. After that it fires m_events, deactivates activeOffObj and finally deactivates
 * itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;


public class AnimEndInActive : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	[SerializeField]
	private GameObject activeOffObj;

	public UnityEvent m_events = new UnityEvent();

	void OnEnable()
	{
		StartCoroutine(ActiveAnim());
	}

	private IEnumerator ActiveAnim()
	{
		yield return null;

		yield return new WaitForAnimation(animator);

		if (m_events != null)
		{
			m_events.Invoke();
		}

		if (activeOffObj != null)
		{
			activeOffObj.SetActive(false);
		}

		this.transform.gameObject.SetActive(false);
	}
}
