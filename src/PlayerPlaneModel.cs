/*
 * Holds one player plane's stats and its four slot arrays of special weapons (main, active,
 * passive, side planes), and drives those weapons during play. The slot arrays are flattened into
 * a cached array that type lookups, upgrades, event activation and ratio changes go through.
 * InitWeapons and LoadState clear that cache, and it is rebuilt on demand. Slot contents persist
 * per plane type and slot in PlayerPrefs through SaveState, LoadState and ClearSavedState, and
 * LoadStateWeapons hands its result back through a shared field. Side-plane positioning and side
 * weapons are forwarded to the first side-planes entry, and the stats are exchanged as a keyed
 * dictionary by Serialize and Deserialize.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang.Builtins;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class PlayerPlaneModel : MonoBehaviour
{
	/// <summary>
	/// Prefix of every PlayerPrefs key this class writes. With the plane type and slot appended,
	/// PPT_NONE and WST_MAIN give "plane_v10_PPT_NONE_WST_MAIN". Its count is under that key plus
	/// "_cnt", and its entries are under "_ix_0", "_ix_1" and so on.
	/// </summary>
	[NonSerialized]
	public static string s_save_state_name = "plane_v10_";

	public PlayerPlaneType plane_type = PlayerPlaneType.PPT_NONE;

	public Renderer plane_renderer;

	public string plane_name = string.Empty;

	public float armor = 5f;

	public float attack_power_min = 1f;

	public float attack_power_max = 10f;

	public float attack_power_gui = 5f;

	public float health_gui = 100f;

	public float armor_gui = 100f;

	public Material material_hit;

	public Transform shadow;

	public GameObject shield;

	public TrailRenderer wing_trail_left;

	public TrailRenderer wing_trail_right;

	public Texture selection_texture;

	public Texture freeze_texture;

	/// <summary>
	/// Passed to the player controller by InitPlaneModel.
	/// </summary>
	public float max_speed;

	public PlayerSpecialWeapon[] weapons_main;

	/// <summary>
	/// Index 0 is the slot that ActivateBomb and IsBombReloading use. Indices from 1 are the ones
	/// HandleInput reads keys for, and InitWeapons puts each on the HUD slot of the same number.
	/// </summary>
	public PlayerSpecialWeapon[] weapons_active;

	public PlayerSpecialWeapon[] weapons_pasive;

	public PlayerSpecialWeaponSidePlanes[] side_planes;

	public int price_coins = 0;

	public BillingItemType billing_item_type = BillingItemType.BIT_NONE;

	/// <summary>
	/// Cached flat list of all non-null slot weapons, in the order main, active, passive, side
	/// planes. Null means either not built yet or no weapons at all; InitWeaponsArray builds it
	/// only while it is null.
	/// </summary>
	private PlayerSpecialWeapon[] m_weapons;

	/// <summary>
	/// Rank of the active main weapon among the non-null entries of weapons_main, not an index into
	/// the array.
	/// </summary>
	private int m_active_main_weapon_ix = 0;

	/// <summary>
	/// Result of the last LoadStateWeapons call; null when that slot had no saved count.
	/// </summary>
	private PlayerSpecialWeapon[] m_ret_val_weapons_array;

	private bool m_purchased = false;

	public virtual void Start()
	{
		InitWeapons();
	}

	public virtual void InitPlaneModel()
	{
		if ((bool)wing_trail_left)
		{
			wing_trail_left.gameObject.active = false;
		}
		if ((bool)wing_trail_right)
		{
			wing_trail_right.gameObject.active = false;
		}
		player_controller.s_instance.SetMaxSpeed(max_speed);
		InitWeapons();
		base.transform.localRotation = Quaternion.identity;
		// The texture and keyword are set through the global Shader calls, so they reach every
		// material using them, not just this plane. A plane without freeze_texture switches the
		// keyword off for all.
		if ((bool)freeze_texture)
		{
			Shader.SetGlobalTexture("_FreezeTexGlobal", freeze_texture);
			Shader.EnableKeyword("LANVORA_FREEZE_LIGHT_ON");
		}
		else
		{
			Shader.DisableKeyword("LANVORA_FREEZE_LIGHT_ON");
		}
	}

	/// <summary>
	/// Only the slot arrays are saved, one weapon type per slot entry; the stats are not part of
	/// it.
	/// </summary>
	public virtual void SaveState()
	{
		SaveStateWeapons(weapons_main, eWeaponSlotType.WST_MAIN);
		SaveStateWeapons(weapons_active, eWeaponSlotType.WST_ACTIVE);
		SaveStateWeapons(weapons_pasive, eWeaponSlotType.WST_PASIVE);
		SaveStateWeapons(side_planes, eWeaponSlotType.WST_SIDE_PLANES);
	}

	private void SaveStateWeapons(PlayerSpecialWeapon[] _special_weapons, eWeaponSlotType _slot_type)
	{
		string key = s_save_state_name + plane_type + "_" + _slot_type;
		int i = default(int);
		// A null or empty array writes nothing, so keys saved earlier for that slot are left as
		// they were.
		if (_special_weapons != null && Extensions.get_length(_special_weapons) != 0)
		{
			PlayerPrefs.SetInt(key + "_cnt", _special_weapons.Length);
			i = 0;
			while (i < _special_weapons.Length)
			{
				// Empty slots are stored as SW_NONE, which LoadStateWeapons turns back into null.
				PlayerPrefs.SetInt(key + "_ix_" + i, (int)(_special_weapons[i] ? _special_weapons[i].weapon_type : eSpecialWeaponType.SW_NONE));
				i++;
			}
		}
	}

	public virtual void LoadState()
	{
		// LoadStateWeapons resets this field first and hands its array back in it, so each check
		// below sees only the slot just loaded. A slot with no saved count keeps its current
		// array.
		m_ret_val_weapons_array = null;
		LoadStateWeapons(eWeaponSlotType.WST_MAIN);
		if (m_ret_val_weapons_array != null) weapons_main = m_ret_val_weapons_array;
		LoadStateWeapons(eWeaponSlotType.WST_ACTIVE);
		if (m_ret_val_weapons_array != null) weapons_active = m_ret_val_weapons_array;
		LoadStateWeapons(eWeaponSlotType.WST_PASIVE);
		if (m_ret_val_weapons_array != null) weapons_pasive = m_ret_val_weapons_array;
		LoadStateWeapons(eWeaponSlotType.WST_SIDE_PLANES);
		// Side-plane entries are cast with as, so an inventory weapon of another type becomes null
		// in side_planes.
		if (m_ret_val_weapons_array != null) side_planes = System.Array.ConvertAll(m_ret_val_weapons_array, w => w as PlayerSpecialWeaponSidePlanes);
		// Clears the cache so the next InitWeapons or lookup builds it from the loaded slots.
		m_weapons = null;
	}

	private void LoadStateWeapons(eWeaponSlotType _slot_type)
	{
		string key = s_save_state_name + plane_type + "_" + _slot_type;
		// A missing count reads as 0, which leaves the result null.
		int count = PlayerPrefs.GetInt(key + "_cnt", 0);
		int i = default(int);
		m_ret_val_weapons_array = null;
		if (count != 0)
		{
			m_ret_val_weapons_array = new PlayerSpecialWeapon[count];
			i = 0;
			while (i < count)
			{
				eSpecialWeaponType weapon_type = (eSpecialWeaponType)PlayerPrefs.GetInt(key + "_ix_" + i, 666);
				if (weapon_type == eSpecialWeaponType.SW_NONE)
				{
					m_ret_val_weapons_array[i] = null;
				}
				else
				{
					// Weapon instances come from the inventory by type and slot, so the saved data
					// holds only types.
					m_ret_val_weapons_array[i] = PlayerInventory.s_instance.GetWeapon(weapon_type, _slot_type);
				}
				i++;
			}
		}
	}

	public virtual void ClearSavedState()
	{
		ClearSavedStateWeapons(weapons_main, eWeaponSlotType.WST_MAIN);
		ClearSavedStateWeapons(weapons_active, eWeaponSlotType.WST_ACTIVE);
		ClearSavedStateWeapons(weapons_pasive, eWeaponSlotType.WST_PASIVE);
		ClearSavedStateWeapons(side_planes, eWeaponSlotType.WST_SIDE_PLANES);
	}

	/// <summary>
	/// Deletes keys by the lengths of the current arrays. Entries saved beyond those lengths, and
	/// slots that are now null or empty, keep their keys.
	/// </summary>
	private void ClearSavedStateWeapons(PlayerSpecialWeapon[] _special_weapons, eWeaponSlotType _slot_type)
	{
		string key = s_save_state_name + plane_type + "_" + _slot_type;
		int i = default(int);
		if (_special_weapons != null && Extensions.get_length(_special_weapons) != 0)
		{
			PlayerPrefs.DeleteKey(key + "_cnt");
			i = 0;
			while (i < _special_weapons.Length)
			{
				PlayerPrefs.DeleteKey(key + "_ix_" + i);
				i++;
			}
		}
	}

	/// <summary>
	/// Coroutine that shows the wing trails for the start lerp and then fades them out. With
	/// s_lerp_len 3, the trails appear at 0.5 s, fading starts at 2.5 s and they are hidden at
	/// about 3 s, so the whole run lasts about s_lerp_len.
	/// </summary>
	public virtual IEnumerator StartPositionLerp()
	{
		// Both trails are needed; if either is missing, nothing runs.
		if (!wing_trail_left || !wing_trail_right)
		{
			yield break;
		}
		yield return new WaitForSeconds(0.5f);
		wing_trail_left.gameObject.active = true;
		wing_trail_left.time = 0.5f;
		wing_trail_right.gameObject.active = true;
		wing_trail_right.time = 0.5f;
		yield return new WaitForSeconds(player_controller.s_lerp_len - 1f);
		float trail_timer = 0.5f;
		// Trail time falls from 0.5 to 0 by frame time, shortening both trails each frame until
		// they are gone.
		while (trail_timer > 0f)
		{
			wing_trail_left.time = trail_timer;
			wing_trail_right.time = trail_timer;
			trail_timer -= Time.deltaTime;
			yield return null;
		}
		wing_trail_left.gameObject.active = false;
		wing_trail_right.gameObject.active = false;
	}

	/// <summary>
	/// Rebuilds the cache and initializes every cached weapon. It then turns main weapons on
	/// through ActivateMainWeapon, puts the active slots on the HUD and switches passive weapons
	/// on. With no weapons at all, it returns before touching the HUD.
	/// </summary>
	public virtual void InitWeapons()
	{
		// The slots may have changed since the array was built (the shop equips into them), so it
		// is built again from them.
		m_weapons = null;
		InitWeaponsArray();
		if (m_weapons == null)
		{
			return;
		}
		int i = default(int);
		i = 0;
		while (i < m_weapons.Length)
		{
			if ((bool)m_weapons[i])
			{
				m_weapons[i].InitWeapon();
			}
			i++;
		}
		if (weapons_main != null)
		{
			// The main HUD slot is cleared first because ActivateMainWeapon fills it only when two
			// or more main weapons are set.
			if ((bool)GuiHud.s_instance)
			{
				GuiHud.s_instance.SetGuiWeapon(GuiHud.MAIN_WEAPON_SLOT, null);
			}
			ActivateMainWeapon();
		}
		if (weapons_active != null && (bool)GuiHud.s_instance)
		{
			i = 0;
			// All five HUD weapon slots are emptied before refilling, so slots beyond this plane's
			// active count stay empty.
			while (i < 5)
			{
				GuiHud.s_instance.SetGuiWeapon(i, null);
				i++;
			}
			// Active index 0 is skipped here; index i goes to HUD slot i.
			i = 1;
			while (i < weapons_active.Length)
			{
				GuiHud.s_instance.SetGuiWeapon(i, weapons_active[i]);
				i++;
			}
		}
		if (weapons_pasive == null)
		{
			return;
		}
		i = 0;
		// Passive weapons are switched on here, with no input needed.
		while (i < weapons_pasive.Length)
		{
			if ((bool)weapons_pasive[i])
			{
				weapons_pasive[i].ActivateWeapon();
			}
			i++;
		}
	}

	/// <summary>
	/// Flattens the four slot arrays into m_weapons, skipping nulls. This order decides which
	/// weapon the type lookups find first when two share a type. If nothing is found, m_weapons
	/// stays null, which callers treat as no weapons.
	/// </summary>
	public virtual void InitWeaponsArray()
	{
		if (m_weapons != null)
		{
			return;
		}
		int i = default(int);
		System.Collections.Generic.List<PlayerSpecialWeapon> list = new System.Collections.Generic.List<PlayerSpecialWeapon>();
		if (weapons_main != null)
		{
			i = 0;
			while (i < weapons_main.Length)
			{
				if ((bool)weapons_main[i])
				{
					list.Add(weapons_main[i]);
				}
				i++;
			}
		}
		if (weapons_active != null)
		{
			i = 0;
			while (i < weapons_active.Length)
			{
				if ((bool)weapons_active[i])
				{
					list.Add(weapons_active[i]);
				}
				i++;
			}
		}
		if (weapons_pasive != null)
		{
			i = 0;
			while (i < weapons_pasive.Length)
			{
				if ((bool)weapons_pasive[i])
				{
					list.Add(weapons_pasive[i]);
				}
				i++;
			}
		}
		if (side_planes != null)
		{
			i = 0;
			while (i < side_planes.Length)
			{
				if ((bool)side_planes[i])
				{
					list.Add(side_planes[i]);
				}
				i++;
			}
		}
		if (list.Count != 0)
		{
			m_weapons = list.ToArray();
		}
	}

	/// <summary>
	/// Uses the cache as it is and does not build it, so with no cache nothing happens. Only the
	/// first weapon of the type is activated.
	/// </summary>
	public virtual void ActivateWeapon(eSpecialWeaponType _swt)
	{
		if (m_weapons != null)
		{
			for (int i = 0; i < m_weapons.Length; i++)
			{
				if ((bool)m_weapons[i] && m_weapons[i].weapon_type == _swt)
				{
					m_weapons[i].ActivateWeapon();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Places the side planes 13 units to either side of the player, along the player's right axis
	/// flattened to the horizontal plane, then updates the shadow.
	/// </summary>
	public virtual void UpdateInternal()
	{
		Vector3 vector = player_controller.s_player_transform.right;
		vector.y = 0f;
		// If right points straight up or down, flattening leaves a zero vector that Normalize
		// keeps at zero, and both side planes sit at the player position.
		vector.Normalize();
		if (player_controller.s_perspective_correction && !PlayerSpecialWeapon.s_main_menu_preview)
		{
			// Rotates the flat right axis about Y by the correction angle, converted from degrees
			// to radians; this is skipped in the main-menu preview. For right (1,0,0) and 90
			// degrees, x becomes 0 and z becomes 1, so the left plane goes to position minus
			// (0,0,13).
			float sin = Mathf.Sin(0.0174532924f * player_controller.s_perspective_correction_euler_angle_y);
			float cos = Mathf.Cos(0.0174532924f * player_controller.s_perspective_correction_euler_angle_y);
			float x = vector.x;
			float z = vector.z;
			vector.x = x * cos - z * sin;
			vector.z = x * sin + z * cos;
		}
		vector *= 13f;
		UpdateSidePlanesPos(player_controller.s_player_transform.position - vector, player_controller.s_player_transform.position + vector);
		player_controller.s_instance.UpdateShadow();
	}

	/// <summary>
	/// Side-plane positioning, rotation and side-weapon calls in this class go only to the first
	/// entry of side_planes.
	/// </summary>
	public virtual void UpdateSidePlanesPos(Vector3 _side_plane_left_pos, Vector3 _side_plane_right_pos)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].UpdateSidePlanesPos(_side_plane_left_pos, _side_plane_right_pos);
		}
	}

	public virtual void UpdateSidePlanesRot(Quaternion _side_plane_left_rot, Quaternion _side_plane_right_rot)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].UpdateSidePlanesRot(_side_plane_left_rot, _side_plane_right_rot);
		}
	}

	/// <summary>
	/// Uses the existing cache without building it.
	/// </summary>
	public virtual void UpgradeWeapon(eBonusType bonus_type)
	{
		if (m_weapons == null)
		{
			return;
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i])
			{
				m_weapons[i].UpgradeWeapon(bonus_type);
			}
		}
	}

	/// <summary>
	/// Reads special-weapon keys and activates at most one active weapon. It then handles main
	/// weapon switching and the debug upgrade keys.
	/// </summary>
	public virtual void HandleInput()
	{
		int count = (weapons_active == null) ? default(int) : Extensions.get_length(weapons_active);
		// Slot i answers to input value i - 1, so slot 1 uses the first eWeaponSlotInput and slot
		// 0 has no key here. Entries whose slot_type isn't WST_ACTIVE are ignored.
		for (int i = 1; i < count; i++)
		{
			PlayerSpecialWeapon playerSpecialWeapon = weapons_active[i];
			if (!((UnityEngine.Object)playerSpecialWeapon != (UnityEngine.Object)null) || playerSpecialWeapon.slot_type != eWeaponSlotType.WST_ACTIVE || !InputMy.GetSpecialWeaponKey((eWeaponSlotInput)(i - 1)))
			{
				continue;
			}
			// During the tutorial only the current tutorial action is accepted. The tail gunner
			// press marks the action done and uses one ammo without activating the weapon, and the
			// super cannon works only from slot 1.
			if (globals.s_tutorial)
			{
				if (player_controller.s_instance.GetTutorialAction() == TutorialActionType.TA_TAIL_GUNNER && playerSpecialWeapon.weapon_type == eSpecialWeaponType.SW_TAIL_GUNNER)
				{
					player_controller.s_instance.SetTutorialActionDone(true);
					playerSpecialWeapon.AddAmmo(-1);
					break;
				}
				if (player_controller.s_instance.GetTutorialAction() == TutorialActionType.TA_SUPER_CANON && i == 1 && playerSpecialWeapon.IsActivable())
				{
					ActivateOneSlotWeapon(i, weapons_active);
					break;
				}
			}
			else if (playerSpecialWeapon.IsActivable() && player_controller.s_instance.IsAlive() && !player_controller.s_instance.IsAnimated())
			{
				// Outside the tutorial, the weapon must be activable and the player alive and not
				// animating. The loop stops after one activation.
				ActivateOneSlotWeapon(i, weapons_active);
				break;
			}
		}
		// The switch key cycles main weapons only when weapons_main has more than one slot.
		if (InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_WEAPON_1_2) && weapons_main != null && Extensions.get_length(weapons_main) > 1)
		{
			ActivateNextMainWeapon();
		}
		// When globals.s_debug is set, key 0 raises the first main weapon's upgrade up to
		// max_upgrade and key 9 lowers it down to 0. Each change is reapplied with
		// UpdateWeaponByUpgrade.
		if (globals.s_debug && weapons_main != null && Extensions.get_length(weapons_main) > 0 && (bool)weapons_main[0])
		{
			if (Input.GetKeyDown(KeyCode.Alpha0))
			{
				if (weapons_main[0].upgrade < weapons_main[0].max_upgrade)
				{
					weapons_main[0].upgrade++;
					weapons_main[0].UpdateWeaponByUpgrade();
				}
			}
			else if (Input.GetKeyDown(KeyCode.Alpha9) && weapons_main[0].upgrade > 0)
			{
				weapons_main[0].upgrade--;
				weapons_main[0].UpdateWeaponByUpgrade();
			}
		}
	}

	/// <summary>
	/// Advances the active rank among non-null main weapons and wraps around: with three, rank 2
	/// becomes 0. With fewer than two non-null entries, nothing changes.
	/// </summary>
	public virtual void ActivateNextMainWeapon()
	{
		if (weapons_main != null && Extensions.get_length(weapons_main) > 1)
		{
			int count = 0;
			for (int i = 0; i < weapons_main.Length; i++)
			{
				if ((bool)weapons_main[i])
				{
					count++;
				}
			}
			if (count > 1)
			{
				m_active_main_weapon_ix = (m_active_main_weapon_ix + 1) % count;
				ActivateMainWeapon();
			}
		}
	}

	/// <summary>
	/// Makes the first non-null main weapon whose type isn't SW_CANNON_CORSAIR active, by its rank
	/// among non-null entries. For [corsair, null, X], the corsair counts as rank 0, the null is
	/// skipped and X gets rank 1. If every set entry is a corsair, rank 0 is used.
	/// </summary>
	public virtual void ActivateFirstSpecificMainWeapon()
	{
		if (weapons_main != null && Extensions.get_length(weapons_main) > 0)
		{
			m_active_main_weapon_ix = 0;
			int weapon_ix = 0;
			for (int i = 0; i < weapons_main.Length; i++)
			{
				if (!weapons_main[i])
				{
					continue;
				}
				if (weapons_main[i].weapon_type != eSpecialWeaponType.SW_CANNON_CORSAIR)
				{
					m_active_main_weapon_ix = weapon_ix;
					ActivateMainWeapon();
					return;
				}
				weapon_ix++;
			}
			ActivateMainWeapon();
		}
	}

	/// <summary>
	/// Builds the cache if needed, switches off every cached weapon, then switches off the side
	/// weapons.
	/// </summary>
	public virtual void DeactivateAllWeapons()
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i])
			{
				m_weapons[i].DeactivateWeapon();
			}
		}
		DeactivateSideWeapons();
	}

	/// <summary>
	/// Returns the first cached weapon of the type, searched in the order main, active, passive,
	/// side planes, or null.
	/// </summary>
	public virtual PlayerSpecialWeapon FindWeapon(eSpecialWeaponType _weapon_type)
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return null;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i] && m_weapons[i].weapon_type == _weapon_type)
			{
				return m_weapons[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Switches main weapons on or off by m_active_main_weapon_ix and updates the HUD. It always
	/// ends by turning side weapon 1 on and side weapon 2 off, even with no main weapons.
	/// </summary>
	public virtual void ActivateMainWeapon()
	{
		if (weapons_main != null && Extensions.get_length(weapons_main) > 0)
		{
			// With a single slot, that weapon is switched on and the rank isn't used.
			if (Extensions.get_length(weapons_main) <= 1)
			{
				if ((bool)weapons_main[0])
				{
					weapons_main[0].ActivateWeapon(true);
				}
			}
			else
			{
				int i = default(int);
				int count = 0;
				i = 0;
				while (i < weapons_main.Length)
				{
					if ((bool)weapons_main[i])
					{
						count++;
					}
					i++;
				}
				if (count > 1)
				{
					// Each non-null main weapon is switched on only if its rank equals
					// m_active_main_weapon_ix. The HUD's MAIN_WEAPON_SLOT shows the weapon that
					// comes next in the cycle, not the current one. With three weapons and index 2,
					// weapon 0 is shown.
					int next_ix = (m_active_main_weapon_ix + 1) % count;
					count = 0;
					i = 0;
					while (i < weapons_main.Length)
					{
						if ((bool)weapons_main[i])
						{
							weapons_main[i].ActivateWeapon(count == m_active_main_weapon_ix);
							if ((bool)GuiHud.s_instance && count == next_ix)
							{
								GuiHud.s_instance.SetGuiWeapon(GuiHud.MAIN_WEAPON_SLOT, weapons_main[i]);
							}
							count++;
						}
						i++;
					}
				}
				else if ((bool)weapons_main[0])
				{
					// Here fewer than two entries are non-null, and index 0 is switched on if it
					// is set.
					weapons_main[0].ActivateWeapon(true);
				}
			}
		}
		ActivateSideWeapon1(true);
		ActivateSideWeapon2(false);
	}

	/// <summary>
	/// Turns off every main weapon and side weapon 1; side weapon 2 is left as it is.
	/// </summary>
	public virtual void DeactivateMainWeapon()
	{
		if (weapons_main != null && Extensions.get_length(weapons_main) > 0)
		{
			for (int i = 0; i < weapons_main.Length; i++)
			{
				if ((bool)weapons_main[i])
				{
					weapons_main[i].ActivateWeapon(false);
				}
			}
		}
		ActivateSideWeapon1(false);
	}

	public virtual void ActivateSideWeapon1(bool _activate)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].ActivateSideWeapon1(_activate);
		}
	}

	public virtual void ActivateSideWeapon2(bool _activate)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].ActivateSideWeapon2(_activate);
		}
	}

	public virtual void DeactivateSideWeapons()
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].DeactivateSideWeapons();
		}
	}

	public virtual void SetSidePlanesAnimatedTransform(Transform _animated_transform, bool _left_side)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			side_planes[0].SetSidePlanesAnimatedTransform(_animated_transform, _left_side);
		}
	}

	public virtual void ActivateSidePlanes(bool _activate)
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0)
		{
			if (_activate)
			{
				side_planes[0].ActivateWeapon();
			}
			else
			{
				side_planes[0].DeactivateWeapon();
			}
		}
	}

	/// <summary>
	/// Only the left side plane reacts, and only when it exists and its game object is active.
	/// </summary>
	public virtual void SidePlanesOnBombFire()
	{
		if (side_planes != null && Extensions.get_length(side_planes) != 0 && (bool)side_planes[0].side_plane_left && (bool)side_planes[0].side_plane_left.gameObject.active)
		{
			side_planes[0].side_plane_left.OnBombFire();
		}
	}

	/// <summary>
	/// Switches on the entry at _weapon_ix and switches off every other non-null entry of the
	/// array. The dynamic weapon selection is hidden only when the chosen entry is set, and an
	/// index out of range turns all of them off.
	/// </summary>
	public virtual void ActivateOneSlotWeapon(int _weapon_ix, PlayerSpecialWeapon[] _special_weapons)
	{
		int count = (_special_weapons == null) ? default(int) : Extensions.get_length(_special_weapons);
		for (int i = 0; i < count; i++)
		{
			PlayerSpecialWeapon playerSpecialWeapon = _special_weapons[i];
			if ((bool)playerSpecialWeapon)
			{
				if (i == _weapon_ix)
				{
					playerSpecialWeapon.ActivateWeapon();
					GuiHud.HideWeaponSelectionDynamic();
				}
				else
				{
					playerSpecialWeapon.DeactivateWeapon();
				}
			}
		}
	}

	/// <summary>
	/// Each inactive shield among the active slots gets one more ammo and is switched on, so two
	/// shields would both be triggered.
	/// </summary>
	public virtual void ActivateShieldWeapon()
	{
		if (weapons_active == null)
		{
			return;
		}
		for (int i = 0; i < weapons_active.Length; i++)
		{
			PlayerSpecialWeapon playerSpecialWeapon = weapons_active[i];
			if (!((UnityEngine.Object)playerSpecialWeapon == (UnityEngine.Object)null) && playerSpecialWeapon.weapon_type == eSpecialWeaponType.SW_SHIELD && !playerSpecialWeapon.IsWeaponActive())
			{
				// Below the maximum, the ammo is added before activation; at the maximum, it is
				// added after.
				if (playerSpecialWeapon.GetAmmo() < playerSpecialWeapon.GetMaxAmmo())
				{
					playerSpecialWeapon.AddAmmo(1);
					playerSpecialWeapon.ActivateWeapon();
					continue;
				}
				playerSpecialWeapon.ActivateWeapon();
				playerSpecialWeapon.AddAmmo(1);
			}
		}
	}

	/// <summary>
	/// Uses 1000 as the attack time.
	/// </summary>
	public virtual void ActivateEventWeapon(eSpecialWeaponType _weapon_type)
	{
		ActivateEventWeapon(_weapon_type, 1000f);
	}

	/// <summary>
	/// Starts an event weapon. Every cached weapon is switched off except side planes, which are
	/// switched on unless the event has EF_NO_SIDE_PLANES, and then the requested weapon is
	/// switched on. Does nothing when the cache hasn't been built.
	/// </summary>
	public virtual void ActivateEventWeapon(eSpecialWeaponType _weapon_type, float _special_weapon_attack_time)
	{
		if (m_weapons == null)
		{
			return;
		}
		// SW_MAIN_CANNON stands for whatever the first main weapon is; its real type is used for
		// the lookup and recorded on the playing event.
		if (_weapon_type == eSpecialWeaponType.SW_MAIN_CANNON && !RuntimeServices.EqualityOperator(weapons_main, (object)null) && Extensions.get_length(weapons_main) > 0 && (UnityEngine.Object)weapons_main[0] != (UnityEngine.Object)null)
		{
			_weapon_type = weapons_main[0].weapon_type;
			Achievements.s_event_playing.weapon_type = _weapon_type;
		}
		// The weapon is found before the loop, which also switches it off; it is switched on again
		// below.
		PlayerSpecialWeapon playerSpecialWeapon = FindWeapon(_weapon_type);
		bool side_planes_allowed = !Achievements.HasPlayingEventFlag(EventFlag.EF_NO_SIDE_PLANES);
		for (int i = 0; i < m_weapons.Length; i++)
		{
			PlayerSpecialWeapon weapon = m_weapons[i];
			if (!((UnityEngine.Object)weapon == (UnityEngine.Object)null))
			{
				if (weapon.slot_type == eWeaponSlotType.WST_SIDE_PLANES && side_planes_allowed)
				{
					m_weapons[i].ActivateWeapon();
				}
				else
				{
					m_weapons[i].DeactivateWeapon();
				}
			}
		}
		if (!playerSpecialWeapon)
		{
			return;
		}
		// An active-slot weapon gets the given attack time, super damage off, invulnerability off
		// unless it is the tail gunner, and one more ammo, using the same ordering as
		// ActivateShieldWeapon.
		if (playerSpecialWeapon.slot_type == eWeaponSlotType.WST_ACTIVE)
		{
			playerSpecialWeapon.SetAttackTime(_special_weapon_attack_time);
			playerSpecialWeapon.SetSuperDamage(false);
			if (playerSpecialWeapon.weapon_type != eSpecialWeaponType.SW_TAIL_GUNNER)
			{
				playerSpecialWeapon.SetPlayerInvulnerable(false);
			}
			if (playerSpecialWeapon.GetAmmo() < playerSpecialWeapon.GetMaxAmmo())
			{
				playerSpecialWeapon.AddAmmo(1);
				playerSpecialWeapon.ActivateWeapon();
			}
			else
			{
				playerSpecialWeapon.ActivateWeapon();
				playerSpecialWeapon.AddAmmo(1);
			}
		}
		else
		{
			playerSpecialWeapon.ActivateWeapon();
		}
	}

	/// <summary>
	/// Reports on the first cached weapon of the type; false when none matches or there are no
	/// weapons.
	/// </summary>
	public virtual bool IsWeaponReloading(eSpecialWeaponType _swt)
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return false;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i] && m_weapons[i].weapon_type == _swt)
			{
				return m_weapons[i].IsWeaponReloading();
			}
		}
		return false;
	}

	/// <summary>
	/// Active slot 0 is treated as the bomb.
	/// </summary>
	public virtual bool IsBombReloading()
	{
		return weapons_active != null && (bool)weapons_active[0] && weapons_active[0].IsWeaponReloading();
	}

	public virtual void ActivateBomb()
	{
		if (weapons_active != null && (bool)weapons_active[0])
		{
			weapons_active[0].ActivateWeapon();
		}
	}

	public virtual bool IsWeaponActive(eSpecialWeaponType _swt)
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return false;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i] && m_weapons[i].weapon_type == _swt)
			{
				return m_weapons[i].IsWeaponActive();
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the live slot array, not a copy, so writing its entries changes the plane. The cache
	/// only follows after InitWeapons or LoadState clears it, and unknown slot types give null.
	/// </summary>
	public virtual PlayerSpecialWeapon[] GetSlotWeapons(eWeaponSlotType _slot_type)
	{
		return (_slot_type != eWeaponSlotType.WST_ACTIVE) ? ((_slot_type != eWeaponSlotType.WST_PASIVE) ? ((_slot_type != eWeaponSlotType.WST_MAIN) ? ((_slot_type != eWeaponSlotType.WST_SIDE_PLANES) ? null : side_planes) : weapons_main) : weapons_pasive) : weapons_active;
	}

	public virtual bool IsPurchased()
	{
		return true;
	}

	public virtual void Purchase()
	{
		m_purchased = true;
	}

	/// <summary>
	/// Builds the cache if needed and passes the ratio to every cached weapon.
	/// </summary>
	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i])
			{
				m_weapons[i].SetBulletsSpeedRatio(_bullets_speed_ratio);
			}
		}
	}

	public virtual void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		if (m_weapons == null)
		{
			InitWeaponsArray();
			if (m_weapons == null)
			{
				return;
			}
		}
		for (int i = 0; i < m_weapons.Length; i++)
		{
			if ((bool)m_weapons[i])
			{
				m_weapons[i].SetBulletsFirerateRatio(_bullets_firerate_ratio);
			}
		}
	}

	/// <summary>
	/// Exports the plane's armor and attack stats under its plane type name; health_gui and
	/// armor_gui are not written. Returns null after logging if anything throws.
	/// </summary>
	public virtual VelvoNia.Objects.GameDataItem Serialize()
	{
		try
		{
			VelvoNia.Objects.GameDataItem gameDataItem = new VelvoNia.Objects.GameDataItem();
			gameDataItem.Key = plane_type.ToString();
			gameDataItem.Values = new System.Collections.Generic.Dictionary<string, object>();
			gameDataItem.Values["armor"] = armor;
			gameDataItem.Values["attack_power_min"] = attack_power_min;
			gameDataItem.Values["attack_power_max"] = attack_power_max;
			gameDataItem.Values["attack_power_gui"] = attack_power_gui;
			return gameDataItem;
		}
		catch (Exception exception)
		{
			VelvoNia.Helpers.Logger.LogException(exception);
			return null;
		}
	}

	/// <summary>
	/// Reads the values Serialize writes plus an optional armor_gui, unboxing each as a float.
	/// </summary>
	public virtual void Deserialize(VelvoNia.Objects.GameDataItem _game_data_item)
	{
		// Fields are read in order and stop at the first missing or bad value, except armor_gui,
		// which is read only when present. Fields read before that keep their new values, and the
		// rest keep their old ones.
		try
		{
			armor = RuntimeServices.UnboxSingle(_game_data_item.Values["armor"]);
			if (_game_data_item.Values.ContainsKey("armor_gui"))
			{
				armor_gui = RuntimeServices.UnboxSingle(_game_data_item.Values["armor_gui"]);
			}
			attack_power_min = RuntimeServices.UnboxSingle(_game_data_item.Values["attack_power_min"]);
			attack_power_max = RuntimeServices.UnboxSingle(_game_data_item.Values["attack_power_max"]);
			attack_power_gui = RuntimeServices.UnboxSingle(_game_data_item.Values["attack_power_gui"]);
		}
		catch (Exception exception)
		{
			VelvoNia.Helpers.Logger.LogException(exception);
		}
	}

	public virtual void Main()
	{
	}
}
