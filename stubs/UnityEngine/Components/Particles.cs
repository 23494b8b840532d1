// Stand-in for UnityEngine's legacy particles (ParticleEmitter, ParticleRenderer, Particle) and ParticleSystem (the engine is not here):
// particles are kept, move and age with game time when they are looked at; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Particle
	{
		public Vector3 position;
		public Vector3 velocity;
		public float energy;
		public float size;
		public float rotation;
		public float angularVelocity;
		public Color color;
	}

	public class ParticleEmitter : Component
	{
		List<Particle> m_particles = new List<Particle>();
		int m_particles_owner;
		float m_last = Time.time;
		float m_emit_acc;
		bool m_enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public float angularVelocity, rndAngularVelocity;
		public bool rndRotation;
		public bool useWorldSpace = true;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		// A copy made by Instantiate starts with its own (copied) particles.
		List<Particle> P
		{
			get
			{
				if (m_particles_owner != GetInstanceID())
				{
					m_particles = new List<Particle>(m_particles);
					m_particles_owner = GetInstanceID();
				}
				return m_particles;
			}
		}

		// Ages and moves the particles by the game time passed since they were last looked at, and emits while emit is on.
		void Advance()
		{
			float now = Time.time;
			float dt = now - m_last;
			if (dt <= 0f)
				return;
			m_last = now;
			if ((object)gameObject == null || !gameObject.activeInHierarchy)
				return;
			List<Particle> ps = P;
			for (int i = ps.Count - 1; i >= 0; i--)
			{
				Particle p = ps[i];
				p.energy -= dt;
				if (p.energy <= 0f)
				{
					ps.RemoveAt(i);
					continue;
				}
				p.position += p.velocity * dt;
				p.rotation += p.angularVelocity * dt;
				ps[i] = p;
			}
			if (!emit || !m_enabled)
			{
				m_emit_acc = 0f;
				return;
			}
			float rate = Random.Range(minEmission, maxEmission);
			m_emit_acc += rate * Math.Min(dt, Math.Max(maxEnergy, 0.01f));
			int n = (int)m_emit_acc;
			m_emit_acc -= n;
			Emit(n);
		}

		public Particle[] particles
		{
			get { Advance(); return P.ToArray(); }
			set
			{
				Advance();
				m_particles = value == null ? new List<Particle>() : new List<Particle>(value);
				m_particles_owner = GetInstanceID();
				P.RemoveAll(p => p.energy <= 0f);
			}
		}

		public int particleCount
		{
			get { Advance(); return P.Count; }
		}

		public void ClearParticles()
		{
			P.Clear();
			m_last = Time.time;
		}

		// A burst of between minEmission and maxEmission particles.
		public void Emit()
		{
			Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission)));
		}

		public void Emit(int count)
		{
			Transform t = transform;
			for (int i = 0; i < count; i++)
			{
				Vector3 rnd = new Vector3(Random.Range(-1f, 1f) * rndVelocity.x, Random.Range(-1f, 1f) * rndVelocity.y, Random.Range(-1f, 1f) * rndVelocity.z);
				Vector3 vel = worldVelocity + t.TransformDirection(localVelocity) + rnd;
				Particle p = new Particle();
				p.position = useWorldSpace ? t.position : Vector3.zero;
				p.velocity = useWorldSpace ? vel : t.InverseTransformDirection(vel);
				p.energy = Random.Range(minEnergy, maxEnergy);
				p.size = Random.Range(minSize, maxSize);
				p.rotation = rndRotation ? Random.Range(0f, 360f) : 0f;
				p.angularVelocity = angularVelocity + Random.Range(-1f, 1f) * rndAngularVelocity;
				p.color = Color.white;
				P.Add(p);
			}
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
		{
			Emit(pos, velocity, size, energy, color, 0f, 0f);
		}

		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			Particle p = new Particle();
			p.position = pos;
			p.velocity = velocity;
			p.size = size;
			p.energy = energy;
			p.color = color;
			p.rotation = rotation;
			p.angularVelocity = angularVelocity;
			P.Add(p);
		}
	}

	public sealed class ParticleRenderer : Renderer
	{
		public float lengthScale = 2f;
		public float maxParticleSize = 0.25f;
	}

	public sealed class ParticleSystem : Component
	{
		List<float> m_ages = new List<float>();
		int m_ages_owner;
		float m_last = Time.time;
		float m_emit_acc;
		float m_time;
		bool m_playing = true;
		bool m_paused;
		public bool loop = true;
		public float duration = 5f;
		public float playbackSpeed = 1f;
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float startDelay;
		public float startLifetime = 5f;
		public int maxParticles = 1000;

		List<float> Ages
		{
			get
			{
				if (m_ages_owner != GetInstanceID())
				{
					m_ages = new List<float>(m_ages);
					m_ages_owner = GetInstanceID();
				}
				return m_ages;
			}
		}

		void Advance()
		{
			float now = Time.time;
			float dt = now - m_last;
			if (dt <= 0f)
				return;
			m_last = now;
			if (m_paused || (object)gameObject == null || !gameObject.activeInHierarchy)
				return;
			Step(dt * playbackSpeed);
		}

		// Ages the particles by dt and, while playing, emits at the emission rate until the duration ends (or forever when looping).
		void Step(float dt)
		{
			List<float> ages = Ages;
			for (int i = ages.Count - 1; i >= 0; i--)
			{
				ages[i] += dt;
				// Each particle's death is checked against the current startLifetime, so changing
				// startLifetime also changes when already living particles die, unlike Unity,
				// where each particle keeps the lifetime it was given when it was emitted.
				if (ages[i] >= startLifetime)
					ages.RemoveAt(i);
			}
			if (!m_playing)
				return;
			float before = m_time;
			m_time += dt;
			float emitting = loop ? dt : Math.Max(0f, Math.Min(m_time, duration + startDelay) - Math.Max(before, startDelay));
			if (loop && m_time < startDelay)
				emitting = 0f;
			if (enableEmission && emitting > 0f)
			{
				m_emit_acc += emissionRate * Math.Min(emitting, Math.Max(startLifetime, 0.01f));
				int n = (int)m_emit_acc;
				m_emit_acc -= n;
				Add(n);
			}
			if (!loop && m_time >= duration + startDelay)
				m_playing = false;
		}

		void Add(int n)
		{
			List<float> ages = Ages;
			for (int i = 0; i < n && ages.Count < maxParticles; i++)
				ages.Add(0f);
		}

		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> res = new List<ParticleSystem>();
			if (withChildren)
				res.AddRange(GetComponentsInChildren<ParticleSystem>(true));
			if (!res.Contains(this))
				res.Insert(0, this);
			return res;
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				ps.Ages.Clear();
			}
		}

		public void Emit(int count)
		{
			Advance();
			Add(count);
		}

		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				if (restart)
				{
					ps.Ages.Clear();
					ps.m_time = 0f;
					ps.m_emit_acc = 0f;
				}
				ps.m_playing = true;
				ps.m_paused = false;
				ps.Step(t * ps.playbackSpeed);
				ps.m_paused = true;
			}
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Advance();
				if ((ps.m_playing && !ps.m_paused) || ps.Ages.Count > 0)
					return true;
			}
			return false;
		}
	}
}
