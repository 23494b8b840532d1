using UnityEngine;
using System;

/// <summary>
/// The shop's weapon slots of one slot type, and the one selected among them.
/// </summary>
[Serializable]
public class GuiWeaponSlotData
{
	public GuiShopWeaponSlot[] m_gui_weapon_slots;
	public GuiShopWeaponSlot m_selected_slot;

	public virtual void OnDestroy()
	{
		if (m_gui_weapon_slots != null)
			for (int i = 0; i < m_gui_weapon_slots.Length; i++)
				m_gui_weapon_slots[i] = null;
		m_gui_weapon_slots = null;
		m_selected_slot = null;
	}

	public virtual void UpdateGui()
	{
		if (m_gui_weapon_slots == null)
			return;
		for (int i = 0; i < m_gui_weapon_slots.Length; i++)
			if (m_gui_weapon_slots[i])
				m_gui_weapon_slots[i].UpdateGui();
	}

	/// <summary>
	/// The slot holding the weapon; null finds the first empty slot.
	/// </summary>
	public virtual GuiShopWeaponSlot FindWeaponSlot(PlayerSpecialWeapon _special_weapon)
	{
		if (m_gui_weapon_slots == null)
			return null;
		for (int i = 0; i < m_gui_weapon_slots.Length; i++)
		{
			GuiShopWeaponSlot slot = m_gui_weapon_slots[i];
			if (!slot)
				continue;
			PlayerSpecialWeapon weapon = slot.GetSpecialWeapon();
			if (_special_weapon == null ? weapon == null : weapon == _special_weapon)
				return slot;
		}
		return null;
	}

	/// <summary>
	/// The first slot with this slot_ix that has a toggle, else the first with this slot_ix.
	/// </summary>
	public virtual GuiShopWeaponSlot FindSlotByIndex(int _slot_ix)
	{
		if (m_gui_weapon_slots == null)
			return null;
		GuiShopWeaponSlot found = null;
		for (int i = 0; i < m_gui_weapon_slots.Length; i++)
		{
			GuiShopWeaponSlot slot = m_gui_weapon_slots[i];
			if (!slot || slot.slot_ix != _slot_ix)
				continue;
			if (slot.ui_toggle)
				return slot;
			if (!found)
				found = slot;
		}
		return found;
	}
}
