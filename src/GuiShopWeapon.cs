/*
 * Drives one shop entry for the special weapon whose type matches weapon_type. UpdateGui finds
 * that weapon in the player inventory, caches it with its next upgrade info, and fills the name,
 * price, star slider, buy label and slot highlight from them. Pointer enter and exit set focus and
 * refresh; entering an entry that GuiShop already has selected equips or unequips it, otherwise it
 * only selects it. OnUpgradeWeapon spends coins to raise the level and equips on the first
 * purchase. Purchases, downgrades and equips save the inventory when a player controller exists
 * and refresh the whole shop.
 */
using UnityEngine;

[System.Serializable]
public class GuiShopWeapon : MonoBehaviour
{
    public eSpecialWeaponType weapon_type;
    public UISprite weapon_sprite;
    public UISlider stars_slider;
    public UILabel price_1;
    public UILabel price_2;
    public UILabel item_name_1;
    public UILabel item_name_2;
    public UILabel buy_button_label;
    public GameObject buy_button_root;
    public GameObject equip_button;
    public GameObject highlight_sprite;
    /// <summary>
    /// Cached by UpdateGui, and kept from the previous call when no weapon matches or no player
    /// controller exists.
    /// </summary>
    private PlayerSpecialWeapon m_special_weapon;
    private PlayerWeaponUpgradeInfo m_upgrade_info;
    /// <summary>
    /// Gates OnUpgradeWeapon; set true by UpdateGui when upgrade info exists, and cleared after
    /// each purchase or equip.
    /// </summary>
    private bool m_buy_enabled;
    private bool m_focused;

    public GuiShopWeapon()
    {
        weapon_type = eSpecialWeaponType.SW_NONE;
    }

    public virtual void UpdateGui()
    {
        if (player_controller.s_instance)
        {
            // The search stops at the first inventory weapon of this type.
            for (int i = 0; i < PlayerInventory.s_instance.m_weapons_all.Length; i++)
            {
                PlayerSpecialWeapon weapon = PlayerInventory.s_instance.m_weapons_all[i];
        
                if (weapon && weapon.weapon_type == weapon_type)
                {
                    m_special_weapon = weapon;
                    m_upgrade_info = m_special_weapon.GetNextUpgradeInfo();
                    break;
                }
            }
        }
    
        // Null upgrade info disables buying and parks the slider at a fixed 0.4.
        if (m_upgrade_info)
        {
            m_buy_enabled = true;
        
            string name = m_upgrade_info.item_name;
            if (m_upgrade_info.locked)
                name = "Locked";
        
            // Shows FULL once upgrade reaches max_upgrade, otherwise the next upgrade's price.
            string price = m_special_weapon.upgrade >= m_special_weapon.max_upgrade ? "FULL" : "$ " + m_upgrade_info.GetPrice().ToString();
                    
            if (stars_slider)
            {
                stars_slider.numberOfSteps = m_special_weapon.max_upgrade + 1;
               // The fill is inverted: with max_upgrade 3 and upgrade 1 there are 4 steps and the
               // value is 1 - 2/4 = 0.5; upgrade -1 gives 1 and upgrade 3 gives 0.
               stars_slider.value = 1.0f - ((1.0f + m_special_weapon.upgrade) / ((float)m_special_weapon.max_upgrade+1.0f));
            }
                    
            if (price_1)
                price_1.text = price;
                
            if (price_2)
                price_2.text = price;
            
            if (item_name_1)
                item_name_1.text = name;
    
            if (item_name_2)
                item_name_2.text = name;
        
            if (buy_button_label)
            {
                // Active and passive weapons still at level -1 show BUY; every other case shows
                // AMMO.
                if ((m_special_weapon.slot_type == eWeaponSlotType.WST_ACTIVE || m_special_weapon.slot_type == eWeaponSlotType.WST_PASIVE) && m_special_weapon.upgrade == -1)
                    buy_button_label.text = "BUY";
                else
                    buy_button_label.text = "AMMO";
            }
            
            if (weapon_sprite && m_special_weapon.GetUISprite())
               weapon_sprite.spriteName = m_special_weapon.GetUISprite().spriteName;
        }
        else
        {
            m_buy_enabled = false;
            if (stars_slider)
                stars_slider.value = 0.4f;
        }
    
        if (equip_button)
            equip_button.SetActive(false);
        
        // The highlight marks weapons that currently sit in a shop slot.
        if (highlight_sprite && m_special_weapon)
            highlight_sprite.SetActive(GuiShop.GetInstance().FindWeaponSlot(m_special_weapon) != null);
    
        // The buy button is always hidden after a refresh.
        BuyButtonActivate(false);
    }

