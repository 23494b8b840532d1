// Stand-in for UnityEngine's Physics and RaycastHit (the engine is not here): no solver; the queries answer from the colliders in
// the level, and each fixed step moves free rigidbodies and sends the trigger messages. Called members only.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Vector3 m_point;
		Vector3 m_normal;
		float m_distance;
		Collider m_collider;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_collider = collider;
			m_point = point;
			m_normal = normal;
			m_distance = distance;
		}

		public Vector3 point
		{
			get { return m_point; }
			set { m_point = value; }
		}

		public Vector3 normal
		{
			get { return m_normal; }
			set { m_normal = value; }
		}

		public float distance
		{
			get { return m_distance; }
			set { m_distance = value; }
		}

		public Collider collider
		{
			get { return m_collider; }
		}

		public Transform transform
		{
			get { return (object)m_collider == null ? null : m_collider.transform; }
		}

		// The colliders here are primitive shapes, which have no texture coordinates.
		public Vector2 textureCoord2
		{
			get { return Vector2.zero; }
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = -1;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// ---- queries ----

		// Colliders that take part: enabled, on an active GameObject, on a layer in the mask.
		internal static List<Collider> LiveColliders(int layerMask)
		{
			List<Collider> res = new List<Collider>();
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << (go.layer & 31))) == 0)
					continue;
				foreach (Component c in go.m_components)
				{
					Collider col = c as Collider;
					if ((object)col != null && col.IsLive())
						res.Add(col);
				}
			}
			return res;
		}

		internal static bool HitShape(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			float d;
			Vector3 n;
			if (ray.direction.sqrMagnitude > 0f && c.RayShape(ray, out d, out n) && d <= maxDistance)
			{
				hit = new RaycastHit(c, ray.GetPoint(d), n, d);
				return true;
			}
			hit = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders(layerMask))
			{
				RaycastHit h;
				if (HitShape(c, ray, maxDistance, out h))
					hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		}

		// The nearest hit along the ray.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> res = LiveColliders(layerMask);
			res.RemoveAll(c => !c.OverlapsSphere(position, radius));
			return res.ToArray();
		}

		// ---- the fixed step ----

		class Pair
		{
			public Collider a;
			public Collider b;
		}

		static readonly Dictionary<long, Pair> s_touching = new Dictionary<long, Pair>();

		// Called by the player loop once per fixed step, after FixedUpdate.
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Joint> joints = new List<Joint>();
			foreach (GameObject go in Engine.AllGameObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					if (c.m_destroyed)
						continue;
					if (c is Collider && ((Collider)c).enabled)
						colliders.Add((Collider)c);
					else if (c is Rigidbody)
						bodies.Add((Rigidbody)c);
					else if (c is Joint)
						joints.Add((Joint)c);
				}
			}
			// A joint that may break under any load breaks now.
			foreach (Joint j in joints)
				if (j.Holds() && (j.breakForce <= 0f || j.breakTorque <= 0f))
				{
					j.m_broken = true;
					Object.Destroy(j);
				}
			foreach (Rigidbody rb in bodies)
				if (!rb.isKinematic && !HeldByJoint(rb))
					rb.Integrate(dt);
			StepTriggers(colliders);
		}

		static bool HeldByJoint(Rigidbody rb)
		{
			foreach (Component c in rb.gameObject.m_components)
			{
				Joint j = c as Joint;
				if ((object)j != null && j.Holds())
					return true;
			}
			return false;
		}

		// Trigger rule, kept plain: any two overlapping colliders of which at least one is a trigger, so the player's plane or a
		// bullet that flies into a trigger sends OnTriggerEnter even when the level gives neither a Rigidbody (Unity would also
		// ask for one). Colliders of one GameObject or of one Rigidbody do not meet. Overlap is the shapes' world bounds (a
		// sphere against a sphere or another shape is tested as a sphere). Exit is sent when they part; a collider that is
		// disabled, deactivated or destroyed leaves its pairs without a message.
		static void StepTriggers(List<Collider> colliders)
		{
			HashSet<long> now = new HashSet<long>();
			List<Pair> entered = new List<Pair>();
			List<Pair> stayed = new List<Pair>();
			for (int i = 0; i < colliders.Count; i++)
				for (int k = i + 1; k < colliders.Count; k++)
				{
					Collider a = colliders[i], b = colliders[k];
					if (!a.isTrigger && !b.isTrigger)
						continue;
					if ((object)a.gameObject == b.gameObject)
						continue;
					Rigidbody ra = a.attachedRigidbody;
					if ((object)ra != null && (object)ra == b.attachedRigidbody)
						continue;
					if (!Overlap(a, b))
						continue;
					long key = Key(a, b);
					now.Add(key);
					Pair p;
					if (s_touching.TryGetValue(key, out p))
						stayed.Add(p);
					else
					{
						p = new Pair { a = a, b = b };
						s_touching[key] = p;
						entered.Add(p);
					}
				}
			List<Pair> exited = new List<Pair>();
			foreach (KeyValuePair<long, Pair> kv in new List<KeyValuePair<long, Pair>>(s_touching))
				if (!now.Contains(kv.Key))
				{
					s_touching.Remove(kv.Key);
					if (kv.Value.a.IsLive() && kv.Value.b.IsLive())
						exited.Add(kv.Value);
				}
			foreach (Pair p in entered)
				SendPair(p, "OnTriggerEnter");
			foreach (Pair p in stayed)
				SendPair(p, "OnTriggerStay");
			foreach (Pair p in exited)
				SendPair(p, "OnTriggerExit");
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			if (x > y)
			{
				int t = x;
				x = y;
				y = t;
			}
			return ((long)x << 32) | (uint)y;
		}

		static bool Overlap(Collider a, Collider b)
		{
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if ((object)sa != null)
				return b.OverlapsSphere(sa.WorldCenter(), sa.WorldRadius());
			if ((object)sb != null)
				return a.OverlapsSphere(sb.WorldCenter(), sb.WorldRadius());
			return a.WorldBounds().Intersects(b.WorldBounds());
		}

		static void SendPair(Pair p, string message)
		{
			Send(p.a, p.b, message);
			Send(p.b, p.a, message);
		}

		// To every script on the collider's GameObject, and on its Rigidbody's GameObject when that is another one; as in Unity,
		// disabled scripts get trigger messages too.
		static void Send(Collider self, Collider other, string message)
		{
			if (self.m_destroyed || other.m_destroyed)
				return;
			SendTo(self.gameObject, other, message);
			Rigidbody rb = self.attachedRigidbody;
			if ((object)rb != null && (object)rb.gameObject != self.gameObject)
				SendTo(rb.gameObject, other, message);
		}

		static void SendTo(GameObject go, Collider other, string message)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && mb.m_awoken && !mb.m_destroyed && go.activeInHierarchy)
					Engine.Call(mb, message, other, true);
			}
		}
	}
}
