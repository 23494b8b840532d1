/*
 * Runs the weapon and coin shop screen through one registered instance. AwakeInit runs once: it
 * gathers the child weapon, coin, upgrade-info and slot components and groups the slots by slot
 * type, and each group remembers its first slot that has a toggle as its selected slot. Picking a
 * weapon, a slot or a tab updates that group's selected slot, m_selected_weapon and
 * m_last_selected_slot, switches the matching toggles on, and then redraws the whole screen
 * through UpdateGui. UpdateGui redraws every child and uses the weapon in the last selected slot
 * to decide which buy button shows. Hiding the shop passes weapon changes to the player and then
 * deactivates the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GuiShop : MonoBehaviour {

  /// <summary>
  /// AwakeInit sets this. ClearStaticData and OnDestroy clear it, so GetInstance returns null
  /// before initialisation and after destruction.
  /// </summary>
  [System.NonSerialized]
  public static GuiShop s_instance;

  public UIPlayTween play_tween_fade_in;

  public UIToggle     equip_button;
  public UIToggle     shop_tab_ui_toggle;
  public UIToggle     main_weapon_ui_toggle;
  public GameObject   buy_plane;
  public UIButton     buy_ammo_button;
  public UIButton     buy_upgrade_button;
  public UILabel      plane_price_label;

  public GuiMessageBox message_box;

  public UIToggle     coins_ui_toggle;

  public UIToggle     debug_buy_ui_toggle;
  public GuiShopPlaneIconData[] plane_icons;

  public GameObject buy_item_effect_root;

  private bool m_initialised;

  private GuiShopWeapon[] m_gui_weapons;
  private GuiShopCoins[] m_gui_coins;

  /// <summary>
  /// The weapon entry picked last. The equip, remove and add methods find their slot data through
  /// this weapon's slot type.
  /// </summary>
  private GuiShopWeapon m_selected_weapon;

  /// <summary>
  /// Holds one entry per slot type value 0..8. Every lookup indexes this by (int)slot_type, so a
  /// slot type value of WST_COUNT or more would fall outside the array.
  /// </summary>
  private GuiWeaponSlotData[] m_slots_data = new GuiWeaponSlotData[(int)eWeaponSlotType.WST_COUNT];

  /// <summary>
  /// Holds the slot picked last, across all slot types, unlike each slot data's own selected slot.
  /// Its weapon drives the buy buttons in UpdateGui, and OnBuyItem and OnUnequipItem act on it.
  /// </summary>
  private GuiShopWeaponSlot m_last_selected_slot;

  private GuiShopWeaponUpgradeInfo[] m_gui_weapon_upgrade_infos;

  [System.NonSerialized]
  private static bool s_unibiller_initialized = false;

  public static GuiShop GetInstance() { return s_instance; }

  public static void ClearStaticData() {
    s_instance = null;
  }

  /// <summary>
  /// The m_initialised guard in AwakeInit makes any second call return at once, whoever calls it
  /// first.
  /// </summary>
  public virtual void Awake() {
    AwakeInit();
  }

  /// <summary>
  /// Drops every reference and lets each slot data entry release its own before it is cleared.
  /// Methods that index m_slots_data need AwakeInit to have run and this not to have run.
  /// </summary>
  public virtual void OnDestroy() {

    m_selected_weapon = null;

    if (m_gui_weapons != null) {
      for ( int i = 0; i < m_gui_weapons.Length; i++ ) { m_gui_weapons[i] = null; }
    }
    m_gui_weapons = null;

    if (m_gui_coins != null) {
      for ( int i = 0; i < m_gui_coins.Length; i++ ) { m_gui_coins[i] = null; }
    }
    m_gui_coins = null;

    if (m_slots_data != null) {
      for ( int i = 0; i < m_slots_data.Length; i++ ) {
        m_slots_data[i].OnDestroy();
        m_slots_data[i] = null;
      }
    }
    m_slots_data = null;

    s_instance = null;

  }

  public virtual void AwakeInit() {

    if (m_initialised) {
      return;
    }
    m_initialised = true;

    s_instance = this;

    // Passing true includes inactive children, so entries on hidden tabs are gathered as well.
    m_gui_weapons = this.gameObject.GetComponentsInChildren<GuiShopWeapon>(true);
    m_gui_coins   = this.gameObject.GetComponentsInChildren<GuiShopCoins>(true);

    m_gui_weapon_upgrade_infos = this.gameObject.GetComponentsInChildren<GuiShopWeaponUpgradeInfo>(true);

    GuiShopWeaponSlot[] gui_weapon_slots = this.gameObject.GetComponentsInChildren<GuiShopWeaponSlot>(true);

    // Groups the slots by slot type value. For example, three slots marked WST_ACTIVE end up in
    // m_slots_data[(int)WST_ACTIVE], in the order GetComponentsInChildren returned them. A type
    // with no slots still gets a data object, so indexing never meets null, but its slot array is
    // left unset.
    for (int i = 0; i < (int)eWeaponSlotType.WST_COUNT; i++) {

      List<GuiShopWeaponSlot> wslots = new List<GuiShopWeaponSlot>();
      for (int j = 0; j < gui_weapon_slots.Length; j++) {
        if ((int)(gui_weapon_slots[j].weapon_slot_type) == i) {
          wslots.Add(gui_weapon_slots[j]);
        }
      }

      m_slots_data[i] = new GuiWeaponSlotData();

      if (wslots.Count != 0) {

        m_slots_data[i].m_gui_weapon_slots = wslots.ToArray();

        // The first slot with a toggle becomes the initial selection. If no slot has a toggle,
        // m_selected_slot stays unset.
        for (int j = 0; j < m_slots_data[i].m_gui_weapon_slots.Length; j++) {
          if (m_slots_data[i].m_gui_weapon_slots[j].ui_toggle) {
            m_slots_data[i].m_selected_slot = m_slots_data[i].m_gui_weapon_slots[j];
            break;
          }
        }

      }

    }
    
    if (message_box) {
      message_box.Init();
    }
    
  }

  /// <summary>
  /// When the main menu is not loaded, nothing is drawn here until OnShowShop is called.
  /// </summary>
  public virtual void Start() {
    if (Missions.IsMainMenuLoaded()) {
      OnShowShop();
    }
  }

  public virtual void OnShowShop() {

    UpdateGui();

    UpdateGui();

    if (play_tween_fade_in) {
      play_tween_fade_in.Play(true);
    }

    if (debug_buy_ui_toggle) {
      debug_buy_ui_toggle.value = globals.s_buy_debug;
    }

    if (buy_item_effect_root) {
      buy_item_effect_root.SetActive(false);
    }

  }

  /// <summary>
  /// The player's weapons are reinitialised on the active plane only after the pause menu and
  /// player have been messaged. The HUD then refreshes, and the shop deactivates itself last.
  /// </summary>
  public virtual void OnHideShop() {

    PlatformUtils.GuiAdsOffsetReset();

    if (!Missions.IsMainMenuLoaded()) {
      PlayerInventory.StoreGameStartCurrencies();
    }

    if (player_controller.s_gui_pause_menu != null) {
      player_controller.s_gui_pause_menu.SendMessage("OnGameStartedFromShop", null, SendMessageOptions.DontRequireReceiver);
    }

    if (player_controller.s_player) {
      player_controller.s_player.SendMessage("OnWeaponUpgrade");
    }

    player_controller.s_instance.GetActivePlaneModel().InitWeapons();

    GuiHud.UpdateGui();

    this.gameObject.SetActive(false);

    // Forces a full garbage collection while the shop is being closed.
    GC.Collect();

  }
  
  /// <summary>
  /// Needs AwakeInit to have filled the child arrays and m_slots_data; an entry for every slot type
  /// value is read.
  /// </summary>
  public virtual void UpdateGui() {

    GuiMainMenu.UpdateGuiPlayerInfoStatic();

    for (int i = 0; i < m_gui_weapons.Length; i++) {
      m_gui_weapons[i].UpdateGui();
    }

    for (int i = 0; i < m_gui_coins.Length; i++) {
      m_gui_coins[i].UpdateGui();
    }

    for (int i = 0; i < m_gui_weapon_upgrade_infos.Length; i++) {
      m_gui_weapon_upgrade_infos[i].UpdateGui();
    }

    for (int i = 0; i < (int)eWeaponSlotType.WST_COUNT; i++) {
      m_slots_data[i].UpdateGui();
    }

    if (buy_plane) {
      buy_plane.SetActive(!player_controller.s_instance.GetActivePlaneModel().IsPurchased());
    }

    if (plane_price_label) {
      plane_price_label.text = player_controller.s_instance.GetActivePlaneModel().price_coins.ToString();
    }

    // The buy buttons follow the weapon in m_last_selected_slot, not m_selected_weapon.
    PlayerSpecialWeapon special_weapon = m_last_selected_slot != null ? m_last_selected_slot.GetSpecialWeapon() : null;

    bool buy_enabled = false;
    bool using_ammo = false;

    // Buying is allowed only when all of these hold: the weapon is not locked by an event, it has
    // a next upgrade, its upgrade or ammo level is below the maximum, and the price fits the
    // player's balance in that upgrade's currency. For example, at price 500 a balance of 480
    // disables the button and 500 enables it.
    if (special_weapon != null && special_weapon.IsLockedByEvent() == false) {

      using_ammo = special_weapon.UsingAmmo();

      PlayerWeaponUpgradeInfo upgrade_info = special_weapon.GetNextUpgradeInfo();

      if( upgrade_info != null && special_weapon.GetUpgradeOrAmmo() < special_weapon.GetMaxUpgradeOrAmmo() ) {

        if( upgrade_info.GetPrice() <= PlayerInventory.GetCurrency(upgrade_info.GetCurrencyType()) ) {
          buy_enabled = true;
        }

      }

    }

    // With a weapon, only the ammo button shows for weapons that use ammo, and only the upgrade
    // button for the rest. With no weapon, both are hidden. Both share one enabled state.
    if (buy_ammo_button) {
      buy_ammo_button.gameObject.SetActive( special_weapon != null && using_ammo == true ? true : false );
      buy_ammo_button.isEnabled = buy_enabled;
    }

    if (buy_upgrade_button) {
      buy_upgrade_button.gameObject.SetActive( special_weapon != null && using_ammo == false ? true : false );
      buy_upgrade_button.isEnabled = buy_enabled;
    }

  }

  public virtual void UpdateRestBuyButtons(GuiShopWeaponSlot _sender) {
  }

  /// <summary>
  /// Searches only the slot data for the weapon's own slot type. A null weapon gives null.
  /// </summary>
  public virtual GuiShopWeaponSlot FindWeaponSlot(PlayerSpecialWeapon _special_weapon) {

    if (_special_weapon == null) {
      return null;
    }

    GuiWeaponSlotData slot_data = m_slots_data[(int)_special_weapon.slot_type];
    GuiShopWeaponSlot slot = slot_data.FindWeaponSlot(_special_weapon);

    return slot;

  }

  /// <summary>
  /// Prefers the slot that already holds the chosen weapon and falls back to that type's selected
  /// slot. The slot found becomes both the type's selection and the last selected slot. The screen
  /// refreshes even when nothing matched.
  /// </summary>
  public virtual void OnWeaponSelected(GuiShopWeapon _sender) {

    m_selected_weapon = _sender;

    GuiShopWeaponSlot slot = null;

    if (m_selected_weapon != null && m_selected_weapon.GetSpecialWeapon() != null) {

      GuiWeaponSlotData slot_data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];

      slot = slot_data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon());

      if (slot == null) {
        slot = slot_data.m_selected_slot;
      }

      if (slot != null) {
        slot_data.m_selected_slot = slot;
        if (slot.ui_toggle) {
          slot.ui_toggle.value = true;
        }
        m_last_selected_slot = slot;
      }

    }

    UpdateGui();

  }

  /// <summary>
  /// Turns the shop tab on. A slot without a toggle is swapped for the slot of the same type and
  /// index from the slot data so that a toggle can be set. If there is no such slot, the method
  /// stops.
  /// </summary>
  public virtual void OnWeaponSlotSelected(GuiShopWeaponSlot _selected_slot) {

    if (_selected_slot == null) {
      return;
    }

    if (shop_tab_ui_toggle) {
      shop_tab_ui_toggle.value = true;
    }

    if (_selected_slot.ui_toggle == null) {

      _selected_slot = m_slots_data[(int)_selected_slot.weapon_slot_type].FindSlotByIndex(_selected_slot.slot_ix);
      if (_selected_slot && _selected_slot.ui_toggle) {
        _selected_slot.ui_toggle.value = true;
      }

    }

    if (_selected_slot == null) {
      return;
    }

    m_slots_data[(int)_selected_slot.weapon_slot_type].m_selected_slot = _selected_slot;

    // A filled slot selects the weapon entry showing that same weapon. An empty slot selects the
    // first weapon entry of the slot's type. Either way that entry's toggle is turned on.
    if (_selected_slot.GetSpecialWeapon()) {
      for (int i = 0; i < m_gui_weapons.Length; i++) {
        if (m_gui_weapons[i].GetSpecialWeapon() && m_gui_weapons[i].GetSpecialWeapon() == _selected_slot.GetSpecialWeapon()) {
          m_selected_weapon = m_gui_weapons[i];
          UIToggle toggle = (UIToggle)m_selected_weapon.gameObject.GetComponent(typeof(UIToggle));
          if (toggle) {
            toggle.value = true;
          }
          break;
        }
      }
    }
    else {
      for (int i = 0; i < m_gui_weapons.Length; i++) {
        if (m_gui_weapons[i].GetSpecialWeapon()) {
          if (m_gui_weapons[i].GetSpecialWeapon().slot_type == _selected_slot.weapon_slot_type) {
            m_selected_weapon = m_gui_weapons[i];
            UIToggle toggle = (UIToggle)m_selected_weapon.gameObject.GetComponent(typeof(UIToggle));
            if (toggle) {
              toggle.value = true;
            }
            break;
          }
        }
      }
    }

    m_last_selected_slot = _selected_slot;
    UpdateEquipButton(_selected_slot);

  }

  /// <summary>
  /// Hides the equip button whatever slot is passed, then redraws the whole screen.
  /// </summary>
  public virtual void UpdateEquipButton(GuiShopWeaponSlot _selected_slot) {

    if (equip_button) {
      equip_button.gameObject.SetActive(false);
    }

    UpdateGui();

  }
  
  public virtual void OnBuyItem() {
    if (GetSelectedSlot() != null) {
      GetSelectedSlot().BuyItem();
    }
  }
  
  /// <summary>
  /// Does nothing more when the selected weapon already sits in a slot of its type. Otherwise it
  /// equips the weapon into the slot returned by FindWeaponSlot(null), if any. The screen is
  /// refreshed in both of the last cases.
  /// </summary>
  public virtual void AddWeaponToEmptySlot() {

    if (m_selected_weapon == null || m_selected_weapon.GetSpecialWeapon() == null) {
      return;
    }

    GuiWeaponSlotData slot_data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];

    GuiShopWeaponSlot slot = slot_data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon());
    if (slot) {
      return;
    }

    slot = slot_data.FindWeaponSlot(null);
    if (slot) {
      slot.EquipItem(m_selected_weapon);
      if (slot.ui_toggle) {
        slot.ui_toggle.value = true;
      }
    }

    UpdateEquipButton(slot);

  }

  /// <summary>
  /// Empties the slot holding the selected weapon, searching only within that weapon's slot type.
  /// </summary>
  public virtual void RemoveWeaponFromSlot() {

    if (m_selected_weapon == null || m_selected_weapon.GetSpecialWeapon() == null) {
      return;
    }

    GuiWeaponSlotData slot_data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];

    GuiShopWeaponSlot slot = slot_data.FindWeaponSlot(m_selected_weapon.GetSpecialWeapon());
    if (slot) {
      slot.EquipItem(null);
      if (slot.ui_toggle) {
        slot.ui_toggle.value = true;
      }
    }

    UpdateEquipButton(slot);

  }

  public virtual void OnEquipItem() {
  }

  /// <summary>
  /// Puts the selected weapon into its type's selected slot, replacing whatever is there, without
  /// calling UpdateGui.
  /// </summary>
  public virtual void OnEquipItemHack() {

    Debug.Log("OnEquipItem()");

    if (m_selected_weapon && m_selected_weapon.GetSpecialWeapon()) {
      GuiWeaponSlotData slot_data = m_slots_data[(int)m_selected_weapon.GetSpecialWeapon().slot_type];
      if (slot_data.m_selected_slot) {
        slot_data.m_selected_slot.EquipItem(m_selected_weapon);
      }
    }

  }

  public virtual void OnUnequipItem() {

    Debug.Log("OnUnEquipItem()");

    if (m_last_selected_slot) {
      m_last_selected_slot.EquipItem(null);
    }
  }

  public virtual GuiShopWeaponSlot GetSelectedSlot() {
    return m_last_selected_slot;
  }

  public virtual GuiShopWeapon GetSelectedWeapon() { 
    return m_selected_weapon;
  }

  /// <summary>
  /// Returns the first live entry with a matching weapon type. Returns null before AwakeInit or
  /// when there is no match.
  /// </summary>
  public virtual GuiShopWeapon GetGuiWeapon(eSpecialWeaponType _weapon_type) {

    if (m_gui_weapons == null) {
      return null;
    }

    for (int i = 0; i < m_gui_weapons.Length; i++) {
      if (m_gui_weapons[i] && m_gui_weapons[i].weapon_type == _weapon_type) {
        return m_gui_weapons[i];
      }
    }

    return null;

  }

  /// <summary>
  /// Works only while general debug or buy debug is switched on.
  /// </summary>
  public virtual void OnResetInventory() {

    if (globals.s_debug == false && globals.s_buy_debug == false) {
      return;
    }

    if (player_controller.s_instance) {
      Debug.Log("Reset Inventory");
      player_controller.s_instance.ClearInventorySavedState();
    }

  }

  /// <summary>
  /// With 1000 coins and a price of 800, the player is left with 200 and the plane is marked
  /// purchased and saved. The refresh then hides buy_plane. With too few coins nothing happens.
  /// </summary>
  public virtual void OnBuyPlane() {

    int plane_price = player_controller.s_instance.GetActivePlaneModel().price_coins;

    if (PlayerInventory.GetCoins() >= plane_price) {

      PlayerInventory.AddCoins(-plane_price);

      player_controller.s_instance.GetActivePlaneModel().Purchase();

      player_controller.s_instance.SaveInventoryState();

      UpdateGui();

    }

  }

  /// <summary>
  /// The shop tab also switches the main-weapon tab on, so both toggles show the main slot type.
  /// </summary>
  public virtual void OnShopTabClicked() {
    if (main_weapon_ui_toggle) {
      main_weapon_ui_toggle.value = true;
    }
    WeaponTabClicked(eWeaponSlotType.WST_MAIN);
  }

  public virtual void OnWeaponTabMainClicked() {
    WeaponTabClicked(eWeaponSlotType.WST_MAIN);
  }

  public virtual void OnWeaponTabActiveClicked() {
    WeaponTabClicked(eWeaponSlotType.WST_ACTIVE);
  }

  public virtual void OnWeaponTabPasiveClicked() {
    WeaponTabClicked(eWeaponSlotType.WST_PASIVE);
  }

  public virtual void OnWeaponTabSidePlanesClicked() {
    WeaponTabClicked(eWeaponSlotType.WST_SIDE_PLANES);
  }

  /// <summary>
  /// Brings back the type's remembered selected slot. If the type has none, m_last_selected_slot
  /// keeps the previous slot, but the equip button and screen are still refreshed.
  /// </summary>
  void WeaponTabClicked(eWeaponSlotType _slot_type) {

    GuiWeaponSlotData slot_data = m_slots_data[(int)_slot_type];

    GuiShopWeaponSlot slot = slot_data.m_selected_slot;
    if (slot) {
      if (slot.ui_toggle) {
        slot.ui_toggle.value = true;
      }

      m_last_selected_slot = slot;
    }

    UpdateEquipButton(slot);

  }

  public virtual void OnCoinsTabClicked() {
    coins_ui_toggle.value = true;
  }

  public virtual void OnCoinsAddClicked() {
    shop_tab_ui_toggle.value = true;
  }

  /// <summary>
  /// Buy debug can be flipped only while s_debug is on, and the toggle is kept in step with it.
  /// </summary>
  public virtual void OnToggleBuyDebug() {
    if (globals.s_debug) {
      globals.s_buy_debug = !globals.s_buy_debug;
      if (debug_buy_ui_toggle) {
        debug_buy_ui_toggle.value = globals.s_buy_debug;
      }
    }
  }

  /// <summary>
  /// Linear search that returns the first icon for the plane type, or null when there is none.
  /// </summary>
  public virtual UISprite FindPlaneIconSprite(PlayerPlaneType _plane_type) {

    for (int i = 0; i < plane_icons.Length; i++) {
      if (plane_icons[i].plane_type == _plane_type) {
        return plane_icons[i].sprite;
      }
    }

    return null;

  }


}
