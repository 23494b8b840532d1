/*
 * Shows and hides a list of GameObjects as one group, so every object in it is always in the same
 * state. Initialising, deactivating and losing the side planes hide the whole group. Activating
 * and activating the side planes show it again.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSpecialWeaponChain : PlayerSpecialWeapon {

	public GameObject[] special_weapon_gos;
	
	//--------------------------------------------------------------------------------------------------------//
	
	public override void  InitWeapon ()
	{
		// The base setup runs first, then the group starts hidden.
		base.InitWeapon();
		
		for (int k = 0; k < special_weapon_gos.Length; k++)
			special_weapon_gos[k].SetActive(false);
	}
	
	//--------------------------------------------------------------------------------------------------------//		
	
	public override void  SidePlanesDestroyed ()
	{
		// Hides the group like DeactivateWeapon does, but without calling the base method.
		for (int k = 0; k < special_weapon_gos.Length; k++)
			special_weapon_gos[k].SetActive(false);	
	}
	
	//--------------------------------------------------------------------------------------------------------//	
	
	public override void  SidePlanesActivated ()
	{
		for (int k = 0; k < special_weapon_gos.Length; k++)
			special_weapon_gos[k].SetActive(true);	
	}
	
	//--------------------------------------------------------------------------------------------------------//		
	
	public override void  ActivateWeapon ()
	{
		// The base activation runs before the group is shown.
		base.ActivateWeapon();
		
		for (int k = 0; k < special_weapon_gos.Length; k++)
			special_weapon_gos[k].SetActive(true);	
	}
	
	//--------------------------------------------------------------------------------------------------------//
	
	public override void  DeactivateWeapon ()
	{
		base.DeactivateWeapon();
		
		for (int k = 0; k < special_weapon_gos.Length; k++)
			special_weapon_gos[k].SetActive(false);
	}
}
