/*
 * An upgradable special weapon whose levels are child PlayerWeaponUpgradeInfo components, sorted
 * by object name. Only the level picked by GetUpgradeInfo is active at a time. ActivateWeapon
 * shows special_weapon_gos and may start a timed attack that ends in a full DeactivateWeapon.
 * ActivateAttack2 swaps special_weapon_gos for attack_2_weapon_gos for attack_2_time seconds.
 * Unless side_weapon is set, it costs one upgrade level. m_attack_2_active blocks overlapping
 * Attack2 runs and is reset by InitWeapon and DeactivateWeapon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;


[Serializable]
public class PlayerSpecialWeaponGeneric : PlayerSpecialWeapon
{
	public eBonusType       bonus_type = eBonusType.BONUS_NONE;
	public GameObject[]     special_weapon_gos;
	public GameObject[]     attack_2_weapon_gos;
	public bool             attack_2_enabled;
	public float            attack_2_time = 7;
	public bool             collect_upgrades = true;

	private bool            m_attack_2_active;

	/// <summary>
	/// Ordinal, case-insensitive name comparison, so the level order follows the children's names
	/// character by character rather than their place in the hierarchy.
	/// </summary>
	public static int PlayerWeaponNameComparer(PlayerWeaponUpgradeInfo trA, PlayerWeaponUpgradeInfo trB)
	{
		return string.Compare(trA.gameObject.name, trB.gameObject.name, System.StringComparison.OrdinalIgnoreCase);
	}

	public override void Awake()
	{
		if (collect_upgrades) {
			// Unity's GetComponentsInChildren also returns components on this object itself, so a
			// common info component here is included in the sorted list.
			var all_components = GetComponentsInChildren<PlayerWeaponUpgradeInfo>();
			var list = new System.Collections.Generic.List<PlayerWeaponUpgradeInfo>( all_components );
			list.Sort( PlayerSpecialWeaponGeneric.PlayerWeaponNameComparer );
			upgrade_info = list.ToArray();
	
			m_common_upgrade_info = (PlayerWeaponUpgradeInfo)gameObject.GetComponent( typeof(PlayerWeaponUpgradeInfo) );
			// With a common info component, the inspector max_upgrade is kept if larger. Otherwise
			// the highest level is the count minus one. Example: 4 components and max_upgrade 2
			// give 3.
			if (upgrade_info != null && upgrade_info.Length != 0)
				max_upgrade = m_common_upgrade_info ? Mathf.Max(max_upgrade, upgrade_info.Length-1) : (upgrade_info.Length-1);
		}

		base.Awake();
	}
	
	public override void  InitWeapon()
	{
		base.InitWeapon();
		for (int i = 0; i < upgrade_info.Length; ++i)
			upgrade_info[i].InitUpgrade();
		m_attack_2_active = false;
	}

	public override bool HasAttack2()
	{
		return attack_2_enabled;
	}
	
	public override void  ActivateWeapon()
	{
		// A negative result cancels activation and deactivates everything instead.
		if (GetUpgradeEventHack() < 0) {
			DeactivateWeapon();
			return;
		}
		base.ActivateWeapon();
		// Every level is switched off before the current one is switched on, so at most one level
		// stays active.
		for (int i = 0;i < upgrade_info.Length;++i)
			upgrade_info[i].DeactivateUpgrade();
		PlayerWeaponUpgradeInfo current_upgrade_info = GetUpgradeInfo();
		if (current_upgrade_info)
			current_upgrade_info.ActivateUpgrade();
		for (int i = 0;i < special_weapon_gos.Length;++i)
			if (special_weapon_gos[i])
				special_weapon_gos[i].SetActive(true);
		if (m_attack_time != 0)
			StartCoroutine(ActivateWeaponTimed());
	}
	
	public override IEnumerator  ActivateWeaponTimed()
	{
		if (!cannons_enabled) {
			player_controller.s_instance.GetActivePlaneModel().DeactivateMainWeapon();
			player_controller.s_instance.GetActivePlaneModel().ActivateSideWeapon2(true);
		}
		yield return new WaitForSeconds(m_attack_time);
		// When the timer ends, the weapon is fully deactivated at once, including any running
		// Attack2.
		DeactivateWeapon();
		if (!cannons_enabled)
			player_controller.s_instance.GetActivePlaneModel().ActivateMainWeapon();
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}
	
	public override void  DeactivateWeapon()
	{
		base.DeactivateWeapon();
		for (int i = 0;i < upgrade_info.Length;++i)
			if (upgrade_info[i])
				upgrade_info[i].DeactivateUpgrade();
		for (int i = 0;i < special_weapon_gos.Length;++i)
			if (special_weapon_gos[i])
				special_weapon_gos[i].SetActive(false);
		for (int i = 0;i < attack_2_weapon_gos.Length;++i)
			if (attack_2_weapon_gos[i])
				attack_2_weapon_gos[i].SetActive(false);
		// Unity's StopCoroutine by string only stops coroutines started by name, which matches how
		// ActivateAttack2 starts Attack2. Stopping it skips Attack2's own reset, so the flag is
		// cleared here.
		StopCoroutine("Attack2");
		m_attack_2_active = false;
	}

	public override void ActivateAttack2()
	{
		if (!attack_2_enabled)
			return;
		if (m_attack_2_active)
			return;
		// A non-side weapon pays one upgrade level per Attack2 and needs at least one. Example:
		// upgrade 2 becomes 1, while upgrade 0 returns without attacking.
		if (!side_weapon) {
			if (upgrade < 1)
				return;
			--upgrade;
		}
		// Started by name so DeactivateWeapon can stop it by name.
		StartCoroutine("Attack2");
	}

	public override IEnumerator Attack2()
	{
		m_attack_2_active = true;
		
		// Update weapon attributes
		for (int i = 0;i < special_weapon_gos.Length;++i)
			special_weapon_gos[i].SetActive(false);
		
		for (int i = 0;i < attack_2_weapon_gos.Length;++i)
			attack_2_weapon_gos[i].SetActive(true);
		
		// Wait for attack_2 to end
		yield return new WaitForSeconds(attack_2_time);

		// If the weapon is still active (player didn't change)
		if (IsWeaponActive()) {
			// Update weapon attributes
			for (int i = 0;i < attack_2_weapon_gos.Length;++i)
				attack_2_weapon_gos[i].SetActive(false);
			
			// The normal objects come back only if the weapon is still active after the wait.
			for (int i = 0;i < special_weapon_gos.Length;++i)
				special_weapon_gos[i].SetActive(true);
		}

		// The flag is cleared whether or not the objects were restored, so Attack2 can be
		// triggered again.
		m_attack_2_active = false;
	}

	public override float GetAttack2Time()
	{
		return attack_2_time;
	}
	
	public override bool IsAttack2Activable()
	{
		// Ready only with at least one upgrade level and no Attack2 running.
		return (upgrade > 0) && !m_attack_2_active;
	}

	public override bool IsAttack2Active()
	{
		return m_attack_2_active;
	}

	public override void UpgradeWeapon(eBonusType _bonus_type)
	{
		// Only a bonus matching this weapon's bonus_type counts, and upgrade never goes above
		// max_upgrade.
		if (_bonus_type == bonus_type) {
			if (upgrade < max_upgrade) {
				++upgrade;
				// While the tail gunner flag is set, the level still rises but the active upgrade
				// component is not switched.
				if ((s_special_weapons_flags & SW_FLAG_TAIL_GUNNER) == 0)
					UpdateWeaponByUpgrade();
			}
		}
	}

	public override void UpdateWeaponByUpgrade()
	{
		for (int i = 0; i < upgrade_info.Length; ++i)
			upgrade_info[i].DeactivateUpgrade();
		PlayerWeaponUpgradeInfo current_upgrade_info = GetUpgradeInfo();
		if (current_upgrade_info)
			current_upgrade_info.ActivateUpgrade();
	}

	public override void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		base.SetBulletsSpeedRatio(_bullets_speed_ratio);
		// BroadcastMessage reaches every component under each object. DontRequireReceiver lets
		// objects without an OnSetBulletsSpeedRatio handler pass silently.
		for (int i = 0;i < special_weapon_gos.Length;++i)
			special_weapon_gos[i].BroadcastMessage("OnSetBulletsSpeedRatio", _bullets_speed_ratio, SendMessageOptions.DontRequireReceiver);
	}	

	public override void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		base.SetBulletsFirerateRatio(_bullets_firerate_ratio);
		for (int i = 0;i < special_weapon_gos.Length;++i)
			special_weapon_gos[i].BroadcastMessage("OnSetBulletsFirerateRatio", _bullets_firerate_ratio, SendMessageOptions.DontRequireReceiver);
	}	
}
