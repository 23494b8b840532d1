/*
 * Holds a list of weapon entries. InitWeapons moves each assigned weapon under a given parent and
 * broadcasts the WeaponsDef to it, so the weapon can pick up its cannon mounts.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponListInfo
{
	public weapons weapon;
	
	public EnemyWeaponType weapon_type = EnemyWeaponType.EWT_DEFAULT;
}

[Serializable]
public class WeaponSet : MonoBehaviour
{
	public WeaponListInfo[] weapons_list;
	
	public virtual void InitWeapons(WeaponsDef _weapons_def, Transform _parent_trans)
	{
		if (weapons_list == null)
		{
			return;
		}
		
		for (int i = 0; i < weapons_list.Length; ++i)
		{
			if (weapons_list[i].weapon)
			{
				weapons_list[i].weapon.transform.parent = _parent_trans;
				// DontRequireReceiver avoids an error when nothing under the weapon handles the
				// message.
				weapons_list[i].weapon.BroadcastMessage("OnInitPrefabCannons", _weapons_def, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
