/*
 * Draws a stretched particle from the weapon to each enemy in range and damages each one every
 * frame. Awake caches the emitter and renderer and sizes the target array. Start emits one
 * particle per target slot and keeps the resulting array, and LateUpdate does nothing until that
 * array exists. OnEnableShooting and OnDisableShooting switch the component on and off, which
 * starts or stops LateUpdate.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponDischarge : MonoBehaviour
{
	public GameObject	particle_discharge;
	public int			max_target_cnt = 10;
	public float		max_range = 50.0f;
	public float		damage = 1.0f;
	public destroyable	destroyable_ptr;
	public float		damage_delay = 1.0f;
	public bool			target_player_height;
	public bool			damage_projected;
	public Transform	linked_transform;
	
	public ExplosionBase	explosion_hit;

	// PRIVATE MEMBERS
	private ParticleRenderer			m_particle_renderer;
	private Particle[]					m_particles;

	private Transform m_transform;
	private ParticleEmitter	m_particle_emitter;
	private float	m_inv_particle_size = 1.0f;
	
	private float	m_damage_timer = 0.0f;
	private static Ray s_bullet_ray;
	
	// Targets
	private Transform[]	m_targets_list;
	private int			m_targets_cnt = 0;
	private static RaycastHit s_raycast_hit;
	
	public virtual void Awake()
	{
		m_transform			= transform;
		m_particle_emitter	= particleEmitter;
		m_particle_renderer	= gameObject.GetComponent("ParticleRenderer") as ParticleRenderer;
		
		// Falls back to 1 when maxSize is 0, so the reciprocal never divides by zero.
		m_inv_particle_size	= (m_particle_emitter.maxSize == 0)? 1.0f : 1.0f / m_particle_emitter.maxSize;
		
		// Sized once here, so changing max_target_cnt later does not grow the array.
		m_targets_list = new Transform[max_target_cnt];
	}
	
	public virtual void Start()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
			
		m_particle_emitter.Emit(max_target_cnt);				
		m_particle_renderer.lengthScale = 0.1f * max_range;
		
		m_particles = m_particle_emitter.particles;
		m_damage_timer = damage_delay;
	}
	
	public virtual void OnEnableShooting()
	{
		enabled = true;
	}
	
	public virtual void OnDisableShooting()
	{
		enabled = false;
	}
		
	public virtual void LateUpdate()
	{
		m_transform.position = !linked_transform ? player_controller.s_player_transform.position : linked_transform.position;
		
		// The returned count is treated as how many leading entries of m_targets_list are valid
		// this frame.
		m_targets_cnt = globals.s_instance.GetEnemiesInRange(eActiveEnemyType.AET_ENEMY_ALL, m_transform, m_targets_list, max_range);

		if (m_particles == null)
			return;
		
		if (m_targets_cnt == 0)
			m_particle_renderer.enabled = false;
		else
		{
			m_particle_renderer.enabled = true;
			
			Vector3 weapon_pos = m_transform.position;
			
			for (int i = 0; i < m_particles.Length; i++)
			{	
				if (i < m_targets_cnt)
				{	
					Vector3 dir = (weapon_pos - m_targets_list[i].position).normalized;
						
					m_particles[i].position = weapon_pos;
					m_particles[i].velocity = dir * 0.01f;
					// Size is the distance divided by a tenth of max_range: a target 25 away with
					// max_range 50 gives size 5.
					m_particles[i].size = (weapon_pos - m_targets_list[i].position).magnitude / (max_range * 0.1f);
					// Energy cycles from 0 to 1 twice per second.
					m_particles[i].energy = Mathf.Repeat(2.0f * Time.time, 1.0f);
					
					// Damage
					m_targets_list[i].SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
					
					// Damage is per second because it is scaled by deltaTime, and it is sent every
					// frame; the hit explosion also fires every frame for each target.
					if (explosion_hit)
						explosion_hit.OnExplosion(m_targets_list[i].position);
				}
				else
					m_particles[i].size = 0;
			}
						
			// Edits take effect only once the array is assigned back to the emitter.
			m_particle_emitter.particles = m_particles;
		}
	}
}
