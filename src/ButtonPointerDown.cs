/*
 * Turns pointer presses on a UI element into four inspector events: one on press, one on release,
 * one that repeats while held, and one that fires every frame while not held. The pointer handlers
 * set isPressing and reset the timer, and Update fires the two per-frame events from that state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//long pressの秒数はインスペクター上で調整可能

public class ButtonPointerDown : MonoBehaviour,IPointerDownHandler, IPointerUpHandler {
	
	public UnityEngine.Events.UnityEvent OnPointerDownEvent;
	public UnityEngine.Events.UnityEvent OnPointerDownUpdateEvent;
	public UnityEngine.Events.UnityEvent OnPointerUpEvent;
	public UnityEngine.Events.UnityEvent OnPointerUpUpdateEvent;

	private float pressingSeconds;
	private bool isPressing;
	public float longPressIntervalSeconds = 0.1f;

	void Update () {
		if ( isPressing ) {

			pressingSeconds += Time.deltaTime;

			// Resetting to 0 drops any overshoot. With 0.1 s and a 0.35 s hold, the event fires
			// near 0.1, 0.2 and 0.3 s.
			if (pressingSeconds >= longPressIntervalSeconds) {

				pressingSeconds = 0;

				if( OnPointerDownUpdateEvent != null ) {
					OnPointerDownUpdateEvent.Invoke();
				}

			}

		} else {

			// Fires on every frame that the element is not held, including before the first press.
			if (OnPointerUpUpdateEvent != null) {
				OnPointerUpUpdateEvent.Invoke();
			}

		}

	}

	public void OnPointerDown( PointerEventData eventData ) {

		pressingSeconds = 0;
		isPressing = true;
		if( OnPointerDownEvent != null ) {
			OnPointerDownEvent.Invoke();
		}

	}

	public void OnPointerUp(PointerEventData eventData) {

		pressingSeconds = 0;
		isPressing = false;
		if (OnPointerUpEvent != null) {
			OnPointerUpEvent.Invoke();
		}
	}
}
