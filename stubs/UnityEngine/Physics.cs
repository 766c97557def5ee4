// Stand-in for the Unity engine (the game's host): physics over axis-aligned boxes. Colliders with
// layers and masks, raycasts and overlaps, trigger messages once per fixed step, CharacterController
// moves that stop at solid boxes, and Rigidbody velocity with gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
		public float moveLength { get; internal set; }
	}

	public abstract class Collider : Component
	{
		bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool isTrigger { get; set; }
		public abstract Bounds bounds { get; }
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal bool Live { get { return !destroyed && enabledFlag && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Tests the ray against the world-aligned bounding box, not the collider's own shape as
		/// Unity does. So a rotated box is hit wherever its bounds stick out.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			float d;
			if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hit = Physics.MakeHit(this, ray, d);
			return true;
		}
		protected static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 half = Vector3.Scale(size * 0.5f, t.lossyScale);
			Quaternion r = t.rotation;
			Vector3 c = t.TransformPoint(center);
			Vector3 ext = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = Vector3.zero; axis[i] = 1f;
				Vector3 a = r * axis;
				ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)) * Math.Abs(half[i]);
			}
			return new Bounds(c, ext * 2f);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return BoxBounds(transform, center, size); } }
	}

	/// <summary>A box of its radius and height that moves until it meets a solid box.</summary>
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center = Vector3.zero;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		public override Bounds bounds { get { return BoxBounds(transform, center, new Vector3(radius * 2f, height, radius * 2f)); } }

		/// <summary>
		/// Moves along y, then x, then z, and each axis stops at the nearest solid box. There is no
		/// sliding, step offset or slope limit as in Unity's capsule controller, so a low step
		/// blocks a sideways move instead of being climbed.
		/// </summary>
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			Vector3 start = transform.position;
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			int[] order = { 1, 0, 2 };
			foreach (int axis in order)
			{
				float d = motion[axis];
				if (d == 0) continue;
				Collider blocker;
				float allowed = Physics.Sweep(this, bounds, axis, d, out blocker);
				Vector3 step = Vector3.zero; step[axis] = allowed;
				transform.position += step;
				if (blocker != null)
				{
					if (axis == 1) flags |= d < 0 ? CollisionFlags.Below : CollisionFlags.Above;
					else flags |= CollisionFlags.Sides;
					Vector3 n = Vector3.zero; n[axis] = d < 0 ? 1f : -1f;
					hits.Add(new ControllerColliderHit { controller = this, collider = blocker, normal = n, point = bounds.ClosestPoint(blocker.bounds.center), moveDirection = motion.normalized, moveLength = motion.magnitude });
				}
			}
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			foreach (ControllerColliderHit h in hits) gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity = true;
		public bool isKinematic;
		public float mass = 1f;
		public float drag;
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		/// <summary>
		/// Sweeps only the collider on the body's own object, and a blocked axis just loses its
		/// velocity, with no rotation, bounce or friction. Unity also counts colliders on child
		/// objects and resolves contacts physically.
		/// </summary>
		internal void Step(float dt)
		{
			if (isKinematic || destroyed || !gameObject.activeInHierarchy) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0) velocity *= Math.Max(0f, 1f - drag * dt);
			Collider own = GetComponent<Collider>();
			Vector3 v = velocity;
			for (int axis = 0; axis < 3; axis++)
			{
				float d = v[axis] * dt;
				if (d == 0) continue;
				Collider blocker = null;
				float allowed = own != null && own.Live && !own.isTrigger ? Physics.Sweep(own, own.bounds, axis, d, out blocker) : d;
				Vector3 step = Vector3.zero; step[axis] = allowed;
				transform.position += step;
				if (blocker != null) v[axis] = 0f;
			}
			velocity = v;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<Tuple<Collider, Collider>> ignoredPairs = new HashSet<Tuple<Collider, Collider>>();
		static readonly bool[,] ignoredLayers = new bool[32, 32];
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();
		const float Skin = 1e-4f;

		internal static void Reset() { ignoredPairs.Clear(); touching.Clear(); Array.Clear(ignoredLayers, 0, ignoredLayers.Length); gravity = new Vector3(0, -9.81f, 0); }

		static IEnumerable<Collider> Colliders()
		{
			foreach (Object o in Engine.FindObjects(typeof(Collider)).ToList())
			{
				Collider c = (Collider)o;
				if (c.Live) yield return c;
			}
		}

		public static void IgnoreCollision(Collider a, Collider b) { IgnoreCollision(a, b, true); }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (ignore) { ignoredPairs.Add(Tuple.Create(a, b)); ignoredPairs.Add(Tuple.Create(b, a)); }
			else { ignoredPairs.Remove(Tuple.Create(a, b)); ignoredPairs.Remove(Tuple.Create(b, a)); }
		}
		public static bool GetIgnoreLayerCollision(int a, int b) { return ignoredLayers[a, b] || ProjectSettings.ignored[a, b]; }

		internal static bool Collides(Collider a, Collider b)
		{
			if (a == b || ignoredPairs.Contains(Tuple.Create(a, b))) return false;
			if (a.transform.IsChildOf(b.transform.root) && a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) return false;
			return !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
		}

		static bool Overlap(Bounds a, Bounds b, int skipAxis)
		{
			for (int i = 0; i < 3; i++)
				if (i != skipAxis && (a.max[i] <= b.min[i] + Skin || a.min[i] >= b.max[i] - Skin)) return false;
			return true;
		}

		/// <summary>How far a box may move along one axis before it meets a solid collider.</summary>
		internal static float Sweep(Collider self, Bounds box, int axis, float d, out Collider blocker)
		{
			blocker = null;
			float allowed = d;
			foreach (Collider c in Colliders())
			{
				if (c.isTrigger || !Collides(self, c)) continue;
				Bounds b = c.bounds;
				if (!Overlap(box, b, axis)) continue;
				if (d > 0)
				{
					float gap = b.min[axis] - box.max[axis];
					if (gap >= -Skin && gap < allowed) { allowed = Math.Max(0f, gap); blocker = c; }
				}
				else
				{
					float gap = b.max[axis] - box.min[axis];
					if (gap <= Skin && gap > allowed) { allowed = Math.Min(0f, gap); blocker = c; }
				}
			}
			return allowed;
		}

		internal static RaycastHit MakeHit(Collider c, Ray ray, float d)
		{
			Vector3 p = ray.GetPoint(d);
			Bounds b = c.bounds;
			Vector3 n = Vector3.zero;
			float best = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float lo = Math.Abs(p[i] - b.min[i]), hi = Math.Abs(p[i] - b.max[i]);
				if (lo < best) { best = lo; n = Vector3.zero; n[i] = -1f; }
				if (hi < best) { best = hi; n = Vector3.zero; n[i] = 1f; }
			}
			return new RaycastHit { point = p, normal = n, distance = d, collider = c };
		}

		/// <summary>
		/// Hits are found on bounding boxes rather than on the colliders' shapes as in Unity.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				// As in Unity, a ray that starts inside a collider does not detect it.
				if (Overlap(new Bounds(ray.origin, Vector3.zero), c.bounds, -1)) continue;
				float d;
				if (c.bounds.IntersectRay(ray, out d) && d <= distance) hits.Add(MakeHit(c, ray, d));
			}
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), distance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hit, distance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, out hit, (end - start).magnitude, layerMask);
		}
		/// <summary>
		/// Measures the distance to each collider's bounding box. So it can return colliders whose
		/// real shape lies outside the sphere, unlike Unity.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		/// <summary>One fixed step: bodies move, then trigger messages for the boxes that overlap.</summary>
		internal static void Step()
		{
			foreach (Object o in Engine.FindObjects(typeof(Rigidbody)).ToList()) ((Rigidbody)o).Step(Time.fixedDeltaTime);
			List<Collider> all = Colliders().ToList();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (!Moves(a) && !Moves(b)) continue;
					if (a.gameObject == b.gameObject || !Collides(a, b)) continue;
					if (Overlap(a.bounds, b.bounds, -1)) now.Add(Tuple.Create(a, b));
				}
			// Only trigger messages are sent here. Unity also sends OnCollisionEnter,
			// OnCollisionStay and OnCollisionExit for solid contacts.
			foreach (Tuple<Collider, Collider> p in now)
			{
				string msg = touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.Item1, msg, p.Item2);
				Send(p.Item2, msg, p.Item1);
			}
			foreach (Tuple<Collider, Collider> p in touching)
				if (!now.Contains(p) && p.Item1.Live && p.Item2.Live)
				{
					Send(p.Item1, "OnTriggerExit", p.Item2);
					Send(p.Item2, "OnTriggerExit", p.Item1);
				}
			touching = now;
		}

		static bool Moves(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }

		static void Send(Collider to, string msg, Collider other)
		{
			if (!to.Live || !other.Live) return;
			to.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
