/*
 * Spreads a damage event across three arrays of child falling parts, choosing which children react
 * with coin flips and random indices. It reports whether any child activated. Init and OnSpawn run
 * the base call first and then call every child in each array.
 */
using UnityEngine;

[System.Serializable]
public class FallingPartWithChilds : FallingPart
{
	public FallingPart[] damaged_parts;
	public FallingPart[] destroyed_parts;
	public FallingPart[] ground_explosion_parts;
	public ExplosionBase explosion_ground;

	public override void Init(destroyable _destroyable_root, ExplosionSet _explosion_set)
	{
		base.Init(_destroyable_root, _explosion_set);
		for (int i = 0; i < damaged_parts.Length; i++)
		{
			damaged_parts[i].Init(_destroyable_root, _explosion_set);
		}
		for (int i = 0; i < destroyed_parts.Length; i++)
		{
			destroyed_parts[i].Init(_destroyable_root, _explosion_set);
		}
		for (int i = 0; i < ground_explosion_parts.Length; i++)
		{
			ground_explosion_parts[i].Init(_destroyable_root, _explosion_set);
		}
		// The field is overwritten, so later explosions use the returned object rather than the
		// one first assigned.
		explosion_ground = ExplosionBase.CreatePrefabInstance(explosion_ground);
	}
	
	public override void OnSpawn()
	{
		base.OnSpawn();
		for (int i = 0; i < damaged_parts.Length; i++)
		{
			damaged_parts[i].OnSpawn();
		}
		for (int i = 0; i < destroyed_parts.Length; i++)
		{
			destroyed_parts[i].OnSpawn();
		}
		for (int i = 0; i < ground_explosion_parts.Length; i++)
		{
			ground_explosion_parts[i].OnSpawn();
		}
	}

	public override bool OnDamageFallingParts(Vector3 _speed_vector, FallingDamageType _falling_damage_type)
	{
		int i;
		bool any_activated = false;

		// Destroy: each damaged part gets a 50% chance. Then one randomly chosen destroyed part is
		// always tried.
		if(_falling_damage_type == FallingDamageType.FDT_DESTROY)
		{
			for (i = 0; i < damaged_parts.Length; ++i)
			{
				// With int bounds, Random.Range never returns the upper bound, so this is a 0-or-1
				// coin flip. On 0, short-circuiting skips the child's call entirely.
				if(Random.Range(0, 2) != 0 && damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
				}
			}
			if(destroyed_parts.Length != 0)
			{
				// With three destroyed parts, the index is 0, 1 or 2.
				i = Random.Range(0, destroyed_parts.Length);
				if (destroyed_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
				}
			}
		}
		else if(_falling_damage_type == FallingDamageType.FDT_GROUND_EXPLOSION)
		{
			if(explosion_ground)
				explosion_ground.OnExplosion(m_transform.position);
			
			for (i = 0; i < damaged_parts.Length; ++i)
			{
				if(Random.Range(0, 2) != 0 && damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
				}
			}
			for (i = 0; i < destroyed_parts.Length; ++i)
			{
				if(Random.Range(0, 2) != 0 && destroyed_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
				}
			}
			// If no coin flip led to an activation, one random destroyed part is forced. Its
			// result is ignored, and any_activated becomes true as long as the array is non-empty.
			if(!any_activated)
			{
				if(destroyed_parts.Length != 0)
				{
					i = Random.Range(0, destroyed_parts.Length);
					if(destroyed_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
					{
					
					}
					any_activated = true;
				}
			}
			// Ground explosion parts get no coin flip, so every one is called.
			for (i = 0; i < ground_explosion_parts.Length; i++)
			{
				if(ground_explosion_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
				}
			}
		}
		else if(_falling_damage_type == FallingDamageType.FDT_DAMAGE)
		{
			// Damage: the loop stops at the first child that both wins its flip and reports
			// activation. At most one damaged part activates, and the parts after it are never
			// called.
			for ( i = 0; i < damaged_parts.Length; i++)
			{
				if(Random.Range(0, 2) != 0 && damaged_parts[i].OnDamageFallingParts(_speed_vector, _falling_damage_type))
				{
					any_activated = true;
					break;
				}
			}
		}

		return any_activated;
	}

	public override bool HasSmallParts()
	{
		// True exactly when damaged_parts is non-empty.
		return (damaged_parts.Length == 0 ? 0 : 1) != 0;
	}
	

}
