/*
 * Damages the player by particle proximity. Each LateUpdate tests every particle against the
 * player's position and squared hit radius. The first hit in a frame applies the damage once and
 * plays the hit explosion. Every particle that hits has its energy zeroed so it dies. When no
 * particles remain the object deactivates. Awake creates the explosion instance and removes
 * WorldParticleCollider.
 */
using System;

[System.Serializable]
public class particle_damage : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject particle_explosion;
	public ExplosionBase explosion_hit;
	public float damage;
	UnityEngine.ParticleEmitter m_particle_emitter;
	
	public virtual void Awake()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		m_particle_emitter = ((UnityEngine.Component)this).particleEmitter;
		UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)this).gameObject.GetComponent("WorldParticleCollider"));
	}
	
	public virtual void LateUpdate()
	{
		// A zero deltaTime, as when time is paused, skips both the damage checks and the
		// deactivation.
		if (UnityEngine.Time.deltaTime == 0)
		{
			return;
		}
		bool need_update = false;
		UnityEngine.Particle[] parts = m_particle_emitter.particles;
		if (UnityScript.Lang.Extensions.get_length((System.Array)parts) == 0)
		{
			((UnityEngine.Component)this).gameObject.SetActive(false);
			return;
		}
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)parts); i++)
			{
				if ((player_controller.s_player_pos - parts[i].position).sqrMagnitude < player_controller.s_player_hit_radius_sq)
				{
					if (!need_update)
					{
						need_update = true;
						player_controller.s_instance.OnDamage(damage);
						if ((bool)(UnityEngine.Object)explosion_hit)
						{
							explosion_hit.OnExplosion(player_controller.s_player_pos);
						}
					}
					parts[i].energy = (float)0;
				}
			}
		}
		if (need_update)
		{
			// The edited particles are written back only when at least one was zeroed.
			m_particle_emitter.particles = parts;
		}
	}
	
	public virtual void Main()
	{
	}
}
