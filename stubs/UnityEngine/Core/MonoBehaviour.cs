// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, onEnabledSent, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) => Loop.StartRoutine(this, routine);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = value == null ? Messages.Call(this, methodName) : Messages.Call(this, methodName, value);
			return r is IEnumerator e ? StartCoroutine(e) : null;
		}
		public void StopCoroutine(Coroutine c) => Loop.StopRoutine(this, c, null, null);
		public void StopCoroutine(IEnumerator routine) => Loop.StopRoutine(this, null, routine, null);
		public void StopCoroutine(string methodName) => Loop.StopRoutine(this, null, null, methodName);
		public void StopAllCoroutines() => Loop.StopRoutine(this, null, null, "*");
		public void Invoke(string methodName, float time) => Loop.AddInvoke(this, methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Loop.AddInvoke(this, methodName, time, repeatRate);
		public void CancelInvoke() => Loop.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Loop.CancelInvoke(this, methodName);
		public bool IsInvoking(string methodName) => Loop.IsInvoking(this, methodName);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator root;
		internal string method;
		internal object waitFor;
		internal float resumeAt;
		internal int resumeFrame;
		internal bool endOfFrame, done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
		public override bool keepWaiting => Time.unscaledTime < until;
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => predicate();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal Func<bool> doneWhen;
		internal bool finished;
		public bool isDone => finished;
		/// <summary>
		/// Until the load is done this stub gives only 0, or 0.9 while activation is held; Unity's
		/// progress rises step by step as the scene loads.
		/// </summary>
		public virtual float progress => isDone ? 1f : allowSceneActivation ? 0f : 0.9f; // a scene held from activation is loaded: 0.9
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Finish() { finished = true; completed?.Invoke(this); }
	}
}
