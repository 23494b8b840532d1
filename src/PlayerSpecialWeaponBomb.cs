/*
 * A bomb special weapon that fires through the weapons component on its current upgrade entry
 * instead of going through the shared activation masks. Its ActivateWeapon replaces the base one,
 * so firing sets no flags and spends no ammo.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponBomb : PlayerSpecialWeapon
{
	public weapons bomb_weapons;

	public GameObject[] special_weapon_gos;

	private weapons m_active_weapon;

	public override void InitWeapon()
	{
		base.InitWeapon();
		// All special weapon objects start hidden.
		for (int i = 0; i < special_weapon_gos.Length; i++)
		{
			special_weapon_gos[i].SetActiveRecursively(false);
		}
	}

	public override void SidePlanesDestroyed()
	{
		gameObject.SetActive(false);
	}

	public override void SidePlanesActivated()
	{
		gameObject.SetActive(true);
	}

	public override IEnumerator OnSecondaryFire()
	{
		// Fires only as a side weapon with a bomb component and a side planes upgrade other than
		// -1, making two cannon shots 0.2 s apart.
		if (!(bool)bomb_weapons || !side_weapon || player_controller.s_instance.weapon_upgrade_side_planes == -1)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.2f);
		bomb_weapons.OnCannonFire();
		yield return new WaitForSeconds(0.2f);
		bomb_weapons.OnCannonFire();
	}

	public override void ActivateWeapon()
	{
		// An upgrade out of range keeps the previous m_active_weapon and fires nothing.
		if (upgrade >= 0 && upgrade < upgrade_info.Length)
		{
			m_active_weapon = ((weapons)upgrade_info[upgrade].GetComponent(typeof(weapons)));
			if ((bool)m_active_weapon)
			{
				StartCoroutine(m_active_weapon.OnBombFire(Quaternion.identity));
			}
		}
	}

	public override bool IsWeaponReloading()
	{
		return (bool)m_active_weapon && m_active_weapon.IsBombReloading();
	}

	public override void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		if (upgrade >= 0 && upgrade < upgrade_info.Length)
		{
			// Refreshed so the ratio reaches the current upgrade's weapon; if upgrade is out of
			// range, the previous one is kept.
			m_active_weapon = ((weapons)upgrade_info[upgrade].GetComponent(typeof(weapons)));
		}
		if ((bool)m_active_weapon)
		{
			float firerate_ratio;
			// Ratios within 0.01 of 1 count as 1. Others are passed on as they are.
			if (Mathf.Abs(_bullets_firerate_ratio - 1f) >= 0.01f)
			{
				firerate_ratio = _bullets_firerate_ratio;
			}
			else
			{
				firerate_ratio = 1f;
			}
			m_active_weapon.OnSetBulletsFirerateRatio(firerate_ratio);
		}
	}

	public override bool IsActivable()
	{
		// Ignores exclusivity, ammo and events: only an upgrade of at least 0 is needed.
		return upgrade >= 0;
	}
}
