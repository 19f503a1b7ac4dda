// Stand-in for the Unity engine's Transform: a position/rotation/scale hierarchy with Quaternion math.
using System.Collections;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTr;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		internal Transform() { }

		internal void TakeOver(Transform old)
		{
			localPos = old.localPos; localRot = old.localRot; localScl = old.localScl;
			parentTr = old.parentTr;
			if (parentTr != null) parentTr.children[parentTr.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parentTr = this;
		}

		internal virtual void Moved() { }
		void MovedTree() { Moved(); foreach (Transform c in children) c.MovedTree(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; MovedTree(); } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; MovedTree(); } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; MovedTree(); } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
			set { localPosition = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
			set { localRotation = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This is a plain per-axis product of local scales up the chain, and it ignores how a
		/// child is rotated against a parent with unequal scale. Unity derives lossyScale from the
		/// world matrix, so the two results differ in that case.
		/// </summary>
		public Vector3 lossyScale => parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl);
		public Vector3 forward => rotation * Vector3.forward;
		/// <summary>
		/// This setter keeps forward fixed and turns about it so up comes as near the value as it
		/// can. Unity's setter instead applies the shortest rotation from Vector3.up to the value,
		/// so forward can end up different.
		/// </summary>
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.LookRotation(forward, value); } }
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPos + localRot * Vector3.Scale(localScl, p);
			return parentTr == null ? local : parentTr.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentTr == null ? p : parentTr.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(localRot) * (inParent - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		public Transform parent { get { return parentTr; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTr != null) t = t.parentTr; return t; } }
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public int GetSiblingIndex() => parentTr == null ? 0 : parentTr.children.IndexOf(this);
		public void SetSiblingIndex(int i)
		{
			if (parentTr == null) return;
			parentTr.children.Remove(this);
			parentTr.children.Insert(Mathf.Clamp(i, 0, parentTr.children.Count), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentTr) if (t == p) return true; return false; }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentTr) return;
			bool wasActive = owner.activeInHierarchy;
			Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
			parentTr?.children.Remove(this);
			parentTr = p;
			p?.children.Add(this);
			if (p != null) owner.dontDestroy = false;
			if (worldPositionStays)
			{
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
				rotation = wr;
				position = wp;
			}
			MovedTree();
			if (wasActive != owner.activeInHierarchy) Lifecycle.RefreshTree(owner);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.owner.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);

		public void Translate(Vector3 v) => Translate(v, Space.Self);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(Vector3 v, Space s) { position += s == Space.Self ? rotation * v : v; }
		public void Rotate(Vector3 e) => Rotate(e, Space.Self);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space s) => Rotate(new Vector3(x, y, z), s);
		public void Rotate(Vector3 e, Space s)
		{
			Quaternion q = Quaternion.Euler(e);
			if (s == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space s)
		{
			if (s == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 p) => LookAt(p, Vector3.up);
		public void LookAt(Transform target, Vector3 up) => LookAt(target.position, up);
		public void LookAt(Vector3 p, Vector3 up)
		{
			Vector3 d = p - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, up);
		}
		public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }
	}
}
