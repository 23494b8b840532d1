/*
 * Default hooks for a falling part: setup and spawn do nothing, damage reports no activation, and
 * it has no small parts.
 */
using UnityEngine;

[System.Serializable]
public class FallingPartBase : MonoBehaviour
{
	public virtual void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
	{
	}
	
	public virtual void OnSpawn()
	{
	}
	
	public virtual bool OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
	{
		return false;
	}
	
	public virtual bool HasSmallParts()
	{
		return false;
	}
}
