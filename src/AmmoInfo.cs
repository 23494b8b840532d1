/*
 * Holds one special weapon's ammo count and saves it in cloud prefs under the plane's save-state
 * name, the weapon type and "_ammo".
 */
using System;
using CloudPrefs = VelvoNia.Wrappers.CloudPrefsWrapper;

[Serializable]
public class AmmoInfo
{
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_NONE;

	public int ammo;

	public int max_ammo = 10;

	public virtual void SaveState()
	{
		// While an event locks this weapon's ammo, the stored count is left untouched.
		if (!PlayerSpecialWeapon.IsAmmoLockedByEvent(weapon_type))
		{
			CloudPrefs.SetInt(PlayerPlaneModel.s_save_state_name + weapon_type.ToString() + "_ammo", ammo);
		}
	}

	public virtual void LoadState()
	{
		// A missing key loads as 0, not max_ammo.
		ammo = CloudPrefs.GetInt(PlayerPlaneModel.s_save_state_name + weapon_type.ToString() + "_ammo", 0);
	}

	public virtual void ClearSavedState()
	{
		CloudPrefs.DeleteKey(PlayerPlaneModel.s_save_state_name + weapon_type.ToString() + "_ammo");
	}
}
