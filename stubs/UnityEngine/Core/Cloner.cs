// Stand-in for the Unity engine's Instantiate: clones a whole hierarchy with its components;
// references inside the clone point into the clone, others stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace EngineHost
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(UnityEngine.Object).Assembly;

		internal static UnityEngine.Object Clone(UnityEngine.Object original, Transform parent, Vector3? pos, Quaternion? rot, bool worldStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null)
			{
				var copy = (UnityEngine.Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, o => o, true);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject root = CloneTree(srcRoot, map);
			root.name = srcRoot.name + "(Clone)";
			Func<object, object> remap = o => o != null && map.TryGetValue(o, out object n) ? n : o;
			foreach (var pair in map.ToArray())
				if (pair.Key is Component sc && !(sc is Transform && sc.GetType() == typeof(Transform)))
				{
					CopyFields(sc, pair.Value, remap, sc.GetType().Assembly == engine);
					((Component)pair.Value).CopyFrom(sc, remap);
				}
			if (parent != null) root.tr.SetParent(parent, worldStays);
			if (pos.HasValue) { root.tr.position = pos.Value; root.tr.rotation = rot.Value; }
			foreach (var c in map.Values.OfType<Component>().ToArray())
			{
				if (c is Transform) continue;
				c.OnAdded();
				Lifecycle.Added(c);
			}
			return original is GameObject ? (UnityEngine.Object)root : (UnityEngine.Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name);
			map[src] = go;
			go.selfActive = src.selfActive;
			go.tag = src.tag;
			go.layer = src.layer;
			if (src.tr.GetType() != typeof(Transform)) go.AddComponent(src.tr.GetType());
			map[src.tr] = go.tr;
			go.tr.localPosition = src.tr.localPosition;
			go.tr.localRotation = src.tr.localRotation;
			go.tr.localScale = src.tr.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.tr.children)
			{
				GameObject child = CloneTree(ch.owner, map);
				child.tr.parentTr = go.tr;
				go.tr.children.Add(child.tr);
			}
			return go;
		}

		static bool Serialized(FieldInfo f) =>
			!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
			&& !typeof(Delegate).IsAssignableFrom(f.FieldType);

		internal static void CopyFields(object src, object dst, Func<object, object> remap, bool all)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(UnityEngine.Object) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (t == typeof(Behaviour) || (all && t.Assembly == engine) || Serialized(f))
						f.SetValue(dst, CopyValue(f.GetValue(src), remap));
				}
			}
		}

		static object CopyValue(object v, Func<object, object> remap)
		{
			switch (v)
			{
				case null: return null;
				case UnityEngine.Object o: return remap(o);
				case string _: return v;
				case Array a:
					var na = (Array)a.Clone();
					for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), remap), i);
					return na;
				case IList l when v.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (object e in l) nl.Add(CopyValue(e, remap));
					return nl;
			}
			Type vt = v.GetType();
			// Only classes are copied member by member. A struct comes back as is, so an object
			// reference held inside a serializable struct still points into the source hierarchy.
			// Unity serializes such structs and would point that reference into the clone.
			if (vt.IsClass && vt.IsSerializable && vt.Assembly != typeof(object).Assembly)
			{
				object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
				foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsNotSerialized) f.SetValue(n, CopyValue(f.GetValue(v), remap));
				return n;
			}
			return v;
		}
	}
}
