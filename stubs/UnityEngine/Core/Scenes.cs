// Stand-in for the Unity engine's scene loading: the host registers each scene with a builder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EngineHost
{
	public static class Scenes
	{
		class Entry { public string name; public int index; public Action build; }
		static readonly List<Entry> entries = new List<Entry>();
		internal static bool building;
		internal static int buildingHandle;
		static int nextHandle = 1;
		static Entry current, pending;
		static AsyncOperation pendingOp;

		/// <summary>Registers a scene: its name, build index and the builder that creates its root objects.</summary>
		public static void Register(string name, int buildIndex, Action build)
		{
			entries.RemoveAll(e => e.name == name);
			entries.Add(new Entry { name = name, index = buildIndex, build = build });
		}

		internal static Scene Active => current == null ? default(Scene) : new Scene(current.name, current.index, buildingHandle);
		internal static Scene SceneOf(GameObject go) => go.dontDestroy ? new Scene("DontDestroyOnLoad", -1, -1) : Active;

		static Entry Lookup(string name, int index)
		{
			Entry e = entries.FirstOrDefault(x => name != null ? x.name == name : x.index == index);
			// A scene that is not registered throws here, unlike Unity, which logs this message
			// and loads nothing.
			if (e == null) throw new ArgumentException("Scene '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings");
			return e;
		}

		internal static AsyncOperation Request(string name, int index)
		{
			pending = Lookup(name, index);
			var op = new AsyncOperation();
			pendingOp = op;
			return op;
		}

		internal static void RunPending()
		{
			if (pending == null) return;
			if (pendingOp != null && !pendingOp.allowSceneActivation) return;
			Entry e = pending; AsyncOperation op = pendingOp;
			pending = null; pendingOp = null;
			Load(e);
			op?.Finish();
		}

		/// <summary>Loads a scene at once (the host's first scene).</summary>
		public static void Load(string name) => Load(Lookup(name, -1));

		static void Load(Entry e)
		{
			Scene old = Active;
			foreach (GameObject go in Registry.objects.ToArray())
				if (!go.destroyed && go.tr.parentTr == null && !go.dontDestroy && !Assets.IsAsset(go)) Lifecycle.DestroyNow(go);
			if (current != null) SceneManager.RaiseUnloaded(old);
			current = e;
			buildingHandle = nextHandle++;
			building = true;
			List<GameObject> made;
			try
			{
				e.build?.Invoke();
				made = Registry.objects.Where(o => !o.dontDestroy && !Assets.IsAsset(o)).ToList();
				Wiring.Wire(made);
			}
			finally { building = false; }
			foreach (GameObject go in Registry.objects.ToArray())
				if (!go.destroyed && go.tr.parentTr == null && !Assets.IsAsset(go)) Lifecycle.RefreshTree(go);
			SceneManager.RaiseLoaded(old, Active);
			foreach (MonoBehaviour b in Registry.behaviours.ToArray())
				if (!b.destroyed && b.owner.activeInHierarchy) Messages.Call(b, "OnLevelWasLoaded", e.index);
		}

		public static string Current => current?.name;
		internal static int IndexOf(string name) => entries.FirstOrDefault(x => x.name == name)?.index ?? -1;
		internal static int Count => entries.Count;
		internal static void Clear() { current = null; pending = null; pendingOp = null; }
	}

	/// <summary>Fills a built scene's serialized references that are still null (no scene files exist).</summary>
	public static class Wiring
	{
		static readonly string[] OnOwner = { "Rigidbody", "Collider", "SpriteRenderer", "Animator", "AudioSource", "CanvasGroup" };
		static readonly string[] Hidden = { "dialog", "window", "panel", "popup" };

		/// <summary>How many blanks an array or list field gets, by "Type.field" (the scene files would say).</summary>
		public static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();

		static bool BelongsOnOwner(Type t)
		{
			for (; t != null; t = t.BaseType) if (OnOwner.Contains(t.Name)) return true;
			return false;
		}

		public static void Wire(IEnumerable<GameObject> objects)
		{
			var queue = new Queue<GameObject>(objects);
			var seen = new HashSet<GameObject>();
			while (queue.Count > 0)
			{
				GameObject go = queue.Dequeue();
				if (!seen.Add(go) || go.destroyed) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour && c.GetType().Assembly != typeof(GameObject).Assembly) WireOne(c, queue);
			}
		}

		static void WireOne(Component owner, Queue<GameObject> queue)
		{
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsNotSerialized) continue;
					Type ft = f.FieldType;
					if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
					{
						if (!((UnityEngine.Object)f.GetValue(owner))) f.SetValue(owner, Make(ft, f.Name, owner, queue));
					}
					else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()))
					{
						var a = (Array)f.GetValue(owner);
						if ((a == null || a.Length == 0) && Sizes.TryGetValue(t.Name + "." + f.Name, out int n)) f.SetValue(owner, a = Array.CreateInstance(ft.GetElementType(), n));
						if (a == null) f.SetValue(owner, a = Array.CreateInstance(ft.GetElementType(), 0));
						for (int i = 0; i < a.Length; i++)
							if (!((UnityEngine.Object)a.GetValue(i))) a.SetValue(Make(ft.GetElementType(), f.Name + i, owner, queue), i);
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetGenericArguments()[0]))
					{
						var l = (System.Collections.IList)f.GetValue(owner);
						if (l == null) f.SetValue(owner, l = (System.Collections.IList)Activator.CreateInstance(ft));
						if (l.Count == 0 && Sizes.TryGetValue(t.Name + "." + f.Name, out int n)) for (int i = 0; i < n; i++) l.Add(null);
						for (int i = 0; i < l.Count; i++)
							if (!((UnityEngine.Object)l[i])) l[i] = Make(ft.GetGenericArguments()[0], f.Name + i, owner, queue);
					}
				}
		}

		static GameObject Child(string name, Component owner, Queue<GameObject> queue)
		{
			var go = new GameObject(name);
			go.tr.SetParent(owner.transform, false);
			if (Hidden.Any(h => name.ToLowerInvariant().Contains(h))) go.selfActive = false;
			queue.Enqueue(go);
			return go;
		}

		static UnityEngine.Object Make(Type ft, string name, Component owner, Queue<GameObject> queue)
		{
			if (ft == typeof(GameObject)) return Child(name, owner, queue);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.IsAbstract || ft.IsInterface) return null;
				if (typeof(MonoBehaviour).IsAssignableFrom(ft) && ft.Assembly != typeof(GameObject).Assembly)
				{
					Component found = Registry.All<Component>().FirstOrDefault(c => ft.IsInstanceOfType(c) && !Assets.IsAsset(c.gameObject));
					return found ?? Child(name, owner, queue).AddComponent(ft);
				}
				if (ft.Name == "Camera")
				{
					Component cam = Registry.All<Component>().FirstOrDefault(c => ft.IsInstanceOfType(c) && !Assets.IsAsset(c.gameObject));
					if (cam != null) return cam;
				}
				if (BelongsOnOwner(ft)) return owner.gameObject.GetComponent(ft) ?? owner.gameObject.AddComponent(ft);
				GameObject go = Child(name, owner, queue);
				return ft == typeof(Transform) ? go.tr : go.AddComponent(ft);
			}
			if (ft.IsAbstract || ft.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			var blank = typeof(ScriptableObject).IsAssignableFrom(ft) ? ScriptableObject.CreateInstance(ft) : (UnityEngine.Object)Activator.CreateInstance(ft, true);
			blank.name = name;
			return blank;
		}
	}
}
