// Stand-in for Unity's engine (UnityEngine): plain physics. A collider is the axis-aligned box of its
// transform's position and world scale; rigidbodies are integrated each fixed step and rest on top of the
// solid colliders under them; triggers send OnTriggerEnter/OnTriggerExit; raycasts find the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		static int nextId;
		internal readonly int id = ++nextId;

		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// Bounds come only from the transform's position and world scale here; Unity takes them
		/// from the collider's own shape, size and centre.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform p = transform; p != null; p = p.parent)
				{
					Rigidbody rb = p.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal bool usable { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
	}

	/// <summary>
	/// Both torques are only stored here, while in Unity they drive and brake the wheel.
	/// </summary>
	public class WheelCollider : Collider
	{
		public float brakeTorque;
		public float motorTorque;
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 velocity;
		// radians per second about world axes
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		internal Vector3 acceleration;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: acceleration += force / mass; break;
				case ForceMode.Acceleration: acceleration += force; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static readonly HashSet<long> ignored = new HashSet<long>();
		static HashSet<long> touching = new HashSet<long>();
		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		static long Key(Collider a, Collider b)
		{
			int lo = Math.Min(a.id, b.id), hi = Math.Max(a.id, b.id);
			return ((long)lo << 32) | (uint)hi;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { ignored.Add(Key(collider1, collider2)); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			float best = float.PositiveInfinity;
			foreach (Collider c in Engine.colliders)
			{
				if (!c.usable || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue; // a ray that starts inside a collider does not hit it
				float t = b.RayEntry(ray);
				if (t < 0 || t > maxDistance || t >= best) continue;
				best = t;
				hitInfo.collider = c;
				hitInfo.distance = t;
				hitInfo.point = ray.GetPoint(t);
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Bodies here only fall and are lifted onto solid colliders below them, with no
		/// OnCollision messages; Unity resolves contacts in every direction, with friction and
		/// bounce, and sends collision messages.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in Engine.bodies.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				Vector3 accel = rb.acceleration + (rb.useGravity ? gravity : Vector3.zero);
				rb.acceleration = Vector3.zero;
				// Of the constraint flags, only FreezeAll has any effect here; Unity applies each
				// freeze-position and freeze-rotation flag.
				if (rb.constraints == RigidbodyConstraints.FreezeAll) continue;
				List<Collider> own = Engine.colliders.Where(c => c.usable && !c.isTrigger && c.attachedRigidbody == rb).ToList();
				float[] bottoms = own.Select(c => c.bounds.min.y).ToArray();
				rb.velocity += accel * dt;
				Transform t = rb.transform;
				t.position = t.position + rb.velocity * dt;
				float w = rb.angularVelocity.magnitude;
				if (w > 1e-7f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
				Rest(rb, own, bottoms);
			}
			Triggers();
		}

		// a body that comes down onto a solid collider stays on top of it
		static void Rest(Rigidbody rb, List<Collider> own, float[] bottoms)
		{
			float push = 0f;
			for (int i = 0; i < own.Count; i++)
			{
				Bounds b = own[i].bounds;
				foreach (Collider o in Engine.colliders)
				{
					if (!o.usable || o.isTrigger || o.attachedRigidbody == rb || ignored.Contains(Key(own[i], o))) continue;
					Bounds ob = o.bounds;
					if (!b.Intersects(ob) || bottoms[i] < ob.max.y - 0.02f) continue;
					push = Math.Max(push, ob.max.y - b.min.y);
				}
			}
			if (push <= 0f) return;
			rb.transform.position = rb.transform.position + new Vector3(0f, push, 0f);
			if (rb.velocity.y < 0f) rb.velocity.y = 0f;
		}

		static void Triggers()
		{
			List<Collider> live = Engine.colliders.Where(c => c.usable).ToList();
			Dictionary<Collider, Rigidbody> bodyOf = live.ToDictionary(c => c, c => c.attachedRigidbody);
			HashSet<long> now = new HashSet<long>();
			foreach (Collider a in live)
			{
				Rigidbody ra = bodyOf[a];
				if (ra == null) continue;
				Bounds ab = a.bounds;
				foreach (Collider b in live)
				{
					if (b == a || (!a.isTrigger && !b.isTrigger)) continue;
					Rigidbody rbb = bodyOf[b];
					if (rbb == ra) continue;
					long key = Key(a, b);
					if (now.Contains(key) || ignored.Contains(key) || !ab.Intersects(b.bounds)) continue;
					now.Add(key);
					pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
				}
			}
			HashSet<long> before = touching;
			touching = now;
			foreach (long key in now)
			{
				if (before.Contains(key)) continue;
				Send(pairs[key], "OnTriggerEnter");
			}
			foreach (long key in before)
			{
				if (now.Contains(key)) continue;
				KeyValuePair<Collider, Collider> p = pairs[key];
				pairs.Remove(key);
				if (p.Key.usable && p.Value.usable) Send(p, "OnTriggerExit");
			}
		}

		static void Send(KeyValuePair<Collider, Collider> p, string message)
		{
			if (p.Key.usable) Engine.Message(p.Key.gameObject, message, p.Value);
			if (p.Value.usable) Engine.Message(p.Value.gameObject, message, p.Key);
		}
	}
}
