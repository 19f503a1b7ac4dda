// Stands in for Unity's Animator, AnimatorStateInfo, RuntimeAnimatorController and AnimationCurve.
// No clips exist: a state is its name hash, and every state plays a one-second stand-in clip, so
// normalizedTime grows by one per second (times speed) while the Animator is active and enabled.
// Clip events (what a clip's event list holds) are added by the host through EngineHost.ClipEvents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		internal AnimatorStateInfo(int hash, float time)
		{
			fullPathHash = hash;
			shortNameHash = hash;
			normalizedTime = time;
		}

		public int fullPathHash { get; private set; }
		public int shortNameHash { get; private set; }
		public float normalizedTime { get; private set; }
	}

	public class Animator : Behaviour
	{
		const float ClipLength = 1f;

		public float speed = 1f;
		RuntimeAnimatorController controller;
		int stateHash;
		float time;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		internal List<(int state, float time, string function)> events = new List<(int, float, string)>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				Restart();
			}
		}

		public static int StringToHash(string name)
		{
			// FNV-1a over the UTF-16 code units.
			uint h = 2166136261;
			foreach (char c in name)
			{
				h = (h ^ c) * 16777619;
			}
			return (int)h;
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			stateHash = stateNameHash;
			time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * ClipLength;
		}

		public void SetTrigger(string name) { parameters[name] = true; }
		public void SetInteger(string name, int value) { parameters[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(stateHash, time / ClipLength);
		}

		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			parameters = new Dictionary<string, object>();
			Restart();
		}

		// Back to the default state (hash 0) at its start.
		void Restart()
		{
			stateHash = 0;
			time = 0f;
		}

		// An inactive or disabled Animator starts over from its default state when it comes back.
		internal void Step(float dt)
		{
			if (isActiveAndEnabled)
			{
				float before = time;
				time += dt * speed;
				// an event fires once, in the step that passes its time in the playing state
				foreach (var e in events.ToArray())
					if (e.state == stateHash && before < e.time * ClipLength && time >= e.time * ClipLength)
						gameObject.SendMessage(e.function, null, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				Restart();
			}
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value, float inTangent = 0f, float outTangent = 0f)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		// Cubic Hermite between the two keys around t, using their tangents; held flat outside.
		public float Evaluate(float t)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (t <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t <= b.time)
				{
					float dt = b.time - a.time;
					float s = (t - a.time) / dt;
					float s2 = s * s, s3 = s2 * s;
					return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
						+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}

namespace EngineHost
{
	using UnityEngine;

	/// <summary>Events of a state's clip: at that normalized time the named message goes to the Animator's object
	/// (its clones carry them too, as they play the same clips).</summary>
	public static class ClipEvents
	{
		public static void Add(Animator animator, string state, float time, string function)
		{
			animator.events.Add((Animator.StringToHash(state), time, function));
		}
	}

	public static partial class Loop
	{
		static partial void AnimationStep(float dt)
		{
			foreach (Animator a in new List<Animator>(Registry.All<Animator>()))
			{
				a.Step(dt);
			}
		}
	}
}
