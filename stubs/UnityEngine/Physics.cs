// Stand-in for the Unity engine (UnityEngine): plain physics. Colliders are boxes and spheres
// taken as their world bounds; rays hit those bounds; triggers enter and exit when bounds
// meet. There is no dynamics simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Hit results, colliders, bodies and the Physics queries. A ray is tested against each enabled
	/// collider's world bounds box, and Step tracks which trigger pairs overlap from one call to
	/// the next.
	/// </summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}

	public class ControllerColliderHit
	{
		public Vector3 normal { get; set; }
	}

	public class PhysicMaterial : Object { public float bounciness, dynamicFriction, staticFriction; }

	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return transform.GetComponentInParent<Rigidbody>(); } }
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		/// <summary>World bounds of the local box under the object's pose.</summary>
		public Bounds bounds
		{
			get
			{
				var lb = LocalBounds;
				var m = transform.localToWorldMatrix;
				var b = new Bounds(m.MultiplyPoint3x4(lb.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(lb.center + Vector3.Scale(lb.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			if (!_enabled || !gameObject.activeInHierarchy || !bounds.IntersectRay(ray, out d) || d > distance) return false;
			var p = ray.GetPoint(d);
			var b = bounds;
			Vector3 n = Vector3.zero; float best = float.MaxValue;
			// The normal is the axis of the box face nearest the hit point, also for sphere
			// colliders; Unity returns the surface normal of the real shape.
			for (int i = 0; i < 3; i++)
			{
				float lo = Mathf.Abs(p[i] - b.min[i]), hi = Mathf.Abs(p[i] - b.max[i]);
				if (lo < best) { best = lo; n = Vector3.zero; n[i] = -1f; }
				if (hi < best) { best = hi; n = Vector3.zero; n[i] = 1f; }
			}
			hit = new RaycastHit { point = p, distance = d, collider = this, normal = n };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}
	public class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2f); } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool isKinematic { get; set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_touching = new HashSet<KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> All() { return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.enabled); }

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (var c in All())
			{
				// Triggers are always skipped; Unity by default lets raycasts hit triggers unless
				// queries are set to ignore them.
				if (c.isTrigger || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, distance) && (!found || h.distance < hit.distance)) { hit = h; found = true; }
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, DefaultRaycastLayers); }

		/// <summary>Sends OnTriggerEnter/OnTriggerExit when two colliders under different roots, one a trigger and
		/// one with a Rigidbody, start or stop meeting (bounds overlap). As in Unity each side hears it on its
		/// collider's object and, if elsewhere, on its Rigidbody's object.</summary>
		internal static void Step()
		{
			var all = All().Where(c => c.gameObject.activeInHierarchy).ToList();
			var bounds = all.Select(c => c.bounds).ToList();
			var body = all.Select(c => (bool)c.attachedRigidbody).ToList();
			var now = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger || !body[i] && !body[j] || a.transform.root == b.transform.root) continue;
					if (bounds[i].Intersects(bounds[j])) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			foreach (var p in now.Where(p => !s_touching.Contains(p)).ToList()) Send("OnTriggerEnter", p);
			foreach (var p in s_touching.Where(p => !now.Contains(p)).ToList()) Send("OnTriggerExit", p);
			s_touching.Clear();
			s_touching.UnionWith(now);
		}

		static void Send(string message, KeyValuePair<Collider, Collider> pair)
		{
			Tell(pair.Key, message, pair.Value);
			Tell(pair.Value, message, pair.Key);
		}

		static void Tell(Collider self, string message, Collider other)
		{
			if (!self || !other) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			var body = self.attachedRigidbody;
			if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}
}
