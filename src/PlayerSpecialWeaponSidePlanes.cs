/*
 * Drives a special weapon made of two side planes, where only the left plane's weapon carries
 * upgrades. The PlayerWeaponUpgradeInfo components under that weapon set this weapon's upgrade
 * range, and this weapon pushes its upgrade level and bullet speed down to it. Activation shows
 * both planes and one formation object from special_weapon_gos; the formation is chosen by event
 * flags first and by the saved formation_ix otherwise. A negative GetUpgradeEventHack value
 * deactivates the weapon instead. A timed second attack costs one upgrade level when this is not a
 * side weapon, and the formation index is saved and loaded through CloudPrefsWrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponSidePlanes : PlayerSpecialWeapon
{
    /// <summary>
    /// Its weapon_1, when set, is the only side weapon that receives upgrades, upgrade events and
    /// bullet speed; the right plane is only shown, hidden, moved and rotated.
    /// </summary>
    public SidePlane side_plane_left;
    public SidePlane side_plane_right;
    /// <summary>
    /// One object per formation, indexed by formation number; ActivateFormation keeps only the
    /// current one active, and null entries are skipped.
    /// </summary>
    public GameObject[] special_weapon_gos;
    /// <summary>
    /// In this class these are only hidden, in DeactivateWeapon; null entries are skipped.
    /// </summary>
    public GameObject[] attack_2_weapon_gos;
    public bool attack_2_enabled;
    /// <summary>
    /// Seconds that m_attack_2_active stays true once Attack2 starts.
    /// </summary>
    public float attack_2_time = 7f;
    /// <summary>
    /// Player-chosen formation, saved by SaveState; LoadState caps it at 1, and event flags in
    /// GetSidePlanesFormation override it.
    /// </summary>
    public int formation_ix;

    /// <summary>
    /// True while the Attack2 coroutine waits; it blocks a second start and makes
    /// IsAttack2Activable false.
    /// </summary>
    private bool m_attack_2_active;
	
    public override void Awake()
    {
        // Collected before base.Awake runs, so upgrade_info and max_upgrade already come from the
        // side weapon by then.
        if (side_plane_left && side_plane_left.weapon_1)
            CollectUgradesFromSideWeapon(side_plane_left.weapon_1);

        base.Awake();
    }

	public override void CollectUgradesFromSideWeapon(PlayerSpecialWeapon _side_weapon)
    {
        // GetComponentsInChildren returns an empty array when nothing is found, so an empty side
        // weapon gives an empty upgrade_info and leaves max_upgrade unchanged.
        var upgrade_info_array = _side_weapon.gameObject.GetComponentsInChildren<PlayerWeaponUpgradeInfo>();
        var upgrade_info_list = new List<PlayerWeaponUpgradeInfo>(upgrade_info_array);

        // Sort by name ascending
        upgrade_info_list.Sort(PlayerSpecialWeaponGeneric.PlayerWeaponNameComparer);
        upgrade_info = upgrade_info_list.ToArray();

        // Highest upgrade index: four upgrade infos give max_upgrade 3.
        if (upgrade_info != null && upgrade_info.Length > 0)
            max_upgrade = upgrade_info.Length - 1;
        
        // Keeps the side weapon's level in step with this weapon's.
        _side_weapon.upgrade = upgrade;
    }

    public override void SetUpgradeEventHack(object _upgrade_event)
    {
        base.SetUpgradeEventHack(_upgrade_event);

        // Forwards the same event object to the left plane's weapon, so both weapons are given it.
        if (side_plane_left && side_plane_left.weapon_1)
            side_plane_left.weapon_1.SetUpgradeEventHack(_upgrade_event);
    }
    
    public override void InitWeapon()
    {
        base.InitWeapon();
        m_attack_2_active = false;
    }
    
    public override bool HasAttack2()
    {
        return attack_2_enabled;
    }
    
    public override void ActivateWeapon()
    {
        // A negative value means the weapon must not run: everything is deactivated and base
        // activation is skipped.
        if ( GetUpgradeEventHack() < 0 )
        {
            DeactivateWeapon();
            return;
        }
            
        base.ActivateWeapon();

        // Copied after base.ActivateWeapon has run, then both planes and the formation are shown.
        if (side_plane_left && side_plane_left.weapon_1)
            side_plane_left.weapon_1.upgrade = upgrade;

        if (side_plane_left)
            side_plane_left.ActivateSidePlane(true);
        if (side_plane_right)
            side_plane_right.ActivateSidePlane(true);
        ActivateFormation();
    }
    
    public override void ActivateSideWeapon1(bool _activate)
    {
        if (side_plane_left)
            side_plane_left.ActivateWeapon1(_activate);
    }

    public override void ActivateSideWeapon2(bool _activate)
    {
        if (side_plane_left)
            side_plane_left.ActivateWeapon2(_activate);
    }

    public override void DeactivateSideWeapons()
    {
        if (side_plane_left)
            side_plane_left.DeactivateWeapons();
    }

    public override void DeactivateWeapon()
    {
        base.DeactivateWeapon();
        
        if (side_plane_left)
            side_plane_left.ActivateSidePlane(false);
        if (side_plane_right)
            side_plane_right.ActivateSidePlane(false);
        for (var i = 0; i < special_weapon_gos.Length; i++)
            if (special_weapon_gos[i] != null)
                special_weapon_gos[i].SetActive(false);
        for (var i = 0; i < attack_2_weapon_gos.Length; i++)
            if (attack_2_weapon_gos[i] != null)
                attack_2_weapon_gos[i].SetActive(false);

        // Stopping by name only stops a coroutine started by name, which matches ActivateAttack2.
        // The flag is cleared here because a stopped Attack2 never reaches its own reset.
        StopCoroutine("Attack2");
        m_attack_2_active = false;
    }

    public override void ActivateAttack2()
    {
        // Refused when disabled or already running. Outside side-weapon use, one upgrade level is
        // the cost: upgrade 2 becomes 1, and upgrade 0 refuses.
        if (!attack_2_enabled) return;
        if (m_attack_2_active) return;
        if (!side_weapon)
        {
            if (upgrade < 1) return;
            --upgrade;
        }
        StartCoroutine("Attack2");
    }
    
    public override IEnumerator Attack2()
    {
        m_attack_2_active = true;
        yield return new WaitForSeconds(attack_2_time);

        if (IsWeaponActive())
        {
        }

        m_attack_2_active = false;
    }

    public override float GetAttack2Time()
    {
        return attack_2_time;
    }
    
    /// <summary>
    /// Checks upgrade &gt; 0 even for a side weapon, where ActivateAttack2 spends nothing.
    /// </summary>
    public override bool IsAttack2Activable()
    {
        return upgrade > 0 && !m_attack_2_active;
    }
    
    public override bool IsAttack2Active()
    {
        return m_attack_2_active;
    }
    
    public override bool IsActivable()
    {
        // Activable only when three things hold: this weapon's own bit is clear in the shared
        // s_special_weapons_flags; no exclusive weapon's bit is set or this weapon is not
        // exclusive; and the upgrade event value is not negative.
        return ((PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag) == 0) && ((PlayerSpecialWeapon.s_special_weapons_flags & PlayerSpecialWeapon.s_exclusive_weapons_flags) == 0 || !exclusive) && GetUpgradeEventHack() >= 0;
    }
	
	public override void UpdateWeaponByUpgrade()
	{
		if(side_plane_left && side_plane_left.weapon_1)
		{
			// The event value becomes the side weapon's level. ActivateWeapon then reapplies the
			// planes and formation, or deactivates everything when that value is negative. Nothing
			// happens without a left plane weapon.
			side_plane_left.weapon_1.upgrade = ( GetUpgradeEventHack() );
			side_plane_left.weapon_1.UpdateWeaponByUpgrade();
			ActivateWeapon();
		}
	}

	public override void UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos)
    {
        // Planes that are unassigned or inactive are skipped.
        if (side_plane_left && side_plane_left.gameObject.active) side_plane_left.UpdateInternal(_side_plane_left_pos);
        if (side_plane_right && side_plane_right.gameObject.active) side_plane_right.UpdateInternal(_side_plane_right_pos);
    }

    public override void UpdateSidePlanesRot(Quaternion _side_plane_left_rot, Quaternion _side_plane_right_rot)
    {
        if (side_plane_left && side_plane_left.gameObject.active) side_plane_left.UpdateRot(_side_plane_left_rot);
        if (side_plane_right && side_plane_right.gameObject.active) side_plane_right.UpdateRot(_side_plane_right_rot);		
    }
    
    public override void SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side)
    {
        if (_left_side)
        {
            if (side_plane_left && side_plane_left.gameObject.active) side_plane_left.SetAnimatedTransform(_animated_transform);
        }
        else
        {
            if (side_plane_right && side_plane_right.gameObject.active) side_plane_right.SetAnimatedTransform(_animated_transform);
        }
    }

    public override void SetBulletsSpeedRatio(float _bullets_speed_ratio)
    {
        base.SetBulletsSpeedRatio(_bullets_speed_ratio);
        if (side_plane_left)
            side_plane_left.SetBulletsSpeedRatio(_bullets_speed_ratio);
    }
    
    public override void SetSidePlanesFormation(int _formation_ix)
    {
        formation_ix = _formation_ix;
        // Saved before activation, so the choice persists even when a negative event value skips
        // ActivateFormation.
        SaveState();
        if (GetUpgradeEventHack() >= 0)
            ActivateFormation();
    }
    
    public override void ActivateFormation()
    {
        // Only the entry at the current formation index is shown and sent the event value through
        // OnSetWeaponUpgrade; DontRequireReceiver avoids an error when no script handles it. An
        // index past the array end leaves every entry hidden.
        for (var i = 0; i < special_weapon_gos.Length; i++)
            if (special_weapon_gos[i])
                if (i == GetSidePlanesFormation())
                {
                    special_weapon_gos[i].SetActive(true);
                    special_weapon_gos[i].SendMessage("OnSetWeaponUpgrade", GetUpgradeEventHack(), SendMessageOptions.DontRequireReceiver);
                }
                else
                    special_weapon_gos[i].SetActive(false);
    }
    
    public override int GetSidePlanesFormation()
    {
        // EF_FORMATION_1 forces 0 and is checked first, so it wins if both flags are set;
        // EF_FORMATION_2 forces 1; otherwise the saved formation_ix is used.
        return	Achievements.HasPlayingEventFlag(EventFlag.EF_FORMATION_1) ? 0 :
                Achievements.HasPlayingEventFlag(EventFlag.EF_FORMATION_2) ? 1 : formation_ix;
    }
    
    public override UISprite GetUISprite()
    {
        var ret = GetSidePlanesFormationUISprite(GetSidePlanesFormation());
        // Falls back to the base sprite when the formation's object is missing or lacks a
        // UISprite, or when the index is outside special_weapon_gos.
        if (!ret)
            ret = base.GetUISprite();
        return ret;
    }

    public override UISprite GetSidePlanesFormationUISprite(int _formation_ix)
    {
        UISprite ret = null;
        // Same as indexing with a bounds check: index 1 in a three-entry array returns that
        // entry's UISprite, while index 5 or a null entry returns null.
        for (var i = 0; i < special_weapon_gos.Length; i++)
            if (special_weapon_gos[i] && i == _formation_ix)
            {
                ret = (UISprite)special_weapon_gos[i].GetComponent(typeof(UISprite));
                break;
            }
        return ret;
    }

    public override bool IsSidePlanesFormationLockedByEvent(int _formation_ix)
    {
        // EF_NO_SIDE_PLANES locks every formation. Otherwise formation 0 is locked under
        // EF_FORMATION_1 and formation 1 under EF_FORMATION_2, the same flags
        // GetSidePlanesFormation uses to force them.
        return Achievements.HasPlayingEventFlag(EventFlag.EF_NO_SIDE_PLANES)
                || (_formation_ix == 0 && Achievements.HasPlayingEventFlag(EventFlag.EF_FORMATION_1))
                || (_formation_ix == 1 && Achievements.HasPlayingEventFlag(EventFlag.EF_FORMATION_2));
    }
    
    public override void SaveState()
    {
        base.SaveState();
        // The key is the plane save name, then weapon_type, then "_formation_ix", so each weapon
        // type keeps its own formation.
        VelvoNia.Wrappers.CloudPrefsWrapper.SetInt(PlayerPlaneModel.s_save_state_name + weapon_type + "_formation_ix", formation_ix);
    }
    
    public override void LoadState()
    {
        base.LoadState();
        // The current formation_ix is the default when no key exists; Mathf.Min caps the result at
        // 1, so a stored 3 loads as 1.
        formation_ix = Mathf.Min(1, VelvoNia.Wrappers.CloudPrefsWrapper.GetInt(PlayerPlaneModel.s_save_state_name + weapon_type + "_formation_ix", formation_ix));
    }
}
