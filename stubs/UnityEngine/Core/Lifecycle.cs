// Stand-in for the Unity engine's player loop: messages by name, the life of a behaviour, the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace EngineHost
{
	/// <summary>Every live GameObject and MonoBehaviour, in creation order.</summary>
	public static class Registry
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		public static IEnumerable<T> All<T>()
		{
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && c is T t) yield return t;
		}
		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);
		public static T Find<T>() => All<T>().FirstOrDefault(c => !Assets.IsAsset((c as Component).gameObject));
	}

	/// <summary>Engine messages are found by name, private ones too.</summary>
	public static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Lookup(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsAbstract && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition() || Same(o, m)))
						list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}
		static bool Same(MethodInfo a, MethodInfo b) => a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));

		public static bool Has(object target, string name) => Lookup(target.GetType(), name).Length > 0;

		/// <summary>Calls the method by name on one object; returns what it returned. Exceptions are logged, as Unity does.</summary>
		public static object Call(object target, string name, params object[] args)
		{
			foreach (MethodInfo m in Lookup(target.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				if (args.Where((a, i) => a != null && !ps[i].ParameterType.IsInstanceOfType(a)).Any()) continue;
				try { return m.Invoke(target, args); }
				catch (TargetInvocationException e) { Loop.Report(e.InnerException); return null; }
			}
			return null;
		}

		/// <summary>Calls the method by name on every MonoBehaviour of go whose parameters fit; true if any had it.</summary>
		public static bool Send(GameObject go, string name, params object[] args)
		{
			// Unlike Unity's SendMessage, whose default RequireReceiver option logs an error when
			// no component has the method, this only returns false and logs nothing.
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				if (!Lookup(c.GetType(), name).Any(m => m.GetParameters().Length == args.Length)) continue;
				any = true;
				Call(c, name, args);
			}
			return any;
		}
	}

	internal static class Lifecycle
	{
		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Registry.behaviours.Add(mb);
				if (!Scenes.building) Refresh(mb);
			}
		}

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && !b.destroyed) Refresh(b);
			foreach (Transform t in go.tr.children.ToArray())
				if (!t.owner.destroyed) RefreshTree(t.owner);
		}

		internal static void Refresh(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.destroyed || Scenes.building) return;
			bool active = mb.owner.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
				if (mb.destroyed) return;
				active = mb.owner.activeInHierarchy;
			}
			bool on = active && mb.enabled;
			if (on && !mb.onEnabledSent)
			{
				mb.onEnabledSent = true;
				if (!mb.started && !mb.startQueued) { mb.startQueued = true; Loop.startQueue.Add(mb); }
				Messages.Call(mb, "OnEnable");
			}
			else if (!on && mb.onEnabledSent)
			{
				mb.onEnabledSent = false;
				Messages.Call(mb, "OnDisable");
			}
			if (!mb.owner.activeInHierarchy) Loop.StopRoutine(mb, null, null, "*");
		}

		internal static void DestroyNow(UnityEngine.Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform t in go.tr.children.ToArray()) DestroyNow(t.owner);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.tr.parentTr?.children.Remove(go.tr);
				go.destroyed = true;
				Registry.objects.Remove(go);
			}
			else if (o is Transform tr) DestroyNow(tr.owner);
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.onEnabledSent) { mb.onEnabledSent = false; Messages.Call(mb, "OnDisable"); }
				if (mb.awoken) Messages.Call(mb, "OnDestroy");
				Loop.StopRoutine(mb, null, null, "*");
				Loop.CancelInvoke(mb, null);
				Registry.behaviours.Remove(mb);
			}
			c.OnRemoved();
			c.destroyed = true;
		}
	}

	/// <summary>The frame loop: a fixed 1/60 s step.</summary>
	public static partial class Loop
	{
		public const float FrameStep = 1f / 60f;
		internal static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(UnityEngine.Object obj, float at)> destroys = new List<(UnityEngine.Object, float)>();
		static readonly List<(MonoBehaviour mb, string method, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static float fixedAccum;

		/// <summary>Exceptions thrown by the game's code (logged and passed over, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		static partial void PhysicsStep(float dt);
		static partial void InputBeginFrame();
		static partial void AnimationStep(float dt);
		static partial void InputEndFrame();

		internal static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		static IEnumerable<MonoBehaviour> Running() => Registry.behaviours.ToArray().Where(b => !b.destroyed && b.started && b.isActiveAndEnabled);

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			foreach (AsyncOperation op in Waiting.ToArray())
				if (op.doneWhen()) { Waiting.Remove(op); op.Finish(); }
			Time.Advance(FrameStep);
			fixedAccum += Time.deltaTime;
			while (fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccum -= Time.fixedDeltaTime;
				foreach (MonoBehaviour b in Running()) if (!b.destroyed) Messages.Call(b, "FixedUpdate");
				Guard(() => PhysicsStep(Time.fixedDeltaTime));
			}
			Guard(() => InputBeginFrame());
			RunStarts();
			foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled) Messages.Call(b, "Update");
			RunInvokes();
			RunRoutines(false);
			Guard(() => AnimationStep(Time.deltaTime));
			foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled) Messages.Call(b, "LateUpdate");
			RunRoutines(true);
			// Timed destroys are carried out after the end-of-frame coroutines. Unity carries them
			// out before rendering, so its WaitForEndOfFrame routines already find those objects
			// gone, while here they still see them.
			foreach (var d in destroys.ToArray())
				if (d.at <= Time.time) { destroys.Remove(d); Lifecycle.DestroyNow(d.obj); }
			Scenes.RunPending();
			Guard(() => InputEndFrame());
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds)
		{
			for (int n = Mathf.CeilToInt(seconds / FrameStep); n > 0; n--) Frame();
		}

		/// <summary>Work outside the frame (web requests): done only at a frame's start; while any is open, frames keep pace with real time.</summary>
		internal static readonly List<AsyncOperation> Waiting = new List<AsyncOperation>();

		/// <summary>Runs frames until the condition holds or the seconds run out; true if it held.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			for (int n = Mathf.CeilToInt(seconds / FrameStep); n > 0; n--)
			{
				if (condition()) return true;
				Frame();
				if (Waiting.Count > 0) System.Threading.Thread.Sleep((int)(FrameStep * 1000));
			}
			return condition();
		}

		static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Report(e); }
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in startQueue.ToArray())
			{
				if (mb.destroyed) { startQueue.Remove(mb); continue; }
				if (!mb.isActiveAndEnabled) continue;
				startQueue.Remove(mb);
				mb.startQueued = false;
				mb.started = true;
				if (Messages.Call(mb, "Start") is IEnumerator e) StartRoutine(mb, e);
			}
		}

		internal static void ScheduleDestroy(UnityEngine.Object o, float at) => destroys.Add((o, at));

		internal static void AddInvoke(MonoBehaviour mb, string method, float delay, float repeat) => invokes.Add((mb, method, Time.time + delay, repeat));
		internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.mb == (object)mb && (method == null || i.method == method));
		internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.mb == (object)mb && i.method == method);

		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (inv.at > Time.time || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.mb.destroyed) continue;
				if (inv.repeat > 0) invokes.Add((inv.mb, inv.method, inv.at + inv.repeat, inv.repeat));
				// A method the behaviour does not have is passed over silently here, while Unity
				// logs an error that the invoked method couldn't be called.
				Messages.Call(inv.mb, inv.method);
			}
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			if (e == null) return null;
			if (!mb.owner.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb, root = e, method = e.GetType().Name };
			co.stack.Push(e);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopRoutine(MonoBehaviour mb, Coroutine c, IEnumerator e, string method)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.owner != (object)mb) continue;
				if (method == "*" || co == c || (e != null && co.root == e) || (method != null && co.method.Contains("<" + method + ">")))
				{
					co.done = true;
					routines.Remove(co);
				}
			}
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			if (co.endOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (co.waitFor)
			{
				case null: return Time.frameCount >= co.resumeFrame && co.resumeAt <= Time.time;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.done;
			}
			return true;
		}

		static void RunRoutines(bool endOfFrame)
		{
			foreach (Coroutine co in routines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed) { co.done = true; routines.Remove(co); continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}

		static void Step(Coroutine co)
		{
			co.waitFor = null; co.resumeAt = 0; co.resumeFrame = Time.frameCount + 1; co.endOfFrame = false;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Report(ex); more = false; co.stack.Clear(); }
				if (co.done) return;
				if (!more)
				{
					if (co.stack.Count > 0) co.stack.Pop();
					if (co.stack.Count == 0) { co.done = true; routines.Remove(co); }
					continue;
				}
				object cur = top.Current;
				switch (cur)
				{
					case null: return;
					case WaitForSeconds w: co.resumeAt = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: co.endOfFrame = true; return;
					case CustomYieldInstruction y: if (!y.keepWaiting) continue; co.waitFor = y; return;
					case AsyncOperation op: if (op.isDone) continue; co.waitFor = op; return;
					case Coroutine other: if (other.done) continue; co.waitFor = other; return;
					case IEnumerator nested: co.stack.Push(nested); continue;
					// Any other yielded value, a WaitForFixedUpdate among them, is waited out like
					// null until the next frame's Update phase. Unity resumes a WaitForFixedUpdate
					// right after the next physics step instead.
					default: return;
				}
			}
		}

		/// <summary>Forgets every object, routine and pending work (a fresh engine, for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Registry.objects.ToArray()) if (go.tr.parentTr == null) Lifecycle.DestroyNow(go);
			Registry.objects.Clear(); Registry.behaviours.Clear();
			startQueue.Clear(); routines.Clear(); Waiting.Clear(); destroys.Clear(); invokes.Clear(); Errors.Clear();
			Assets.Clear();
			Scenes.Clear();
			Time.timeScale = 1f;
			Host.OpenedUrls.Clear();
			Host.QuitRequested = false;
		}
	}
}
