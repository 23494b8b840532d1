/*
 * Drives one weapon slot in the shop. UpdateGui looks up the active plane model's weapon array for
 * weapon_slot_type and takes entry slot_ix. It caches that weapon and its next upgrade info, then
 * refreshes the slot's sprite, count, formation toggles, lock overlays, price, currency, name,
 * progress and buy button from them. BuyItem and the formation handlers act on those cached
 * fields, so they reflect the state of the last UpdateGui call. BuyItem spends currency on one
 * upgrade, EquipItem writes a chosen weapon (or null) into the array, and OnWeaponSlotEnter
 * reports the selection to GuiShop.
 */
using System;
using UnityEngine;


[Serializable]
public class GuiShopWeaponSlot : MonoBehaviour
{
	/// <summary>
	/// Unity deserializes inspector values after construction, so WST_ACTIVE only holds when the
	/// inspector leaves the field unset.
	/// </summary>
	public GuiShopWeaponSlot() 
	{
		weapon_slot_type = eWeaponSlotType.WST_ACTIVE;
	}
	
	/// <summary>
	/// The unequip button stays hidden until UpdateGui finds this slot both selected in GuiShop and
	/// holding a weapon.
	/// </summary>
	void Start()
	{
		if(unequip_button)
			unequip_button.SetActive(false);
	}

	public eWeaponSlotType weapon_slot_type;
	/// <summary>
	/// Index into the array from GetSlotWeapons; an index at or past its length counts as an empty
	/// slot and hides ui_toggle.
	/// </summary>
	public int slot_ix;
	public UISprite weapon_sprite;
	public UISprite add_plus_sprite;
	public UISlider stars_slider;

	/// <summary>
	/// Toggle i is on while the weapon's upgrade count is greater than i, so a count of 2 lights
	/// toggles 0 and 1.
	/// </summary>
	public UIToggle[] progress_ui_toggles;

	public UILabel price_1;
	public UILabel price_2;
	

	public UITexture currency_1_ui_texture;
	public UITexture currency_2_ui_texture;

	public UILabel item_name_1;
	public UILabel item_name_2;

	public GameObject buy_button_root;
	public UIToggle ui_toggle;

	public UILabel upgrade_label;
	public GameObject unequip_button;
	public GameObject locked_root;

	public UIToggle side_planes_formation_1_ui_toggle;
	public UIToggle side_planes_formation_2_ui_toggle;

	public UISprite side_planes_formation_1_ui_sprite;
	public UISprite side_planes_formation_2_ui_sprite;

	public GameObject side_planes_formation_1_locked;
	public GameObject side_planes_formation_2_locked;
	
	public AudioSource buy_sound;
	
