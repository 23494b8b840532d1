/*
 * On each particle collision it plays the hit explosion at the struck object's position, when one
 * is set, then sends that object OnDamage with its damage.
 */
using System;

[System.Serializable]
public class particle_damage_player : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject particle_explosion;
	public ExplosionBase explosion_hit;
	public float damage;
	
	public virtual void OnParticleCollision(UnityEngine.GameObject other)
	{
		if ((bool)(UnityEngine.Object)explosion_hit)
		{
			explosion_hit.OnExplosion(other.transform.position);
		}
		other.SendMessage("OnDamage", damage, UnityEngine.SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void Main()
	{
	}
}
