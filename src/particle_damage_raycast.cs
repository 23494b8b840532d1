/*
 * Gives particles hit detection by raycasting. Each LateUpdate casts from every particle along its
 * velocity, for the distance it moves this frame, against the collides_with layers. On a hit it
 * may kill the particle, and it plays the explosion 2 units above the point. It then places a
 * decal, records the point in the shared static hit, moves the volumetric explosion there, and
 * sends OnDamage to the struck collider.
 */
using System;

[System.Serializable]
public class particle_damage_raycast : UnityEngine.MonoBehaviour
{
	public ExplosionBase explosion_hit;
	public float damage;
	public UnityEngine.LayerMask collides_with;
	public bool stop_on_hit = true;
	public ExplosionVolumetric explosion_volumetric;
	UnityEngine.ParticleEmitter m_particle_emitter;
	/// <summary>
	/// Replaced in Awake by the collides_with layer mask.
	/// </summary>
	int m_collision_mask = 335544833;
	UnityEngine.Transform m_explosion_volumetric_trans;
	[System.NonSerialized]
	public static ExplosionVolumetric s_explosion_volumetric;
	[System.NonSerialized]
	public static UnityEngine.RaycastHit s_last_raycast_hit;
	
	public virtual void Awake()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		m_collision_mask = collides_with.value;
		m_particle_emitter = ((UnityEngine.Component)this).particleEmitter;
		UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)this).gameObject.GetComponent("WorldParticleCollider"));
		if ((bool)(UnityEngine.Object)explosion_volumetric)
		{
			m_explosion_volumetric_trans = ((UnityEngine.Component)explosion_volumetric).transform;
			s_explosion_volumetric = explosion_volumetric;
		}
	}
	
	public virtual void LateUpdate()
	{
		if (UnityEngine.Time.deltaTime == 0)
		{
			return;
		}
		bool need_update = false;
		UnityEngine.Particle[] parts = m_particle_emitter.particles;
		UnityEngine.Ray ray = default(UnityEngine.Ray);
		UnityEngine.RaycastHit hit = default(UnityEngine.RaycastHit);
		// Reset every frame so the point stays zero when no particle hits. The point of the last
		// hit in the loop is the one kept.
		s_last_raycast_hit.point = UnityEngine.Vector3.zero;
		{
			for (int i = 0; i < UnityScript.Lang.Extensions.get_length((System.Array)parts); i++)
			{
				// The ray covers one frame of travel. Example: a speed of 50 at a deltaTime of
				// 0.02 casts a ray 1 unit long.
				if (UnityEngine.Physics.Raycast(parts[i].position, parts[i].velocity.normalized, out hit, (parts[i].velocity * UnityEngine.Time.deltaTime).magnitude, m_collision_mask))
				{
					if (stop_on_hit)
					{
						parts[i].energy = (float)0;
						need_update = true;
					}
					if ((bool)(UnityEngine.Object)explosion_hit)
					{
						explosion_hit.OnExplosion(hit.point + new UnityEngine.Vector3((float)0, 2f, (float)0));
					}
					DecalSet.DecalCast(hit, damage);
					s_last_raycast_hit.point = hit.point;
					if ((bool)(UnityEngine.Object)m_explosion_volumetric_trans)
					{
						m_explosion_volumetric_trans.position = hit.point;
					}
					// SendMessage calls its receivers before returning. Receivers therefore see
					// SW_TAIL_GUNNER as the weapon type, and code after this loop sees SW_NONE
					// again.
					PlayerSpecialWeapon.s_damage_weapon_type = eSpecialWeaponType.SW_TAIL_GUNNER;
					((UnityEngine.Component)hit.collider).gameObject.SendMessage("OnDamage", damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
					PlayerSpecialWeapon.s_damage_weapon_type = eSpecialWeaponType.SW_NONE;
				}
			}
		}
		if (need_update)
		{
			m_particle_emitter.particles = parts;
		}
	}
	
	public virtual void Main()
	{
	}
}