	private PlayerSpecialWeapon m_special_weapon = null;
	private PlayerWeaponUpgradeInfo m_upgrade_info = null;
	private bool m_buy_enabled = false;
	private bool m_focused = false;

	
	public void UpdateGui() 
	{
		// Cleared first so an empty or out-of-range slot never keeps the previous weapon's data
		// for BuyItem.
		m_upgrade_info = null;
		m_special_weapon = null;

		PlayerSpecialWeapon[] weapons = player_controller.s_instance.GetActivePlaneModel().GetSlotWeapons(weapon_slot_type);
		
		if((weapons!=null)&&
		   (slot_ix<weapons.Length))
		{
			m_special_weapon = weapons[slot_ix];
			
			if(m_special_weapon)
			{
				m_upgrade_info = m_special_weapon.GetNextUpgradeInfo();
				
				// The shop's catalogue sprite for this weapon type wins; the weapon's own UI
				// sprite is the fallback.
				GuiShopWeapon gui_weapon = GuiShop.GetInstance() ? GuiShop.GetInstance().GetGuiWeapon(m_special_weapon.weapon_type) : null;
				if(weapon_sprite)
				{
					if(gui_weapon && gui_weapon.weapon_sprite)
					{
						weapon_sprite.atlas = gui_weapon.weapon_sprite.atlas;
						weapon_sprite.spriteName = gui_weapon.weapon_sprite.spriteName;
						weapon_sprite.gameObject.SetActive(true);
					}
					else if(m_special_weapon.GetUISprite())
					{
						weapon_sprite.atlas = m_special_weapon.GetUISprite().atlas;
						weapon_sprite.spriteName = m_special_weapon.GetUISprite().spriteName;
						weapon_sprite.gameObject.SetActive(true);
					}
					else
						weapon_sprite.gameObject.SetActive(false);
				}
					
				if(upgrade_label) 
				{
					upgrade_label.gameObject.SetActive(true);
					// Negative counts are displayed as 0.
					upgrade_label.text = System.Convert.ToString(Mathf.Max(0,m_special_weapon.GetUpgradeOrAmmo()));
				}
				
				if(side_planes_formation_1_ui_toggle&&side_planes_formation_2_ui_toggle)
				{
					side_planes_formation_1_ui_toggle.value = m_special_weapon.GetSidePlanesFormation()==0;
					side_planes_formation_2_ui_toggle.value = m_special_weapon.GetSidePlanesFormation()==1;
				}

				if(side_planes_formation_1_ui_sprite&&side_planes_formation_2_ui_sprite)
				{
					UISprite side_plane_sprite = m_special_weapon.GetSidePlanesFormationUISprite(0);
					if(side_plane_sprite)
					{
						side_planes_formation_1_ui_sprite.atlas = side_plane_sprite.atlas;
						side_planes_formation_1_ui_sprite.spriteName = side_plane_sprite.spriteName;
					}
					side_plane_sprite = m_special_weapon.GetSidePlanesFormationUISprite(1);
					if(side_plane_sprite)
					{
						side_planes_formation_2_ui_sprite.atlas = side_plane_sprite.atlas;
						side_planes_formation_2_ui_sprite.spriteName = side_plane_sprite.spriteName;
					}
				}

				if(side_planes_formation_1_locked && side_planes_formation_2_locked)
				{
					side_planes_formation_1_locked.SetActive(m_special_weapon.IsSidePlanesFormationLockedByEvent(1));
					side_planes_formation_2_locked.SetActive(m_special_weapon.IsSidePlanesFormationLockedByEvent(0));
				}

				if(locked_root)
					locked_root.SetActive(m_special_weapon.IsLockedByEvent() || (globals.s_tutorial && m_special_weapon.UsingAmmo()));
			}
		}

		// When weapons is null the toggle keeps whatever visibility it had.
		if(ui_toggle&&(weapons!=null))
			ui_toggle.gameObject.SetActive(slot_ix<weapons.Length);

		if(!m_special_weapon)
		{
			if(weapon_sprite)
				weapon_sprite.gameObject.SetActive(false);
			if(upgrade_label) 
				upgrade_label.gameObject.SetActive(false);
		}

		// The plus sprite appears exactly when no weapon sprite is shown, which covers empty slots
		// and weapons without a sprite.
		if(add_plus_sprite&&weapon_sprite)
			add_plus_sprite.gameObject.SetActive(!weapon_sprite.gameObject.activeSelf);
		
		bool hide_buy = false;
		
		if((m_upgrade_info!=null)&&(m_special_weapon!=null))
		{
			// Buying is hidden at the maximum count, when event-locked, or for ammo weapons in the
			// tutorial.
			hide_buy = m_special_weapon.GetUpgradeOrAmmoEventHack()>=m_special_weapon.GetMaxUpgradeOrAmmo() ||
						m_special_weapon.IsLockedByEvent() ||
						globals.s_tutorial && m_special_weapon.UsingAmmo();

			// Enabled also requires the next upgrade to be unlocked and the player's balance in
			// its currency to cover the price.
			m_buy_enabled = !hide_buy && !m_upgrade_info.locked && PlayerInventory.GetCurrency(m_upgrade_info.GetCurrencyType())>=m_upgrade_info.GetPrice();
			
			PlayerWeaponUpgradeInfo current_upgrade_info = m_special_weapon.GetUpgradeInfo();
			
			// A single space rather than an empty string keeps the label's text non-empty.
			string current_upgrade_name = current_upgrade_info?Localization.Get(current_upgrade_info.item_name):" "; 
				
			if(m_upgrade_info.locked) current_upgrade_name = "Locked";
				
			string upgrade_price = null;
			
			// Price text is blank for locked or tutorial-ammo weapons, "FULL  " at the maximum,
			// and otherwise the numeric price.
			if (m_special_weapon.IsLockedByEvent() || globals.s_tutorial && m_special_weapon.UsingAmmo())
				upgrade_price = " ";
			else
				upgrade_price = !hide_buy?System.Convert.ToString(m_upgrade_info.GetPrice()):"FULL  ";

			if(stars_slider)
				stars_slider.value = Mathf.Clamp01((1.0f+m_special_weapon.GetUpgradeOrAmmoEventHack())/(m_special_weapon.GetMaxUpgradeOrAmmo()+1));
			
			if(progress_ui_toggles!=null)
				for(int i=0;i<progress_ui_toggles.Length;i++)
					if(progress_ui_toggles[i])
						progress_ui_toggles[i].value = m_special_weapon.GetUpgradeOrAmmoEventHack()>i;
						
			if(price_1) 
				price_1.text = upgrade_price;
			if(price_2) 
				price_2.text = upgrade_price;
			
			if(currency_1_ui_texture) 
				currency_1_ui_texture.mainTexture = !hide_buy?PlayerInventory.GetCurrencyTexture(m_upgrade_info.GetCurrencyType()):null;
			if(currency_2_ui_texture) 
				currency_2_ui_texture.mainTexture = !hide_buy?PlayerInventory.GetCurrencyTexture(m_upgrade_info.GetCurrencyType()):null;
			
			
			if(item_name_1) 
				item_name_1.text = current_upgrade_name;
			if(item_name_2) 
				item_name_2.text = current_upgrade_name;
		}
		else
		{
			// Reached when the slot is empty or the weapon has no next upgrade; every price field
			// is blanked and buying is off.
			m_buy_enabled = false;

			if(stars_slider)
				stars_slider.value = 0;
			
			if(price_1) 
				price_1.text = " ";
			if(price_2) 
				price_2.text = " ";
			
			if(currency_1_ui_texture) 
				currency_1_ui_texture.mainTexture = null;
			if(currency_2_ui_texture) 
				currency_2_ui_texture.mainTexture = null;
			
			if(item_name_1) 
				item_name_1.text = " ";
			if(item_name_2) 
				item_name_2.text = " ";
			
			if(progress_ui_toggles!=null)
				for(int i=0;i<progress_ui_toggles.Length;i++)
					if(progress_ui_toggles[i])
						progress_ui_toggles[i].value = false;
		}

		if(stars_slider && stars_slider.foregroundWidget)
		{
			// The bar's foreground is made fully transparent at value 0 and opaque otherwise.
			float alpha = ( stars_slider.value!=0 ) ? 1.0f : 0;
			Color color = stars_slider.foregroundWidget.color;
			color.a = alpha;
			stars_slider.foregroundWidget.color = color;
		}

		// GuiShop.GetInstance() is dereferenced here without a check, unlike the sprite lookup
		// above.
		if(unequip_button) 
			if (GuiShop.GetInstance().GetSelectedSlot()==this && m_special_weapon!=null)
				unequip_button.SetActive(true);
			else
				unequip_button.SetActive(false);

		// Runs after all refreshes, so a slot on an unpurchased plane or during the next survival
		// round is updated but then deactivated.
		bool slot_enabled = player_controller.s_instance.GetActivePlaneModel().IsPurchased() && !globals.s_survival_next_round;
		
		if(buy_button_root) 
		{
			UIButton button = (UIButton)buy_button_root.GetComponent(typeof(UIButton));
			if(button)
			{
				button.isEnabled = m_buy_enabled;
				
				UIWidget widget = (UIWidget)buy_button_root.GetComponent(typeof(UIWidget));
				if(widget)
					widget.alpha = m_buy_enabled?1.0f:0.35f;
			}
		}

		gameObject.SetActive(slot_enabled);
	}
	
