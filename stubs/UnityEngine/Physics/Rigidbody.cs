// Stand-in for UnityEngine's Rigidbody (the engine is not here): it keeps its values; with no solver, a free body's velocity
// (and gravity) moves its transform each fixed step. Called members only.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public enum RigidbodyInterpolation { None = 0, Interpolate = 1 }

	public class Rigidbody : Component
	{
		// Unity's default cap on spin, in radians per second.
		const float k_max_angular_velocity = 7f;
		float m_mass = 1f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyInterpolation interpolation;

		public float mass
		{
			get { return m_mass; }
			set { m_mass = Math.Max(value, 1e-7f); }
		}

		// Forces change the velocity at once (the step that would apply them is the next one anyway); a kinematic body ignores them.
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (!isKinematic)
				velocity += Change(force, mode);
		}

		// No inertia tensor: a torque turns the body as a force moves it, per unit of mass.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
				return;
			angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(torque, mode), k_max_angular_velocity);
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			AddTorque(transform.TransformDirection(torque), mode);
		}

		// Pushes away from the explosion (moved down by upwardsModifier), fading to nothing at radius; radius 0 reaches everywhere.
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 pos = transform.position;
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			float dist = Vector3.Distance(pos, explosionPosition);
			if (explosionRadius > 0f && dist > explosionRadius)
				return;
			float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
			Vector3 dir = pos - from;
			dir = dir.sqrMagnitude > 0f ? dir.normalized : Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}

		Vector3 Change(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * (Time.fixedDeltaTime / m_mass);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / m_mass;
				default: return f;
			}
		}

		// One fixed step for a free body: gravity, drag, then the transform moves and turns by the velocities.
		internal void Integrate(float dt)
		{
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1f - drag * dt);
			angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
			Transform t = transform;
			t.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0f)
				t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * t.rotation;
		}
	}
}
