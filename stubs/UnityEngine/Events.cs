// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] List<UnityAction> calls;

		List<UnityAction> Calls { get { return calls ?? (calls = new List<UnityAction>()); } }

		public void AddListener(UnityAction call) { Calls.Add(call); }
		public void RemoveListener(UnityAction call) { Calls.Remove(call); }
		public void RemoveAllListeners() { Calls.Clear(); }

		/// <summary>
		/// Only AddListener calls run; Unity also runs persistent Inspector-set calls.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in Calls.ToArray())
				call();
		}
	}
}
