// Stand-in for the Unity engine's object model: Object (Unity-null, Instantiate, deferred Destroy,
// DontDestroyOnLoad, FindObjectOfType), GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using EngineHost;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public class Object
	{
		internal bool destroyed;
		string objName;
		static int nextId;
		readonly int instanceId = ++nextId;

		public virtual string name { get { return objName; } set { objName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => instanceId;
		public override string ToString() => (name ?? "") + " (" + GetType().Name + ")";
		public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, null, null, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, null, null, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, position, rotation, true);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, position, rotation, true);
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null, null, false);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, null, null, false);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, position, rotation, true);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, position, rotation, true);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Loop.ScheduleDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			// For a child object this stub marks the child's root object as kept. Unity only
			// accepts root objects, or components on them, and warns otherwise.
			go.transform.root.gameObject.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var list = new List<Object>();
			foreach (GameObject go in Registry.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				// When asked for Object, this stub lists the GameObjects alone and never their
				// components. Unity returns every loaded object of the type.
				if (type.IsAssignableFrom(typeof(GameObject))) { list.Add(go); continue; }
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner?.transform;
		public override string name { get { return owner?.name; } set { if (owner != null) owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool CompareTag(string t) => owner.CompareTag(t);
		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type t) => owner.GetComponent(t);
		public Component GetComponent(string t) => owner.GetComponent(t);
		public T[] GetComponents<T>() => owner.GetComponents<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public void SendMessage(string m) => owner.SendMessage(m);
		public void SendMessage(string m, object v) => owner.SendMessage(m, v);
		public void SendMessage(string m, object v, SendMessageOptions o) => owner.SendMessage(m, v, o);
		public void BroadcastMessage(string m) => owner.BroadcastMessage(m);

		// hooks for engine components (not seen by the game)
		internal virtual void OnAdded() { }
		internal virtual void OnRemoved() { }
		internal virtual void CopyFrom(Component src, Func<object, object> remap) { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (owner != null) Lifecycle.Refresh(this);
			}
		}
		public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;
		internal bool selfActive = true;
		internal bool dontDestroy;
		internal int sceneHandle;
		string objTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			sceneHandle = Scenes.buildingHandle;
			tr = new Transform();
			Attach(tr);
			Registry.objects.Add(this);
			foreach (Type t in types) AddComponent(t);
		}

		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => selfActive && !destroyed && (tr.parentTr == null || tr.parentTr.owner.activeInHierarchy);
		/// <summary>
		/// Any string is taken as a tag here; Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value; } }
		/// <summary>
		/// Any number is stored as the layer here; Unity rejects values outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public UnityEngine.SceneManagement.Scene scene => Scenes.SceneOf(this);
		public bool CompareTag(string t) => objTag == t;

		public void SetActive(bool value)
		{
			if (selfActive == value) return;
			selfActive = value;
			Lifecycle.RefreshTree(this);
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(tr)) return tr;
				Transform nt = (Transform)Activator.CreateInstance(type, true);
				nt.TakeOver(tr);
				components[components.IndexOf(tr)] = nt;
				nt.owner = this;
				tr.destroyed = true;
				tr = nt;
				nt.OnAdded();
				return nt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			c.OnAdded();
			Lifecycle.Added(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform ch in go.tr.children.ToArray()) Collect(ch.owner, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			// This stub also searches inactive objects on the way up. Unity's GetComponentInParent
			// without includeInactive only looks at active objects.
			for (Transform t = tr; t != null; t = t.parentTr)
			{
				T c = t.owner.GetComponent<T>();
				if (c != null && !(c is Object o && !o)) return c;
			}
			return default(T);
		}

		public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
		public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
		public void SendMessage(string m, object v, SendMessageOptions o)
		{
			bool any = v == null ? Messages.Send(this, m) : Messages.Send(this, m, v);
			if (!any && v != null) any = Messages.Send(this, m);
			if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + m + " has no receiver!");
		}
		/// <summary>
		/// No error is logged here when nothing receives the message; Unity's BroadcastMessage with
		/// its default option logs one.
		/// </summary>
		public void BroadcastMessage(string m)
		{
			foreach (Transform t in tr.children.ToArray()) t.owner.BroadcastMessage(m);
			Messages.Send(this, m);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Registry.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				if (parts.Length == 1) return go;
				Transform t = go.tr.parentTr;
				int i = parts.Length - 2;
				while (i >= 0 && t != null && t.owner.name == parts[i]) { t = t.parentTr; i--; }
				if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		public static GameObject[] FindGameObjectsWithTag(string tag) => Registry.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.objTag == tag).ToArray();
		/// <summary>
		/// Only an empty object named after the shape is made here; Unity's primitive also gets a
		/// mesh filter, a mesh renderer and a collider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType t) => new GameObject(t.ToString());
	}
}