	public PlayerSpecialWeapon GetSpecialWeapon()
	{
		return m_special_weapon;
	}

	/// <summary>
	/// Refreshes first so the cached weapon is current before GuiShop receives this slot.
	/// </summary>
	public void OnWeaponSlotEnter() 
	{
		Debug.Log("OnWeaponSlotEnter "+weapon_slot_type.ToString()+"   ix: "+slot_ix.ToString());
		
		m_focused = true;
		UpdateGui();
		
		GuiShop.GetInstance().OnWeaponSlotSelected(this);
	}

	/// <summary>
	/// Formation 0 is chosen, and the refresh updates both formation toggles.
	/// </summary>
	public void OnSidePlanesFormation1()
	{
		if(m_special_weapon)
			m_special_weapon.SetSidePlanesFormation(0);

		UpdateGui();
	}

	public void OnSidePlanesFormation2()
	{
		if(m_special_weapon)
			m_special_weapon.SetSidePlanesFormation(1);

		UpdateGui();
	}

	public void BuyButtonActivate(bool _activate) 
	{
		if(buy_button_root)
			buy_button_root.SetActive(_activate);	
	}


	/// <summary>
	/// Acts on the weapon and upgrade cached by the last UpdateGui; the guard returns early if
	/// either is missing or buying was disabled.
	/// </summary>
	public void BuyItem() 
	{
		if(!m_upgrade_info || !m_special_weapon || !m_buy_enabled)
			return;
		
		// The balance is checked again because it can change between refresh and click; a
		// shortfall opens the not-enough-coins page.
		if(PlayerInventory.GetCurrency(m_upgrade_info.GetCurrencyType())<m_upgrade_info.GetPrice())
		{
			GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS);
			return;
		}
		
