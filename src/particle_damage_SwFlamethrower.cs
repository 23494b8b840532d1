/*
 * Sends its damage as OnDamage to each object its particles collide with; objects without a
 * receiver ignore it.
 */
using System;

[System.Serializable]
public class particle_damage_SwFlamethrower : UnityEngine.MonoBehaviour
{
	public float damage;
	
	public virtual void OnParticleCollision(UnityEngine.GameObject other)
	{
		other.SendMessage("OnDamage", damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Main()
	{
	}
}
