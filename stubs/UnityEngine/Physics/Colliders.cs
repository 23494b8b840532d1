// Stand-in for UnityEngine's colliders and PhysicMaterial (the engine is not here): world-space shapes for the queries, called members only.
using System;

namespace UnityEngine
{
	public class PhysicMaterial : Object
	{
	}

	// A collider is a shape in world space: its bounds, a ray test and a sphere test, answered from its transform.
	public class Collider : Component
	{
		bool m_enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public Rigidbody attachedRigidbody
		{
			get { return (object)gameObject == null ? null : gameObject.GetComponentInParent<Rigidbody>(); }
		}

		// This collider alone; a ray starting inside the shape does not hit it, as in Unity.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!IsLive())
				return false;
			return Physics.HitShape(this, ray, maxDistance, out hitInfo);
		}

		internal bool IsLive()
		{
			return !m_destroyed && m_enabled && (object)gameObject != null && gameObject.activeInHierarchy;
		}

		internal virtual Bounds WorldBounds()
		{
			return new Bounds(transform.position, Vector3.zero);
		}

		// The ray's direction is unit length; distance along it and the outward normal at the entry point.
		internal virtual bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			return RayBox(ray, WorldBounds(), out distance, out normal);
		}

		internal virtual bool OverlapsSphere(Vector3 center, float radius)
		{
			return WorldBounds().SqrDistance(center) <= radius * radius;
		}

		// The world box around a local box (center, size) of this transform.
		internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(transform.TransformPoint(center - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? -h.x : h.x, (i & 2) != 0 ? -h.y : h.y, (i & 4) != 0 ? -h.z : h.z)));
			return b;
		}

		internal float MaxScale()
		{
			Vector3 s = transform.lossyScale;
			return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		}

		// Slab test against an axis-aligned box; misses when the origin is inside or the box is behind.
		internal static bool RayBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
		{
			return Slab(ray.origin, ray.direction, box.min, box.max, out distance, out normal);
		}

		internal static bool Slab(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i];
				float t2 = (hi[i] - o[i]) / d[i];
				float s = -1f;
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
					s = 1f;
				}
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
					sign = s;
				}
				if (t2 < tmax)
					tmax = t2;
				if (tmin > tmax)
					return false;
			}
			if (axis < 0 || tmin < 0f)
				return false;
			distance = tmin;
			normal[axis] = sign;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter()
		{
			return transform.TransformPoint(center);
		}

		internal float WorldRadius()
		{
			return radius * MaxScale();
		}

		internal override Bounds WorldBounds()
		{
			float r = WorldRadius();
			return new Bounds(WorldCenter(), new Vector3(r, r, r) * 2f);
		}

		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = WorldCenter();
			float r = WorldRadius();
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float cc = Vector3.Dot(m, m) - r * r;
			if (cc <= 0f || b > 0f)
				return false;
			float disc = b * b - cc;
			if (disc < 0f)
				return false;
			distance = -b - (float)Math.Sqrt(disc);
			normal = r > 0f ? (ray.GetPoint(distance) - c) / r : -ray.direction;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			float s = WorldRadius() + r;
			return (WorldCenter() - c).sqrMagnitude <= s * s;
		}
	}

	// An oriented box: rays are tested in the box's own space, so a turned box answers with its own faces.
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			return LocalBoxToWorld(center, size);
		}

		internal override bool RayShape(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 lo = transform.InverseTransformPoint(ray.origin);
			Vector3 ld = transform.InverseTransformPoint(ray.origin + ray.direction) - lo;
			Vector3 h = size * 0.5f;
			Vector3 n;
			// The map to local space is affine, so the ray parameter is the same in both spaces.
			if (!Slab(lo, ld, center - h, center + h, out distance, out n))
			{
				normal = Vector3.zero;
				return false;
			}
			Vector3 s = transform.lossyScale;
			for (int i = 0; i < 3; i++)
				if (s[i] != 0f)
					n[i] /= s[i];
			normal = (transform.rotation * n).normalized;
			return true;
		}

		internal override bool OverlapsSphere(Vector3 c, float r)
		{
			Vector3 p = transform.InverseTransformPoint(c);
			Vector3 h = size * 0.5f;
			Vector3 q = Vector3.Min(Vector3.Max(p, center - h), center + h);
			return (transform.TransformPoint(q) - c).sqrMagnitude <= r * r;
		}
	}

	// Tested as its bounding box.
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		// The axis of the capsule: 0 x, 1 y, 2 z.
		public int direction = 1;

		internal override Bounds WorldBounds()
		{
			Vector3 size = new Vector3(radius, radius, radius) * 2f;
			if (direction >= 0 && direction < 3)
				size[direction] = Math.Max(height, radius * 2f);
			return LocalBoxToWorld(center, size);
		}
	}

	// A wheel: no suspension is simulated; for the queries it is a sphere of its radius.
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			float r = radius * MaxScale();
			return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
		}
	}
}
