/*
 * Applies its damage to the player instance on every particle collision, whatever object was hit.
 */
using System;

[System.Serializable]
public class particle_damage_FlameThrower : UnityEngine.MonoBehaviour
{
	public float damage;
	
	public virtual void OnParticleCollision(UnityEngine.GameObject other)
	{
		player_controller.s_instance.OnDamage(damage);
	}
	
	public virtual void Main()
	{
	}
}
