/*
 * Maps each eWeaponSetType to a WeaponSet assigned in the inspector and serves lookups through a
 * static instance. GetWeaponSet creates that instance lazily from the object GlobalPlayerData
 * returns, so InitWeaponSetList does not have to be called first.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponSetList : MonoBehaviour
{
	public WeaponSet weapon_set_default;
	
	public WeaponSet weapon_set_big_plane;
	
	public WeaponSet weapon_set_tank;
	
	private WeaponSet[] m_weapon_set_list;
	
	[NonSerialized]
	public static WeaponSetList s_instance;
	
	static WeaponSetList()
	{
		WeaponSetList.s_instance = null;
	}
	
	public static void ClearStaticData()
	{
	}
	
	public virtual void InitWeaponSetList()
	{
		WeaponSetList.s_instance = this;
		// The array is sized by WST_COUNT and indexed by the enum value, so a type without a field
		// here stays null.
		this.m_weapon_set_list = new WeaponSet[(int)eWeaponSetType.WST_COUNT];
		this.m_weapon_set_list[(int)eWeaponSetType.WST_DEFAULT] = this.weapon_set_default;
		this.m_weapon_set_list[(int)eWeaponSetType.WST_BIG_PLANE] = this.weapon_set_big_plane;
		this.m_weapon_set_list[(int)eWeaponSetType.WST_TANK] = this.weapon_set_tank;
	}
	
	public static WeaponSet GetWeaponSet(eWeaponSetType _weapon_set_type)
	{
		if (!WeaponSetList.s_instance)
		{
			GameObject safeWeaponsInstance = GlobalPlayerData.GetSafeWeaponsInstance();
			if (!safeWeaponsInstance)
			{
				// Without the global object there is no list to read, so callers must handle a
				// null result.
				return null;
			}
			WeaponSetList.s_instance = (WeaponSetList)safeWeaponsInstance.GetComponent(typeof(WeaponSetList));
			WeaponSetList.s_instance.InitWeaponSetList();
		}
		return WeaponSetList.s_instance.m_weapon_set_list[(int)_weapon_set_type];
	}
}