		Debug.Log("Buy Item "+m_upgrade_info.item_name);
		
		Analytics.OnBuyItem(m_special_weapon.weapon_type.ToString(), 1, "Upgrade", m_upgrade_info.GetPrice(), m_upgrade_info.GetCurrencyType().ToString());
		
		// Order matters: the price is deducted, the count is raised by one, and the weapon is
		// rebuilt from its new upgrade before the state is saved.
		PlayerInventory.AddCurrency(m_upgrade_info.GetCurrencyType(),-m_upgrade_info.GetPrice());
		m_special_weapon.AddAmmoOrUpgrade(1);
		m_special_weapon.UpdateWeaponByUpgrade();
		
		if(player_controller.s_instance)
			player_controller.s_instance.SaveInventoryState();
		
		// Blocks repeat purchases until the next UpdateGui recomputes eligibility.
		m_buy_enabled = false;
		GuiShop.GetInstance().UpdateGui();
		
		if(buy_sound)
			buy_sound.Play();
		
		if((GuiShop.GetInstance().buy_item_effect_root)) 
		{
			// The shared purchase effect is reparented onto this slot and centred on it, then its
			// tweens are restarted from the beginning.
			GuiShop.GetInstance().buy_item_effect_root.transform.parent = transform;
			GuiShop.GetInstance().buy_item_effect_root.transform.localPosition = Vector3.zero;
			GuiShop.GetInstance().buy_item_effect_root.SetActive(true);
			GuiShop.GetInstance().buy_item_effect_root.BroadcastMessage("ResetToBeginning", null, SendMessageOptions.DontRequireReceiver );
			GuiShop.GetInstance().buy_item_effect_root.BroadcastMessage("PlayForward", null, SendMessageOptions.DontRequireReceiver );
		}
		
		// Main and side-plane slots also tell the HUD's plane selection to activate the main
		// weapon.
		if((weapon_slot_type==eWeaponSlotType.WST_MAIN)||
			(weapon_slot_type==eWeaponSlotType.WST_SIDE_PLANES))
			GuiHud.PlaneSelectionActivateMainWeapon();
	}

	/// <summary>
	/// A null argument unequips: the slot entry becomes null.
	/// </summary>
	public void EquipItem(GuiShopWeapon _selected_gui_weapon) 
	{
		if(_selected_gui_weapon)
			print("EquipItem "+_selected_gui_weapon.weapon_type.ToString());
		else
			print("UnequipItem");
				
		PlayerSpecialWeapon[] weapons = player_controller.s_instance.GetActivePlaneModel().GetSlotWeapons(weapon_slot_type);
		
		if((weapons!=null)&&
		   (slot_ix<weapons.Length))
		{
			// The caller's catalogue entry supplies the weapon, which is written into the array
			// that GetSlotWeapons returned.
			m_special_weapon = !_selected_gui_weapon?null:_selected_gui_weapon.GetSpecialWeapon();
			weapons[slot_ix] = m_special_weapon;
			
			if(player_controller.s_instance)
			{
				// After saving, every weapon is deactivated, then the plane's first main weapon
				// and its side planes are activated again to match the new loadout.
				player_controller.s_instance.SaveInventoryState();
				if(PlayerInventory.s_instance)
					PlayerInventory.s_instance.DeactivateAllWeapons();
				player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
				player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
			}
		}
		
		// The shop is refreshed even when slot_ix was out of range and nothing changed.
		GuiShop.GetInstance().UpdateGui();
	}	
}
