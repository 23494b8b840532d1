/*
 * Manages one special weapon of the player plane, and uses static bit masks to track which special
 * weapons are active at the same time. Awake gives the weapon type one bit and registers it as
 * exclusive if marked. InitWeapon copies the inspector settings into runtime copies, which
 * ActivateWeapon and DeactivateWeapon then set and clear in the shared masks that the static
 * queries read. The upgrade level is saved and loaded per weapon type, and GetUpgradeInfo picks
 * the upgrade entry, letting a playing event override it. Ammo weapons keep their count in the
 * player inventory, and each upgrade step's price is spread between price_min and price_max.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeapon : MonoBehaviour
{
	public eSpecialWeaponType weapon_type = eSpecialWeaponType.SW_TIMEWARP;

	public eWeaponSlotType slot_type = eWeaponSlotType.WST_ACTIVE;

	public eWeaponSlotInput input_type = eWeaponSlotInput.WSI_NONE;

	public int upgrade = -1;

	public int max_upgrade = 5;

	public eSpecialWeaponType ammo = eSpecialWeaponType.SW_NONE;

	public bool super_damage;

	public bool player_invulnerable;

	public bool side_planes_no_chain;

	public bool exclusive = true;

	public bool toggle;

	public float attack_time;

	public string input_name;

	public string game_state_name;

	public bool cannons_enabled = true;

	public string gui_name;

	public string gui_description;

	public PlayerWeaponUpgradeInfo[] upgrade_info;

	public int price_min;

	public int price_max;

	[NonSerialized]
	public static eSpecialWeaponType s_damage_weapon_type = eSpecialWeaponType.SW_NONE;

	public eSpecialWeaponType stats_weapon_type = eSpecialWeaponType.SW_NONE;

	[NonSerialized]
	public long m_weapon_flag;

	[NonSerialized]
	public static long SW_FLAG_TIMEWARP = 1L;

	[NonSerialized]
	public static long SW_FLAG_SHIELD = 8L;

	[NonSerialized]
	public static long SW_FLAG_TAIL_GUNNER = 16777216L;

	public bool side_weapon;

	protected PlayerWeaponUpgradeInfo m_common_upgrade_info;

	private UISprite m_ui_sprite;

	private bool m_player_invulnerable;

	private bool m_super_damage;

	protected float m_attack_time;

	private bool m_side_planes_no_chain;

	/// <summary>
	/// Inspector value of upgrade, captured in Awake before any load; LoadState falls back to it
	/// when no saved value exists.
	/// </summary>
	private int m_default_uprade = -1;

	/// <summary>
	/// -2 means no event override, -1 means the playing event blocks this weapon, and 0 or more is
	/// an upgrade index forced by the event; GetUpgradeInfo rewrites it on every call.
	/// </summary>
	protected int m_event_upgrade = -2;

	/// <summary>
	/// One bit per active weapon, shared by all instances: ActivateWeapon sets it and
	/// DeactivateWeapon clears it.
	/// </summary>
	[NonSerialized]
	public static long s_special_weapons_flags;

	/// <summary>
	/// Bits of every weapon marked exclusive, collected in Awake.
	/// </summary>
	[NonSerialized]
	public static long s_exclusive_weapons_flags;

	[NonSerialized]
	public static long s_player_invulnerable_flags;

	[NonSerialized]
	public static long s_super_damage_flags;

	[NonSerialized]
	public static long s_side_planes_no_chain_flags;

	[NonSerialized]
	public static bool s_main_menu_preview;

	[NonSerialized]
	public static bool s_player_invulnerable_weapon_used;

	/// <summary>
	/// Resets the per-run masks and switches, but not s_exclusive_weapons_flags, so the exclusive
	/// bits registered in Awake survive it.
	/// </summary>
	public static void ClearStaticData()
	{
		PlayerSpecialWeapon.s_special_weapons_flags = 0L;
		PlayerSpecialWeapon.s_player_invulnerable_flags = 0L;
		PlayerSpecialWeapon.s_super_damage_flags = 0L;
		PlayerSpecialWeapon.s_side_planes_no_chain_flags = 0L;
		PlayerSpecialWeapon.s_player_invulnerable_weapon_used = false;
		PlayerSpecialWeapon.s_damage_weapon_type = eSpecialWeaponType.SW_NONE;
		PlayerSpecialWeapon.s_main_menu_preview = false;
	}

	public virtual void Awake()
	{
		if (weapon_type != eSpecialWeaponType.SW_NONE)
		{
			// The type value is masked to 0..63 so the shift fits a long; a type with value 5 gets
			// bit 32, and values 64 apart share a bit.
			m_weapon_flag = 1L << ((int)weapon_type & 63);
			if (exclusive)
			{
				PlayerSpecialWeapon.s_exclusive_weapons_flags |= m_weapon_flag;
			}
		}
		if (m_common_upgrade_info == null)
		{
			m_common_upgrade_info = ((PlayerWeaponUpgradeInfo)gameObject.GetComponent(typeof(PlayerWeaponUpgradeInfo)));
		}
		// Taken before LoadState can overwrite upgrade, so the inspector value stays available as
		// the load default.
		m_default_uprade = upgrade;
		// Runs after m_common_upgrade_info is looked up, so the common entry also gets price_min.
		RecalcUpgradePricesFromMinMax();
	}

	/// <summary>
	/// Must run before ActivateWeapon and DeactivateWeapon, which read these runtime copies rather
	/// than the public fields; the Set methods below change only the copies.
	/// </summary>
	public virtual void InitWeapon()
	{
		m_player_invulnerable = player_invulnerable;
		m_super_damage = super_damage;
		m_attack_time = attack_time;
		m_side_planes_no_chain = side_planes_no_chain;
	}

	public virtual void SaveState()
	{
		if (weapon_type != eSpecialWeaponType.SW_NONE)
		{
			// The key joins PlayerPlaneModel.s_save_state_name, the weapon type name and
			// "_upgrade"; LoadState and ClearSavedState build the same key.
			VelvoNia.Wrappers.CloudPrefsWrapper.SetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(PlayerPlaneModel.s_save_state_name, ((Enum)weapon_type).ToString()), "_upgrade"), upgrade);
		}
	}

	public virtual void LoadState()
	{
		if (weapon_type != eSpecialWeaponType.SW_NONE)
		{
			int saved_upgrade = VelvoNia.Wrappers.CloudPrefsWrapper.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition(PlayerPlaneModel.s_save_state_name, ((Enum)weapon_type).ToString()), "_upgrade"), m_default_uprade);
			// Clamps only from above: a saved 7 with max_upgrade 5 loads as 5, while -1 stays -1.
			upgrade = Mathf.Min(max_upgrade, saved_upgrade);
		}
	}

	public virtual void ClearSavedState()
	{
		if (weapon_type != eSpecialWeaponType.SW_NONE)
		{
			VelvoNia.Wrappers.CloudPrefsWrapper.DeleteKey(RuntimeServices.op_Addition(RuntimeServices.op_Addition(PlayerPlaneModel.s_save_state_name, ((Enum)weapon_type).ToString()), "_upgrade"));
		}
	}

	public virtual void ActivateWeapon()
	{
		// A weapon flagged as a side weapon does nothing here, so it never enters the shared
		// masks.
		if (!side_weapon)
		{
			if (slot_type == eWeaponSlotType.WST_ACTIVE)
			{
				PlatformUtils.LockFingerId();
				PlatformUtils.ClearDoubleTapTimer();
			}
			// In the main menu preview the weapon fires without spending ammo.
			if (!PlayerSpecialWeapon.s_main_menu_preview && UsingAmmo())
			{
				AddAmmo(-1);
			}
			PlayerSpecialWeapon.s_special_weapons_flags |= m_weapon_flag;
			if (m_player_invulnerable)
			{
				// DeactivateWeapon does not reset this switch; only ClearStaticData does.
				PlayerSpecialWeapon.s_player_invulnerable_weapon_used = true;
				PlayerSpecialWeapon.s_player_invulnerable_flags |= m_weapon_flag;
			}
			if (m_super_damage)
			{
				PlayerSpecialWeapon.s_super_damage_flags |= m_weapon_flag;
			}
			if (m_side_planes_no_chain)
			{
				PlayerSpecialWeapon.s_side_planes_no_chain_flags |= m_weapon_flag;
			}
			player_controller.s_instance.UpdateSpecialWeaponTextures();
			if (stats_weapon_type != eSpecialWeaponType.SW_NONE)
			{
				Stats.s_weapon_type = stats_weapon_type;
			}
		}
	}

	public virtual void DeactivateWeapon()
	{
		if (!side_weapon)
		{
			// Clears only this weapon's bit, so other active weapons keep their effects.
			PlayerSpecialWeapon.s_special_weapons_flags &= ~m_weapon_flag;
			if (m_player_invulnerable)
			{
				PlayerSpecialWeapon.s_player_invulnerable_flags &= ~m_weapon_flag;
			}
			if (m_super_damage)
			{
				PlayerSpecialWeapon.s_super_damage_flags &= ~m_weapon_flag;
			}
			if (m_side_planes_no_chain)
			{
				PlayerSpecialWeapon.s_side_planes_no_chain_flags &= ~m_weapon_flag;
			}
			if (stats_weapon_type != eSpecialWeaponType.SW_NONE)
			{
				Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
			}
		}
	}

	public virtual void ActivateWeapon(bool _activate)
	{
		if (_activate)
		{
			ActivateWeapon();
		}
		else
		{
			DeactivateWeapon();
		}
	}

	public virtual void SidePlanesDestroyed()
	{
	}

	public virtual void SidePlanesActivated()
	{
	}

	public virtual IEnumerator OnSecondaryFire()
	{
		yield return null;
	}

	public virtual bool HasAttack2()
	{
		return false;
	}

	public virtual void ActivateAttack2()
	{
	}

	public virtual bool IsAttack2Activable()
	{
		return false;
	}

	public virtual float GetAttack2Time()
	{
		return 0f;
	}

	public virtual bool IsAttack2Active()
	{
		return false;
	}

	public virtual bool IsWeaponActive()
	{
		return (PlayerSpecialWeapon.s_special_weapons_flags & m_weapon_flag) != 0;
	}

	public virtual bool IsActivable()
	{
		// Activable when not already active, when no exclusive weapon is active or this one is not
		// exclusive, and when upgrade is at least 0; an ammo weapon also needs ammo above 0 and no
		// EF_NO_SPECIAL_WEAPONS flag on the playing event.
		return !IsWeaponActive() && ((PlayerSpecialWeapon.s_special_weapons_flags & PlayerSpecialWeapon.s_exclusive_weapons_flags) == 0L || !exclusive) && (UsingAmmo() && GetAmmo() > 0 && upgrade >= 0 && !Achievements.HasPlayingEventFlag(EventFlag.EF_NO_SPECIAL_WEAPONS) || !UsingAmmo() && upgrade >= 0);
	}

	public virtual void UpdateGui()
	{
	}

	public virtual void HideGui()
	{
	}

	public virtual void UpgradeWeapon(eBonusType _bonus_type)
	{
	}

	public virtual void DowngradeWeaponOnDeath()
	{
	}

	public virtual bool CanUpgrade()
	{
		bool can_upgrade;
		// -1 blocks upgrading; otherwise an upgrade of 4 with max_upgrade 5 can rise, and 5
		// cannot.
		if (upgrade != -1)
		{
			can_upgrade = upgrade < max_upgrade;
		}
		else
		{
			can_upgrade = false;
		}
		return can_upgrade;
	}

	public virtual void UpdateWeaponByUpgrade()
	{
	}

	public virtual void SetSideWeapon(bool _is_side_weapon)
	{
		side_weapon = _is_side_weapon;
	}

	public virtual PlayerWeaponUpgradeInfo GetNextUpgradeInfo()
	{
		PlayerWeaponUpgradeInfo result;
		// With upgrade 2 and five entries this returns entry 3; at the last entry it falls back to
		// GetUpgradeInfo, which also resets the event override.
		if (upgrade + 1 >= 0 && upgrade + 1 < upgrade_info.Length)
		{
			result = upgrade_info[upgrade + 1];
		}
		else
		{
			result = GetUpgradeInfo();
		}
		return result;
	}

	public virtual PlayerWeaponUpgradeInfo GetUpgradeInfo()
	{
		// Clears any earlier override first, so the branches below decide it again for the current
		// event.
		SetUpgradeEventHack(-2);
		if (Achievements.s_event_playing != null)
		{
			if (slot_type == eWeaponSlotType.WST_MAIN)
			{
				// The main slot is blocked when the event forbids cannons, or when it names a
				// weapon other than the main cannon or this one.
				if (Achievements.s_event_playing.HasEventFlag(EventFlag.EF_NO_CANNON) || (Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_MAIN_CANNON && Achievements.s_event_playing.weapon_type != weapon_type))
				{
					SetUpgradeEventHack(-1);
					return null;
				}
				// EventFlag values EF_UPGRADE_1..EF_UPGRADE_21 force upgrade index 0..20, and the lowest
				// set flag wins. EF_UPGRADE_3 gives index 2. A flag past the array is skipped.
				int first_flag = (int)EventFlag.EF_UPGRADE_1;
				int last_flag = (int)EventFlag.EF_UPGRADE_21;
				for (int flag = first_flag; flag <= last_flag; flag++)
				{
					int upgrade_ix = flag - first_flag;
					if (Achievements.s_event_playing.HasEventFlag((EventFlag)flag) && upgrade_ix < upgrade_info.Length)
					{
						SetUpgradeEventHack(upgrade_ix);
						return upgrade_info[upgrade_ix];
					}
				}
			}
			else if (slot_type == eWeaponSlotType.WST_SIDE_PLANES)
			{
				if (Achievements.s_event_playing.HasEventFlag(EventFlag.EF_NO_SIDE_PLANES))
				{
					SetUpgradeEventHack(-1);
					return null;
				}
				// Flags EF_SIDE_PLANES_1..EF_SIDE_PLANES_5 map to indices 0..4 in the same way.
				int first_flag = (int)EventFlag.EF_SIDE_PLANES_1;
				int last_flag = (int)EventFlag.EF_SIDE_PLANES_5;
				for (int flag = first_flag; flag <= last_flag; flag++)
				{
					int upgrade_ix = flag - first_flag;
					if (Achievements.s_event_playing.HasEventFlag((EventFlag)flag) && upgrade_ix < upgrade_info.Length)
					{
						SetUpgradeEventHack(upgrade_ix);
						return upgrade_info[upgrade_ix];
					}
				}
			}
			else if (weapon_type == eSpecialWeaponType.SW_DISCHARGE && Achievements.s_event_playing.weapon_type == eSpecialWeaponType.SW_ALT_P38 && upgrade_info != null && upgrade_info.Length > 0)
			{
				// Discharge played in an event whose weapon is SW_ALT_P38 always uses the top
				// upgrade entry.
				int last_ix = upgrade_info.Length - 1;
				SetUpgradeEventHack(last_ix);
				return upgrade_info[last_ix];
			}
		}
		// Without an event override, an upgrade of -1 or past the array yields the common entry
		// found in Awake.
		if (upgrade >= 0 && upgrade < upgrade_info.Length)
		{
			return upgrade_info[upgrade];
		}
		return m_common_upgrade_info;
	}

	public virtual void SetUpgradeEventHack(object _upgrade_event)
	{
		m_event_upgrade = RuntimeServices.UnboxInt32(_upgrade_event);
	}

	public virtual int GetUpgradeEventHack()
	{
		// Returns -1 when the event blocks the weapon, so callers can show it as unavailable.
		return (m_event_upgrade == -2) ? upgrade : m_event_upgrade;
	}

	public virtual bool IsLockedByEvent()
	{
		// The bomb types and play outside an event are never locked.
		if (Achievements.s_event_playing == null || weapon_type == eSpecialWeaponType.SW_BOMB || weapon_type == eSpecialWeaponType.SW_BOMB_P38 || weapon_type == eSpecialWeaponType.SW_BOMB_SPITFIRE || weapon_type == eSpecialWeaponType.SW_BOMB_YAK || weapon_type == eSpecialWeaponType.SW_BOMB_P40)
		{
			return false;
		}
		// Relies on GetUpgradeInfo having run for the current event, since only it sets
		// m_event_upgrade.
		if (m_event_upgrade != -2)
		{
			return true;
		}
		if (!UsingAmmo() && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE && Achievements.s_event_playing.weapon_type != weapon_type)
		{
			return true;
		}
		return UsingAmmo() && IsAmmoLockedByEvent(ammo);
	}

	public virtual bool IsSidePlanesFormationLockedByEvent(int _formation_ix)
	{
		return false;
	}

	public virtual bool IsWeaponReloading()
	{
		return false;
	}

	public virtual UISprite GetUISprite()
	{
		// Unity's bool conversion is false for a missing or destroyed component, so the lookup
		// repeats until a sprite is found.
		if (!(bool)m_ui_sprite)
		{
			m_ui_sprite = ((UISprite)GetComponent(typeof(UISprite)));
		}
		return m_ui_sprite;
	}

	public virtual UISprite GetSidePlanesFormationUISprite(int _formation_ix)
	{
		return null;
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		// GetUpgradeInfo runs twice here, and each call recomputes the event override; a null
		// entry is skipped.
		if ((bool)GetUpgradeInfo())
		{
			GetUpgradeInfo().SetBulletsSpeedRatio(_bullets_speed_ratio);
		}
	}

	public virtual void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		if ((bool)GetUpgradeInfo())
		{
			GetUpgradeInfo().SetBulletsFirerateRatio(_bullets_firerate_ratio);
		}
	}

	public virtual bool UsingAmmo()
	{
		return ammo != eSpecialWeaponType.SW_NONE;
	}

	public virtual int GetAmmo()
	{
		int result;
		// Without a player inventory, the counts read as 0 and ammo changes are ignored.
		if ((bool)PlayerInventory.s_instance)
		{
			result = PlayerInventory.s_instance.GetAmmo(ammo);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public virtual int GetMaxAmmo()
	{
		int result;
		if ((bool)PlayerInventory.s_instance)
		{
			result = PlayerInventory.s_instance.GetMaxAmmo(ammo);
		}
		else
		{
			result = 0;
		}
		return result;
	}

	public virtual void AddAmmo(int _add_ammo)
	{
		if ((bool)PlayerInventory.s_instance)
		{
			PlayerInventory.s_instance.AddAmmo(ammo, _add_ammo);
		}
	}

	public virtual void SetAmmo(int _ammo)
	{
		if ((bool)PlayerInventory.s_instance)
		{
			PlayerInventory.s_instance.SetAmmo(ammo, _ammo);
		}
	}

	public virtual int GetUpgradeOrAmmo()
	{
		int result;
		if (UsingAmmo())
		{
			result = GetAmmo();
		}
		else
		{
			result = upgrade;
		}
		return result;
	}

	public virtual int GetUpgradeOrAmmoEventHack()
	{
		int result;
		if (UsingAmmo())
		{
			result = GetAmmo();
		}
		else
		{
			result = GetUpgradeEventHack();
		}
		return result;
	}

	public virtual int GetMaxUpgradeOrAmmo()
	{
		int result;
		if (UsingAmmo())
		{
			result = GetMaxAmmo();
		}
		else
		{
			result = max_upgrade;
		}
		return result;
	}

	public virtual void AddAmmoOrUpgrade(int _add_upgrade_or_ammo)
	{
		if (UsingAmmo())
		{
			AddAmmo(_add_upgrade_or_ammo);
		}
		else
		{
			// Clamped to 0..max_upgrade: upgrade 4 plus 3 with max 5 gives 5, and -1 plus 0 gives
			// 0, which unlocks the weapon.
			upgrade = Mathf.Clamp(upgrade + _add_upgrade_or_ammo, 0, max_upgrade);
		}
	}

	public virtual VelvoNia.Objects.GameDataItem Serialize()
	{
		try
		{
			// Holds only the two price bounds, keyed by the weapon type name; any exception is
			// logged and null is returned.
			VelvoNia.Objects.GameDataItem gameDataItem = new VelvoNia.Objects.GameDataItem();
			gameDataItem.Key = ((Enum)weapon_type).ToString();
			gameDataItem.Values = new Dictionary<string, object>();
			gameDataItem.Values["price_min"] = price_min;
			gameDataItem.Values["price_max"] = price_max;
			return gameDataItem;
		}
		catch (Exception ex)
		{
			VelvoNia.Helpers.Logger.LogException(ex);
			return null;
		}
	}

	public virtual void Deserialize(VelvoNia.Objects.GameDataItem _game_data_item)
	{
		try
		{
			// Prices change only when both keys are present, and the upgrade prices are then
			// rebuilt from the new bounds.
			if (_game_data_item.Values.ContainsKey("price_min") && _game_data_item.Values.ContainsKey("price_max"))
			{
				price_min = RuntimeServices.UnboxInt32(_game_data_item.Values["price_min"]);
				price_max = RuntimeServices.UnboxInt32(_game_data_item.Values["price_max"]);
				RecalcUpgradePricesFromMinMax();
			}
			if (upgrade_info != null)
			{
				for (int i = 0; i < upgrade_info.Length; i++)
				{
					if ((bool)upgrade_info[i])
					{
						// Each entry reads its own data by its index; a null entry is skipped.
						upgrade_info[i].Deserialize(_game_data_item, i);
					}
				}
			}
		}
		catch (Exception ex)
		{
			// An exception is logged and swallowed, and the entries after the failing one are not
			// read.
			VelvoNia.Helpers.Logger.LogException(ex);
		}
	}

	public virtual void RecalcUpgradePricesFromMinMax()
	{
		// Both bounds must be positive; otherwise the existing prices are kept.
		if (price_min > 0 && price_max > 0)
		{
			if ((bool)m_common_upgrade_info)
			{
				m_common_upgrade_info.SetPrice(price_min);
				m_common_upgrade_info.currency_type = CurrencyType.CT_COINS;
			}
			int price = 0;
			// Entries past max_upgrade keep their old price; with an empty array last_ix is -1 and
			// the loop does not run.
			int last_ix = Mathf.Min(max_upgrade, upgrade_info.Length - 1);
			for (int i = 0; i <= last_ix; i++)
			{
				// With a single level, last_ix is 0; this branch avoids dividing by zero.
				if (last_ix > 0)
				{
					// Linear spread: price_min 1000, price_max 2550 and last_ix 2 give 1000, 1775
					// and 2550 before rounding.
					price = (int)Mathf.Lerp(price_min, price_max, 1f * i / last_ix);
				}
				else
				{
					price = price_min;
				}
				// Rounds down to a multiple of 100: 1775 becomes 1700 and 2550 becomes 2500.
				price = price / 100 * 100;
				if ((bool)upgrade_info[i])
				{
					upgrade_info[i].SetPrice(price);
					upgrade_info[i].currency_type = CurrencyType.CT_COINS;
				}
			}
		}
	}

	public virtual void SetPlayerInvulnerable(bool _player_invulnerable)
	{
		m_player_invulnerable = _player_invulnerable;
	}

	public virtual void SetSuperDamage(bool _super_damage)
	{
		m_super_damage = _super_damage;
	}

	public virtual void SetAttackTime(float _attack_time)
	{
		m_attack_time = _attack_time;
	}

	public virtual void SetSidePlanesFormation(int _formation_ix)
	{
	}

	/// <summary>
	/// The base weapon reports no formation.
	/// </summary>
	public virtual int GetSidePlanesFormation()
	{
		return -1;
	}

	// Steps the weapon kinds override; a weapon without them does nothing.
	public virtual IEnumerator ActivateWeaponTimed() { yield break; }
	public virtual void DeactivateWeaponParticles() {}
	public virtual void DeactivateWeaponGameObjects() {}
	public virtual IEnumerator Attack2() { yield break; }
	public virtual IEnumerator ActivateLightning() { yield break; }
	public virtual IEnumerator ActivateShield() { yield break; }
	public virtual IEnumerator ActivateTimeWarp() { yield break; }
	public virtual IEnumerator PlayTimeWarpSoundEffects() { yield break; }
	public virtual IEnumerator ActivateTailGunnerTimed() { yield break; }
	public virtual void ActivateTailGunnerScreenFade() {}
	public virtual IEnumerator DeactivateTailGunnerScreenFade() { yield break; }
	public virtual void ActivateTailGunner() {}
	public virtual void DeactivateTailGunner() {}
	public virtual void CollectUgradesFromSideWeapon(PlayerSpecialWeapon _side_weapon) {}
	public virtual void ActivateSideWeapon1(bool _activate) {}
	public virtual void ActivateSideWeapon2(bool _activate) {}
	public virtual void DeactivateSideWeapons() {}
	public virtual void UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos) {}
	public virtual void UpdateSidePlanesRot(Quaternion _side_plane_left_rot, Quaternion _side_plane_right_rot) {}
	public virtual void SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side) {}
	public virtual void ActivateFormation() {}

	/// <summary>
	/// True while at least one active weapon set its bit in the matching mask.
	/// </summary>
	public static bool IsPlayerInvulnerable()
	{
		return PlayerSpecialWeapon.s_player_invulnerable_flags != 0;
	}

	public static bool IsSuperDamage()
	{
		return PlayerSpecialWeapon.s_super_damage_flags != 0;
	}

	public static bool IsSidePlanesNoChain()
	{
		return PlayerSpecialWeapon.s_side_planes_no_chain_flags != 0;
	}

	public static bool IsButtonWeaponActive()
	{
		// True while any exclusive weapon is active, which blocks other exclusive weapons in
		// IsActivable.
		return (PlayerSpecialWeapon.s_special_weapons_flags & PlayerSpecialWeapon.s_exclusive_weapons_flags) != 0;
	}

	public static bool IsWeaponActive(eSpecialWeaponType _weapon_type)
	{
		bool result;
		if (_weapon_type != eSpecialWeaponType.SW_NONE)
		{
			// Uses the same bit formula as Awake, so it matches m_weapon_flag for that type.
			result = ((PlayerSpecialWeapon.s_special_weapons_flags & (1L << ((int)_weapon_type & 63))) != 0);
		}
		else
		{
			result = false;
		}
		return result;
	}

	public static bool IsAmmoLockedByEvent(eSpecialWeaponType _ammo_type)
	{
		if (Achievements.s_event_playing == null)
		{
			return false;
		}
		// Every ammo type is locked when the event forbids special weapons or is itself built
		// around an ammo weapon.
		if (Achievements.HasPlayingEventFlag(EventFlag.EF_NO_SPECIAL_WEAPONS) || UsingAmmo(Achievements.s_event_playing.weapon_type))
		{
			return true;
		}
		// The super cannon is also locked by any of EF_SPECIAL_WEAPON_0..5, and the tail gunner by
		// any of EF_TAIL_GUNNER_0..5.
		if (_ammo_type == eSpecialWeaponType.SW_SUPER_CANNON && (Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_0) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_1) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_2) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_3) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_4) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_5)))
		{
			return true;
		}
		return _ammo_type == eSpecialWeaponType.SW_TAIL_GUNNER && (Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_0) || Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_1) || Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_2) || Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_3) || Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_4) || Achievements.HasPlayingEventFlag(EventFlag.EF_TAIL_GUNNER_5));
	}

	public static bool IsSuperCannonDisabledByEvent()
	{
		return Achievements.s_event_playing != null && (Achievements.HasPlayingEventFlag(EventFlag.EF_NO_SPECIAL_WEAPONS) || Achievements.HasPlayingEventFlag(EventFlag.EF_SPECIAL_WEAPON_0));
	}

	/// <summary>
	/// Classifies a weapon type by itself; the instance UsingAmmo instead checks this weapon's ammo
	/// field.
	/// </summary>
	public static bool UsingAmmo(eSpecialWeaponType _weapon_type)
	{
		switch (_weapon_type)
		{
		case eSpecialWeaponType.SW_ROCKETS_CORSAIR:
		case eSpecialWeaponType.SW_FLAMETHROWER:
		case eSpecialWeaponType.SW_LASER:
		case eSpecialWeaponType.SW_LASER_ARC:
		case eSpecialWeaponType.SW_RTYPE:
		case eSpecialWeaponType.SW_TAIL_GUNNER:
			return true;
		default:
			return false;
		}
	}
}
