/*
 * Stores six cannon mount points and a weapon set type; WeaponSet.InitWeapons broadcasts an
 * instance to each weapon in a set.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponsDef : MonoBehaviour
{
	public Transform cannon_left;
	
	public Transform cannon_mid;
	
	public Transform cannon_right;
	
	public Transform cannon_back_left;
	
	public Transform cannon_back_mid;
	
	public Transform cannon_back_right;
	
	public eWeaponSetType weapon_set_type = eWeaponSetType.WST_DEFAULT;
}
