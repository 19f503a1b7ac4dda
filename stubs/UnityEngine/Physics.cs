// Stands in for Unity's 3D physics (Rigidbody, Collider, SphereCollider, BoxCollider, Collision,
// RaycastHit, Physics): bodies integrate velocity, gravity and forces each fixed step; overlapping
// colliders get OnCollisionEnter / OnTriggerEnter / OnTriggerStay; no collision response.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic = false;
		public RigidbodyConstraints constraints = RigidbodyConstraints.None;

		Vector3 pendingAccel;   // per second, applied over the next step
		Vector3 pendingDeltaV;  // applied at once on the next step

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: pendingAccel += force * (1f / mass); break;
				case ForceMode.Acceleration: pendingAccel += force; break;
				case ForceMode.Impulse: pendingDeltaV += force * (1f / mass); break;
				default: pendingDeltaV += force; break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			AddForce(transform.rotation * force, mode);
		}

		internal override void CopyFrom(Component src, Func<object, object> remap)
		{
			velocity = angularVelocity = pendingAccel = pendingDeltaV = Vector3.zero;
		}

		internal void Step(float dt)
		{
			if (isKinematic)
			{
				pendingAccel = pendingDeltaV = Vector3.zero;
				return;
			}
			Vector3 v = velocity + pendingDeltaV + pendingAccel * dt;
			if (useGravity)
			{
				v += Physics.gravity * dt;
			}
			pendingAccel = pendingDeltaV = Vector3.zero;
			v = v * Math.Max(0f, 1f - drag * dt);
			velocity = Freeze(v, RigidbodyConstraints.FreezePositionX);
			if (velocity.x != 0f || velocity.y != 0f || velocity.z != 0f)
			{
				transform.position = transform.position + velocity * dt;
			}
			Vector3 w = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
			angularVelocity = Freeze(w, RigidbodyConstraints.FreezeRotationX);
			float speed = (float)Math.Sqrt(Physics.Dot(angularVelocity, angularVelocity));
			if (speed > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(speed * dt * 57.29578f, angularVelocity * (1f / speed)) * transform.rotation;
			}
		}

		Vector3 Freeze(Vector3 v, RigidbodyConstraints xFlag)
		{
			int f = (int)constraints / (int)xFlag;
			return new Vector3((f & 1) != 0 ? 0f : v.x, (f & 2) != 0 ? 0f : v.y, (f & 4) != 0 ? 0f : v.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger = false;

		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null)
					{
						return rb;
					}
				}
				return null;
			}
		}

		internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }

		// World shape, taken once per step or cast: centre, unit axes, half extents (a sphere keeps
		// its radius in half[0] and no axes).
		internal Vector3 wc;
		internal Vector3[] axes;
		internal float[] half;

		// Radius of a sphere about wc that holds the whole shape.
		internal float Bound { get { return axes == null ? half[0] : (float)Math.Sqrt(half[0] * half[0] + half[1] * half[1] + half[2] * half[2]); } }

		internal virtual void Cache()
		{
			wc = transform.position;
			axes = null;
			half = new[] { 0f };
		}

		// Distance from p to the cached shape's surface (0 inside) and the nearest surface point.
		internal float Distance(Vector3 p, out Vector3 closest)
		{
			Vector3 d = p - wc;
			if (axes == null)
			{
				float len = (float)Math.Sqrt(Physics.Dot(d, d));
				closest = len <= half[0] ? p : wc + d * (half[0] / len);
				return Math.Max(0f, len - half[0]);
			}
			closest = wc;
			for (int i = 0; i < 3; i++)
			{
				closest += axes[i] * Math.Max(-half[i], Math.Min(half[i], Physics.Dot(d, axes[i])));
			}
			Vector3 e = p - closest;
			return (float)Math.Sqrt(Physics.Dot(e, e));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override void Cache()
		{
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(center);
			axes = null;
			half = new[] { radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override void Cache()
		{
			Quaternion q = transform.rotation;
			Vector3 s = transform.lossyScale;
			wc = transform.TransformPoint(center);
			axes = new[] { q * new Vector3(1f, 0f, 0f), q * new Vector3(0f, 1f, 0f), q * new Vector3(0f, 0f, 1f) };
			half = new[] { Math.Abs(size.x * s.x) * 0.5f, Math.Abs(size.y * s.y) * 0.5f, Math.Abs(size.z * s.z) * 0.5f };
		}
	}

	public class Collision
	{
		internal Collision(Collider other) { collider = other; }
		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		// As in the engine: the transform of the hit collider's Rigidbody when it has one.
		public Transform transform
		{
			get
			{
				if (collider == null)
				{
					return null;
				}
				Rigidbody rb = collider.Body;
				return rb != null ? rb.transform : collider.transform;
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		internal static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCast(origin, 0f, direction, out hitInfo, maxDistance, layerMask);
		}

		// Sweeps a sphere along the ray; the nearest collider it meets wins. Colliders the
		// sphere already overlaps at the origin are not reported.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			float len = (float)Math.Sqrt(Dot(direction, direction));
			if (len == 0f)
			{
				return false;
			}
			Vector3 dir = direction * (1f / len);
			float best = maxDistance;
			bool found = false;
			foreach (Collider col in EngineHost.Registry.All<Collider>())
			{
				if (!col.Live || (layerMask & (1 << col.gameObject.layer)) == 0)
				{
					continue;
				}
				if (col.isTrigger && !EngineHost.PhysicsSettings.queriesHitTriggers)
				{
					continue;
				}
				float t;
				col.Cache();
				if (Sweep(col, origin, radius, dir, best, out t))
				{
					Vector3 centre = origin + dir * t;
					Vector3 closest;
					col.Distance(centre, out closest);
					Vector3 n = centre - closest;
					float nl = (float)Math.Sqrt(Dot(n, n));
					best = t;
					found = true;
					hitInfo = new RaycastHit { point = closest, normal = nl > 0f ? n * (1f / nl) : dir * -1f, distance = t, collider = col };
				}
			}
			return found;
		}

		static bool Sweep(Collider col, Vector3 o, float r, Vector3 dir, float maxT, out float t)
		{
			t = 0f;
			if (col.axes == null)
			{
				Vector3 m = o - col.wc;
				float rr = col.half[0] + r;
				float c = Dot(m, m) - rr * rr;
				if (c <= 0f)
				{
					return false;
				}
				float b = Dot(m, dir);
				float disc = b * b - c;
				if (b > 0f || disc < 0f)
				{
					return false;
				}
				t = -b - (float)Math.Sqrt(disc);
				return t <= maxT;
			}
			// Conservative advancement: the shape is convex, so stepping by the free distance
			// never passes through it, and a growing distance means it is missed.
			Vector3 unused;
			float prev = col.Distance(o, out unused) - r;
			if (prev <= 0f)
			{
				return false;
			}
			// Box hits stop once within 1e-4 of the surface, after at most 200 steps. So the
			// distance can fall slightly short, and a grazing ray that needs more steps is
			// reported as a miss. Unity's cast gives the exact contact.
			for (int i = 0; i < 200 && t <= maxT; i++)
			{
				if (prev < 1e-4f)
				{
					return true;
				}
				t += prev;
				float d = col.Distance(o + dir * t, out unused) - r;
				if (d > prev)
				{
					return false;
				}
				prev = d;
			}
			return false;
		}

		// Both shapes cached.
		internal static bool Overlap(Collider a, Collider b)
		{
			Vector3 unused;
			if (a.axes == null)
			{
				return b.Distance(a.wc, out unused) < a.half[0];
			}
			if (b.axes == null)
			{
				return a.Distance(b.wc, out unused) < b.half[0];
			}
			// Separating-axis test of two oriented boxes.
			Vector3[] ax = a.axes, bx = b.axes;
			float[] ha = a.half, hb = b.half;
			List<Vector3> tests = new List<Vector3>(ax);
			tests.AddRange(bx);
			foreach (Vector3 u in ax)
			{
				foreach (Vector3 v in bx)
				{
					tests.Add(new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x));
				}
			}
			Vector3 d = b.wc - a.wc;
			foreach (Vector3 axis in tests)
			{
				if (Dot(axis, axis) < 1e-8f)
				{
					continue;
				}
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += ha[i] * Math.Abs(Dot(ax[i], axis));
					rb += hb[i] * Math.Abs(Dot(bx[i], axis));
				}
				if (Math.Abs(Dot(d, axis)) >= ra + rb)
				{
					return false;
				}
			}
			return true;
		}
	}
}

