/*
 * Keeps up to 100 corona records in a pool made in advance and shows each one as one particle of a
 * legacy particle emitter. Each record holds a source transform, a type index and a position.
 * AddCorona and RemoveCorona change the pool and then call PrepareParticles, which clears the
 * emitter, emits one particle per record and styles it from the inspector arrays by type. Awake
 * makes the latest instance the static singleton and builds the pool, so it must run before any
 * add or remove.
 */
using System;
using UnityEngine;
using VelvoNia.Helpers;

[Serializable]
public class CoronaParticler : MonoBehaviour {
	/// <summary>
	/// Indexed by each record's type, like corona_sizes; every _type passed to AddCorona must be a
	/// valid index into both arrays.
	/// </summary>
	public Color[] corona_colors;
	public float[] corona_sizes;

	CoronaData[] m_corona_data;
	ParticleRenderer m_particle_renderer;
	Particle[] m_particles;
	ParticleEmitter m_particle_emitter;
	Transform m_particle_transform;

	/// <summary>
	/// Number of live records: slots 0 to m_corona_cnt-1 are in use, and later slots are spare and
	/// hold stale data.
	/// </summary>
	int m_corona_cnt;

	#region STATIC
	[NonSerialized]
	public static CoronaParticler s_instance = null;
	
	public static void ClearStaticData() { s_instance = null; }
	#endregion

	public virtual void Awake() {
		s_instance = this;
		
		m_particle_emitter = particleEmitter;
		m_particle_transform = transform;
		
		// The capacity of 100 is the same limit that AddCorona checks.
		m_corona_data = new CoronaData[100];
		for (int i = 0; i < 100; ++i) m_corona_data[i] = new CoronaData();

		m_corona_cnt = 0;
	}

	public virtual void PrepareParticles() {
		// clears old ones and creates a new set
		m_particle_emitter.ClearParticles();

		// With no coronas the emitter stays empty, and m_particles keeps whatever array it held
		// before.
		if (m_corona_cnt == 0) return;

		// The particle array read back here is changed in the loop and then assigned back to the
		// emitter by AddCorona and RemoveCorona.
		m_particle_emitter.Emit(m_corona_cnt);
		m_particles = m_particle_emitter.particles;

		for (int i = 0; i < m_corona_cnt; ++i) {
			m_particles[i].position = m_corona_data[i].m_position;
			m_particles[i].energy = 0.5f;
			m_particles[i].size = corona_sizes[m_corona_data[i].m_type];
			m_particles[i].color = corona_colors[m_corona_data[i].m_type];
		}
	}
	
	public virtual void AddCorona(Transform _transform, Renderer _renderer, int _type) {
		// When all 100 slots are taken, the call is ignored without any signal.
		if (m_corona_cnt < 100) {
			m_corona_data[m_corona_cnt].m_transform = _transform;
			m_corona_data[m_corona_cnt].m_type = _type;
			// The position is the midpoint of the renderer's bounds centre and the transform's
			// pivot, e.g. centre (0,4,0) and pivot (0,0,0) give (0,2,0).
			m_corona_data[m_corona_cnt].m_position = (_renderer.bounds.center + _transform.position) * 0.5f;
			++m_corona_cnt;

			PrepareParticles();
			m_particle_emitter.particles = m_particles;
		}
	}
	
	public virtual void RemoveCorona(Transform _transform) {
		int corona_idx;
		// A linear search removes only the first record with this transform; an unknown transform
		// changes nothing.
		for (corona_idx = 0; corona_idx < m_corona_cnt; ++corona_idx) if (m_corona_data[corona_idx].m_transform == _transform) {
				--m_corona_cnt;

				// compress the array if the removed element isn't the last one
				if (corona_idx != m_corona_cnt) {
					// Swap-remove: the last record is copied into the freed slot, so record order
					// is not kept. E.g. with 3 records, removing index 0 moves record 2 into slot
					// 0 and leaves the count at 2.
					m_corona_data[corona_idx].m_transform = m_corona_data[m_corona_cnt].m_transform;
					m_corona_data[corona_idx].m_type = m_corona_data[m_corona_cnt].m_type;
					m_corona_data[corona_idx].m_position = m_corona_data[m_corona_cnt].m_position;
				}

				// prepare particles for the next step
				PrepareParticles();

				// apply new particles
				if (m_corona_cnt != 0) m_particle_emitter.particles = m_particles;
			
				// we're done with the element
				break;
			}
	}
	
	public virtual void Main() {}
}
