/*
 * Gives each child object one upgrade level, so the weapon that fires depends on the current
 * level. Awake fills two arrays with each child's weapons and PlayerWeaponUpgradeInfo components,
 * in child order. The arrays exist only after Awake runs, so every other method depends on it
 * having run. Activation and deactivation switch only the weapon at the current level. A bonus or
 * a death changes the level, and UpdateWeaponByUpgrade turns every weapon off, then turns back on
 * the one for that level.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpecialWeaponCannon : PlayerSpecialWeapon {
	
	public weapons[] weapons_list;
	
	//--------------------------------------------------------------------------------------------------------//
	
	public override void  Awake ()
	{
		base.Awake ();		
			
		// Both arrays are sized by the child count, and k keeps the same index in both, so level i
		// refers to the i-th child in both.
		weapons_list = new weapons[transform.childCount];	
		upgrade_info = new PlayerWeaponUpgradeInfo[transform.childCount];	
		
		int k = 0;
		
		foreach (Transform obj in transform)
		{
			weapons_list[k] = (weapons)obj.gameObject.GetComponent(typeof(weapons));
			upgrade_info[k] = (PlayerWeaponUpgradeInfo)obj.gameObject.GetComponent(typeof(PlayerWeaponUpgradeInfo));		
			k++;
		}
		
		// The top level is the last index. For example, 3 children give levels 0 to 2, and no
		// children give -1.
		max_upgrade = weapons_list.Length-1;
	}

	//--------------------------------------------------------------------------------------------------------//
	
	public override void  InitWeapon ()
	{
		base.InitWeapon();
	}
	
	//--------------------------------------------------------------------------------------------------------//		
	
	public override void  SidePlanesDestroyed ()
	{
		// The length check avoids indexing an empty list. Only the first child, which is level 0,
		// is switched, whatever the current level is.
		if (weapons_list.Length > 0)			
			weapons_list[0].EnableShooting(false);	
	}
	
	//--------------------------------------------------------------------------------------------------------//	
	
	public override void  SidePlanesActivated ()
	{
		if (weapons_list.Length > 0)			
			weapons_list[0].EnableShooting(true);		
	}
	
	//--------------------------------------------------------------------------------------------------------//		
	
	public override void  ActivateWeapon ()
	{
		base.ActivateWeapon();
	
		// The current level is used as an index, so it must be between 0 and max_upgrade.
		weapons_list[upgrade].EnableShooting(true);		
	}
	
	//--------------------------------------------------------------------------------------------------------//
	
	public override void  DeactivateWeapon ()
	{
		base.DeactivateWeapon();		
		weapons_list[upgrade].EnableShooting(false);		
	}
	
	//--------------------------------------------------------------------------------------------------------//
	
	public override void  UpgradeWeapon ( eBonusType _bonus_type )
	{
		if( _bonus_type == eBonusType.BONUS_WEAPON ){
		
			// The level stops at the top. With max_upgrade 2, a bonus at level 2 does nothing, and
			// bonuses of any other type are ignored.
			if( upgrade < max_upgrade ){
				upgrade++;
				UpdateWeaponByUpgrade();
			}
		}		
	}						
		
	//--------------------------------------------------------------------------------------------------------//

	public override void  DowngradeWeaponOnDeath ()
	{
		// The level drops by one and stops at 0, so 0 stays 0. Shooting is not updated here.
		upgrade = Mathf.Max( 0, upgrade-1 );		
	}

	//--------------------------------------------------------------------------------------------------------//
	
	public override void  UpdateWeaponByUpgrade ()
	{			
		// Turning every weapon off first means at most one weapon is left shooting.
		for (int k = 0; k < weapons_list.Length; k++)		
			weapons_list[k].EnableShooting(false);		
	
		if(upgrade != -1 && upgrade <= max_upgrade ){		
			
			// The weapon at this level fires only when this weapon's bit is set in the shared
			// static flag mask.
			if( (PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag) != 0 )		
				weapons_list[upgrade].EnableShooting(true);
		}		
	}
	
	//--------------------------------------------------------------------------------------------------------//
}
