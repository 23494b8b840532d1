/*
 * Holds the serializable aiming and timing settings of one weapon attack, editable in the
 * inspector; SetParams replaces all seven fields at once, and firerate starts at 1 until something
 * sets it.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAttackParams
{
	public float	    firerate = 1f;
    public ShootDirectionType shoot_direction_type = ShootDirectionType.WEAPON_DEFINED;        
	public float	    shoot_rotation;
	public float	    shoot_rotation_spread;
	public float	    shoots_delay;
    public float	    shoot_time;

	public float	    attacks_lerp;

	/// <summary>
	/// Virtual, so a subclass can extend it; each argument is copied into the field of the matching
	/// name, with no range checks.
	/// </summary>
	public virtual void		SetParams(float _firerate, ShootDirectionType _shoot_direction_type, float _shoot_rotation, float _shoot_rotation_spread, float _shoots_delay, float _shoot_time, float _attacks_lerp)
	{
		firerate = _firerate;
        shoot_direction_type = _shoot_direction_type;
		shoot_rotation = _shoot_rotation;
		shoot_rotation_spread = _shoot_rotation_spread;
		attacks_lerp = _attacks_lerp;
		shoots_delay = _shoots_delay;
        shoot_time = _shoot_time;
	}
}