namespace EngineHost
{
	using UnityEngine;

	// The project's physics settings the game assumes: which layers collide, whether casts hit triggers.
	public static class PhysicsSettings
	{
		static readonly bool[,] ignored = new bool[32, 32];
		public static bool queriesHitTriggers = true;

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignored[layer1, layer2];
		}
	}

	public static partial class Loop
	{
		struct Contact : IEquatable<Contact>
		{
			public Collider a, b;
			public bool trigger;

			public bool Equals(Contact o)
			{
				return trigger == o.trigger && ((ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)));
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b) ^ (trigger ? 1 : 0);
			}
		}

		static HashSet<Contact> contacts = new HashSet<Contact>();

		static partial void PhysicsStep(float dt)
		{
			if (dt <= 0f)
			{
				return;
			}
			foreach (Rigidbody rb in new List<Rigidbody>(Registry.All<Rigidbody>()))
			{
				if (rb.gameObject.activeInHierarchy)
				{
					rb.Step(dt);
				}
			}
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Registry.All<Collider>())
			{
				if (c.Live)
				{
					c.Cache();
					live.Add(c);
				}
			}
			// Sweep along x over bounding spheres; only pairs whose spheres meet are tested.
			live.Sort((p, q) => (p.wc.x - p.Bound).CompareTo(q.wc.x - q.Bound));
			Rigidbody[] bodies = live.ConvertAll(c => c.Body).ToArray();
			int[] layers = live.ConvertAll(c => c.gameObject.layer).ToArray();
			HashSet<Contact> now = new HashSet<Contact>();
			List<Contact> events = new List<Contact>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider a = live[i];
				for (int j = i + 1; j < live.Count && live[j].wc.x - live[j].Bound <= a.wc.x + a.Bound; j++)
				{
					Collider b = live[j];
					Vector3 d = b.wc - a.wc;
					float reach = a.Bound + b.Bound;
					if (Physics.Dot(d, d) > reach * reach)
					{
						continue;
					}
					// Parts of one object or of one body do not touch each other.
					if (ReferenceEquals(a.gameObject, b.gameObject) || (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])))
					{
						continue;
					}
					// Any two overlapping colliders get events here, even when neither has a
					// Rigidbody; Unity sends no collision or trigger messages for a pair without
					// one.
					if (PhysicsSettings.GetIgnoreLayerCollision(layers[i], layers[j]) || !Physics.Overlap(a, b))
					{
						continue;
					}
					Contact c = new Contact { a = a, b = b, trigger = a.isTrigger || b.isTrigger };
					now.Add(c);
					events.Add(c);
				}
			}
			foreach (Contact c in events)
			{
				bool entered = !contacts.Contains(c);
				if (c.trigger)
				{
					if (entered)
					{
						Notify(c.a, "OnTriggerEnter", c.b);
						Notify(c.b, "OnTriggerEnter", c.a);
					}
					Notify(c.a, "OnTriggerStay", c.b);
					Notify(c.b, "OnTriggerStay", c.a);
				}
				else if (entered)
				{
					Notify(c.a, "OnCollisionEnter", new Collision(c.b));
					Notify(c.b, "OnCollisionEnter", new Collision(c.a));
				}
			}
			// Pairs that stop overlapping are simply dropped, so OnTriggerExit, OnCollisionStay
			// and OnCollisionExit are never sent, whereas Unity sends them.
			contacts = now;
		}

		// Sent to the collider's object and, when they differ, to its Rigidbody's object.
		static void Notify(Collider self, string message, object arg)
		{
			Messages.Send(self.gameObject, message, arg);
			Rigidbody rb = self.Body;
			if (rb != null && rb.gameObject != self.gameObject)
			{
				Messages.Send(rb.gameObject, message, arg);
			}
		}
	}
}
