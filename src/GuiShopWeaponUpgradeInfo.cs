/*
 * Shows a shop panel's price, progress slider, name, level or ammo text and upgrade button. The
 * data comes either from the active plane, while it is unpurchased, or from the special weapon in
 * the shop's selected slot. UpdateGui chooses one of four display states: plane price, weapon with
 * a next upgrade, weapon with no next upgrade, or blank. Start caches the button's label and hides
 * the button. OnUpgradeWeapon upgrades the shop's selected weapon, then redraws the shop.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class GuiShopWeaponUpgradeInfo : MonoBehaviour
{
	public UISlider upgrade_slider;

	public UILabel price_label;
	public UILabel price_text_label;
	public GameObject upgrade_button_root;

	public UILabel weapon_name_label;
	public UILabel upgrade_label;

	public UITexture currency_ui_texture;
									/// <summary>
									/// When true, the selected slot is never read, so once the
									/// plane is purchased the panel always falls to the blank
									/// state.
									/// </summary>
									public bool airplane_only = false;
	private UILabel m_buy_label;
	public virtual void Start()
	{
		if (upgrade_button_root != null)
		{
			// Caches the first label under the button so UpdateGui can switch its text between
			// Buy, Upgrade and Buy Ammo. If UpdateGui runs before Start, that text is left
			// unchanged.
			this.m_buy_label = upgrade_button_root.GetComponentInChildren<UILabel>();
			upgrade_button_root.SetActive(false);
		}
	}
	public virtual void UpdateGui()
	{
		// The plane branch only runs when a player controller exists. Without one, the weapon
		// branch is used.
		if (player_controller.s_instance && (player_controller.s_instance.GetActivePlaneModel().IsPurchased() == false))
		{
			if (upgrade_slider != null) upgrade_slider.value = 0;
			if (weapon_name_label != null) weapon_name_label.text = " ";
			if (upgrade_label != null) upgrade_label.text = " ";
			if (upgrade_button_root != null) upgrade_button_root.SetActive(false);

			// The plane's price and currency come from its billing item. If no item is found, the
			// price text and currency icon are hidden.
			BillingItem billing_item = BillingSystem.GetItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type);

			if (billing_item)
			{
				if (price_text_label != null) price_text_label.gameObject.SetActive(true);
				if (price_label != null) price_label.text = billing_item.price.ToString();
				if (currency_ui_texture)
				{
					currency_ui_texture.gameObject.SetActive(true);
					currency_ui_texture.mainTexture = PlayerInventory.GetCurrencyTexture(billing_item.currency_type);
				}
			}
			else
			{
				if (price_text_label != null) price_text_label.gameObject.SetActive(false);
				if (price_label != null) price_label.text = " ";
				if (currency_ui_texture) currency_ui_texture.gameObject.SetActive(false);
			}
		}
		else
		{
			PlayerSpecialWeapon specialWeapon = null;
			if (airplane_only == false)
			{
				GuiShopWeaponSlot selected_slot = GuiShop.GetInstance().GetSelectedSlot();
				if (selected_slot) specialWeapon = selected_slot.GetSpecialWeapon();
			}

			PlayerWeaponUpgradeInfo upgrade_info = specialWeapon ? specialWeapon.GetNextUpgradeInfo() : null;
			if (upgrade_info)
			{
				string price_text = upgrade_info.item_name;
				if(upgrade_info.locked) price_text = "Locked";
				// Shows the localized FULL text instead of a price once the current upgrade or
				// ammo count reaches the maximum.
				string price = specialWeapon.GetUpgradeOrAmmo()>=specialWeapon.GetMaxUpgradeOrAmmo() ? Localization.Get("FULL") : upgrade_info.GetPrice().ToString();
				// The count is shifted by one so that -1 maps to an empty bar. For example, a
				// count of 2 with a max of 4 gives 3/5 = 0.6, and -1 gives 0.
				if (upgrade_slider != null) upgrade_slider.value = Mathf.Clamp01((1 + specialWeapon.GetUpgradeOrAmmo())/((float)specialWeapon.GetMaxUpgradeOrAmmo()+1));
				if (price_text_label != null) price_text_label.gameObject.SetActive(true);
				if (price_label != null) price_label.text = price;
				// An upgrade below 0 means the weapon is not owned, so the label reads Buy. Owned
				// weapons in active slots read Buy Ammo, and all others read Upgrade.
				if (m_buy_label) m_buy_label.text = (specialWeapon.upgrade >= 0) ? (specialWeapon.slot_type != eWeaponSlotType.WST_ACTIVE ? "Upgrade" : "Buy Ammo") : "Buy";

				if (weapon_name_label != null) weapon_name_label.text = Localization.Get(specialWeapon.gui_name);
				if (upgrade_label != null) if(specialWeapon.UsingAmmo()) upgrade_label.text = Localization.Get("Ammo")+" "+specialWeapon.GetAmmo(); else upgrade_label.text = string.Format(Localization.Get("Upgrade_Level_X"), (specialWeapon.upgrade + 1).ToString());
				if (currency_ui_texture)
				{
					currency_ui_texture.gameObject.SetActive(true);
					currency_ui_texture.mainTexture = PlayerInventory.GetCurrencyTexture(upgrade_info.GetCurrencyType());
				}

				// The button shows only when the weapon is below its max upgrade and the next
				// upgrade is not locked.
				bool show_upgrade_button = (specialWeapon.upgrade < specialWeapon.max_upgrade)?true:false;
				if(show_upgrade_button == true)
				{
				   show_upgrade_button = upgrade_info.locked?false:true;
				}
				if (upgrade_button_root) upgrade_button_root.SetActive(show_upgrade_button);
			}
			else	if (specialWeapon)
			{
				// A weapon with no next upgrade info is drawn as full. The slider sits at 1 and
				// the button and currency icon are hidden.
				if (upgrade_slider != null) upgrade_slider.value = 1;
				if (price_text_label != null) price_text_label.gameObject.SetActive(false);
				if (price_label != null)
				{
					price_label.text = Localization.Get("FULL");
				}

				if (weapon_name_label != null) weapon_name_label.text = Localization.Get(specialWeapon.gui_name);
				if (upgrade_label != null) if(specialWeapon.UsingAmmo()) upgrade_label.text = Localization.Get("Ammo")+" "+specialWeapon.GetAmmo(); else upgrade_label.text = string.Format(Localization.Get("Upgrade_Level_X"), (specialWeapon.upgrade + 1).ToString());
				if (upgrade_button_root) upgrade_button_root.SetActive(false);
				if (currency_ui_texture) currency_ui_texture.gameObject.SetActive(false);
			}
			else
			{
				if (upgrade_slider != null) upgrade_slider.value = 0;
				if (price_text_label != null) price_text_label.gameObject.SetActive(false);
				if (price_label != null) price_label.text = " ";
				if (weapon_name_label != null) weapon_name_label.text = " ";
				if (upgrade_label != null) upgrade_label.text = " ";
				if (upgrade_button_root) upgrade_button_root.SetActive(false);
				if (currency_ui_texture) currency_ui_texture.gameObject.SetActive(false);
			}
		}
	}
	public virtual void OnUpgradeWeapon()
	{
		// Does nothing when no weapon is selected.
		if (GuiShop.GetInstance().GetSelectedWeapon())
		{
			GuiShop.GetInstance().GetSelectedWeapon().OnUpgradeWeapon();
			GuiShop.GetInstance().UpdateGui();
		}
	}
}
