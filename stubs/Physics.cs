// Stand-in for the Unity engine's physics (UnityEngine.Physics, Collider, BoxCollider,
// MeshCollider, Rigidbody, RaycastHit, Collision): boxes only, gravity and forces on bodies,
// raycasts, and enter/exit messages for pairs that start or stop overlapping. No contact
// resolution and no rotation from torque. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collider : Component
	{
		static int count;
		internal int id = ++count;
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void ResetCopy() { base.ResetCopy(); id = ++count; }
		internal bool Live { get { return !destroyed && !isPrefab && enabled && gameObject.activeInHierarchy; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		// The world box around the collider's box after position, rotation and scale.
		public Bounds bounds
		{
			// Computed whatever the state, while Unity gives an empty box for a disabled collider
			// or an inactive object.
			get
			{
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(corner);
					lo = new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
					hi = new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Physics.Cast(ray, maxDistance, ~0, out hitInfo, new[] { this });
		}
	}

	public class BoxCollider : Collider { }

	/// <summary>
	/// Treated as a box from center and size here, while Unity's MeshCollider is tested against its
	/// mesh.
	/// </summary>
	public class MeshCollider : Collider { public bool convex; }

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 centerOfMass;
		internal Vector3 force;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: force += f / mass; break;
				case ForceMode.Acceleration: force += f; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				case ForceMode.VelocityChange: velocity += f; break;
			}
		}
		// The linear part only: this stand-in does not turn bodies.
		public void AddForceAtPosition(Vector3 f, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(f, mode); }
		/// <summary>
		/// Gives the body's linear velocity at every point, while Unity adds the part that comes
		/// from the body's spin about its centre of mass.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity; }
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		// As in Unity: the body's transform when the collider has one, else the collider's.
		public Transform transform { get { return collider == null ? null : collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~(1 << 2);
		internal static readonly HashSet<Tuple<Collider, Collider>> pairs = new HashSet<Tuple<Collider, Collider>>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(new Ray(origin, direction), maxDistance, layerMask, out hitInfo, EngineLoop.colliders);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Cast(ray, maxDistance, layerMask, out hitInfo, EngineLoop.colliders);
		}

		// The nearest box the ray enters within the distance, triggers too, skipping any box that
		// holds the ray's start.
		internal static bool Cast(Ray ray, float maxDistance, int layerMask, out RaycastHit hitInfo, IEnumerable<Collider> candidates)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in candidates.ToArray())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (b.Contains(ray.origin)) continue;
				float tMin = 0, tMax = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int a = 0; a < 3 && !miss; a++)
				{
					float o = ray.origin[a], d = ray.direction[a], lo = b.min[a], hi = b.max[a];
					if (Math.Abs(d) < 1e-9f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tMin) { tMin = t1; axis = a; }
					tMax = Math.Min(tMax, t2);
					miss = tMin > tMax;
				}
				if (miss || axis < 0 || tMin > maxDistance || tMin >= best) continue;
				best = tMin;
				Vector3 n = Vector3.zero;
				n[axis] = ray.direction[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit { point = ray.origin + ray.direction * tMin, normal = n, distance = tMin, collider = c };
			}
			return hitInfo.collider != null;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			const float touch = 1e-4f;
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] - touch || b.min[i] >= a.max[i] - touch) return false;
			return true;
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in EngineLoop.bodies.ToArray())
			{
				if (rb.destroyed || rb.isPrefab || rb.isKinematic || !rb.gameObject.activeInHierarchy) { rb.force = Vector3.zero; continue; }
				rb.velocity += (rb.useGravity ? gravity : Vector3.zero) * dt + rb.force * dt;
				rb.force = Vector3.zero;
				rb.position += rb.velocity * dt;
			}
			Collider[] live = EngineLoop.colliders.Where(c => c.Live).OrderBy(c => c.id).ToArray();
			Bounds[] box = live.Select(c => c.bounds).ToArray();
			Rigidbody[] body = live.Select(c => c.attachedRigidbody).ToArray();
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
					if ((body[i] != null || body[j] != null) && !ReferenceEquals(body[i], body[j]) && Overlap(box[i], box[j]))
						now.Add(Tuple.Create(live[i], live[j]));
			foreach (var p in now.Where(p => !pairs.Contains(p)).ToArray()) Notify(p, "Enter");
			foreach (var p in pairs.Where(p => !now.Contains(p)).ToArray())
				if (p.Item1.Live && p.Item2.Live) Notify(p, "Exit");
			pairs.Clear();
			pairs.UnionWith(now);
		}

		static void Notify(Tuple<Collider, Collider> p, string phase)
		{
			bool trigger = p.Item1.isTrigger || p.Item2.isTrigger;
			Deliver(p.Item1, p.Item2, trigger, phase);
			Deliver(p.Item2, p.Item1, trigger, phase);
		}

		// As in Unity, the message goes to the collider's object and to its body's object, disabled
		// behaviours included.
		static void Deliver(Collider self, Collider other, bool trigger, string phase)
		{
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			object arg = trigger ? (object)other : new Collision { collider = other };
			foreach (GameObject g in targets)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour && ((Behaviour)c).awoken && !c.destroyed && !g.destroyed)
						EngineLoop.Send(c, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
		}
	}
}