    public virtual void OnWeaponEnter()
    {
        Debug.Log("OnWeaponEnter " + weapon_type);
        m_focused = true;
        UpdateGui();
        
        // A second enter on the already selected entry toggles equipping through OnBuyItem; a
        // first enter only selects it.
        if (GuiShop.GetInstance().GetSelectedWeapon() == this)
            OnBuyItem();
        else
            GuiShop.GetInstance().OnWeaponSelected(this);
    }

    public virtual void BuyButtonActivate(bool _activate)
    {
        if (buy_button_root)
            buy_button_root.SetActive(_activate);
    }

    public virtual void OnWeaponExit()
    {
        m_focused = false;
        UpdateGui();
    }

    public virtual void OnDowngradeItemDEBUG()
    {
        if (globals.s_debug || globals.s_buy_debug)
        {
            if (!m_upgrade_info || !m_special_weapon)
                return;
        
            // Active and passive weapons may drop to -1, which also takes them out of their slot;
            // other types stop at 0.
            int upgrade_limit = (m_special_weapon.slot_type == eWeaponSlotType.WST_ACTIVE || m_special_weapon.slot_type == eWeaponSlotType.WST_PASIVE) ? -1 : 0;
        
            if (m_special_weapon.upgrade > upgrade_limit)
            {
                m_special_weapon.upgrade = m_special_weapon.upgrade - 1;
                m_special_weapon.UpdateWeaponByUpgrade();
            
                if (m_special_weapon.upgrade < 0)
                    GuiShop.GetInstance().RemoveWeaponFromSlot();

                if (player_controller.s_instance)
                    player_controller.s_instance.SaveInventoryState();

                GuiShop.GetInstance().UpdateGui();
            
                // The refund uses the price from the cached upgrade info.
                PlayerInventory.AddCoins(m_upgrade_info.GetPrice());                            
                Debug.Log("Downgrade Item " + m_upgrade_info.item_name);
                GuiShop.GetInstance().UpdateGui();        
            }
        }
    }

    public virtual PlayerSpecialWeapon GetSpecialWeapon()
    {
        return m_special_weapon;
    }

    public virtual void OnUnequipItem()
    {
        if (!m_special_weapon)
            return;
        
        GuiShopWeaponSlot shop_weapon_slot = GuiShop.GetInstance().FindWeaponSlot(m_special_weapon);
        if (shop_weapon_slot)
        {
            // Passing null empties the slot holding this weapon; nothing happens when no slot
            // holds it.
            shop_weapon_slot.EquipItem(null);
            print("OnUnEquipItem()");
        }
    }

    public virtual void OnUpgradeWeapon()
    {
        if (!m_upgrade_info || !m_special_weapon || !m_buy_enabled)
            return;
        
        // With too few coins only a message is shown and no state changes.
        if (PlayerInventory.GetCoins() < m_upgrade_info.GetPrice())
            GuiMessageBox.ShowModal("Not enough coins");
        else
        {                        
            Debug.Log("Buy Item " + m_upgrade_info.item_name);
                        
            PlayerInventory.AddCoins(-m_upgrade_info.GetPrice());
			                       
            // Coins are deducted before the level rises, and UpdateWeaponByUpgrade then applies
            // the new level.
            m_special_weapon.upgrade = m_special_weapon.upgrade + 1;
            m_special_weapon.UpdateWeaponByUpgrade();

            if (player_controller.s_instance)
                player_controller.s_instance.SaveInventoryState();

            m_buy_enabled = false;
            
            GuiShop.GetInstance().UpdateGui();

            // Reaching level 0 marks the first purchase, so the weapon is equipped right away.
            if (m_special_weapon.upgrade == 0)
                OnBuyItem();
        }

    }

    public virtual void OnBuyItem()
    {
        if (!m_special_weapon)
            return;
    
        // Weapons below level 0 cannot be equipped.
        if (m_special_weapon.upgrade < 0)
            return;

        // Active and passive weapons toggle, unequipping if already slotted and otherwise going to
        // an empty slot; other types go through the shop's OnEquipItemHack.
        if (m_special_weapon.slot_type == eWeaponSlotType.WST_ACTIVE || m_special_weapon.slot_type == eWeaponSlotType.WST_PASIVE)
        {
            if (GuiShop.GetInstance().FindWeaponSlot(m_special_weapon))
                OnUnequipItem();
            else
                GuiShop.GetInstance().AddWeaponToEmptySlot();
        }
        else
            GuiShop.GetInstance().OnEquipItemHack();

        m_special_weapon.UpdateWeaponByUpgrade();

        if (player_controller.s_instance)
            player_controller.s_instance.SaveInventoryState();

        // Buying stays disabled until UpdateGui runs again and finds upgrade info.
        m_buy_enabled = false;
        
        GuiShop.GetInstance().UpdateGui();
    }

    public virtual void Main()
    {
    }
}
