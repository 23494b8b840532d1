/*
 * Runs a plane-selection menu page. It reads the last chosen plane from saved preferences and
 * moves the player plane to a preview spot. It then keeps the buy, upgrade, lock and price widgets
 * in step with whether the active plane is purchased. Selection changes come from the prev/next
 * buttons, a centering scroll grid polled every frame, or a finished purchase. They are staged in
 * m_prev_sel_plane_ix and committed to player_controller's shared index by UpdatePlaneModel.
 * Update also cycles weapon previews unless an event restricts weapons, and it relies on
 * InitPlaneSelection having set s_plane_cnt and the start position.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class GuiPlaneSelection : MonoBehaviour {
virtual public void InitPlaneSelection() /*as void*/ {
    s_plane_cnt = player_controller.s_instance.plane_models_list.Length ;
    // Keeps the saved index inside the plane list. With 5 planes, a stored 7 becomes 4, and a
    // missing key reads as 0.
    player_controller.s_plane_model_ix = Mathf.Clamp(PlayerPrefs.GetInt("last_selected_plane"), 0, s_plane_cnt - 1);
    m_prev_sel_plane_ix = player_controller.s_plane_model_ix;
    player_controller.s_preview_model_weapon_ix = 1;
    var cur_player_pos/*as Vector3*/ = player_controller.s_player_transform.position;
    // Only x is moved. The start position is captured after the move, so Update's drag offsets are
    // measured from this preview spot.
    cur_player_pos.x = 1000f;
    player_controller.s_player_transform.position = cur_player_pos;
    m_player_start_pos = player_controller.s_player_transform.position;
    PlayerSpecialWeapon.s_main_menu_preview = true;
    player_controller.s_instance.UpdatePlaneModel();
    if (in_game_plane_selection && Missions.IsMainMenuLoaded())
        gui_airplane.Deactivate();
    else
        gui_airplane.Activate();
    // An event that requires a specific plane overrides the saved choice. The staged index is
    // resynced so Update does not read the forced plane as a scroll change.
    if (in_game_plane_selection && !Missions.IsMainMenuLoaded() && Achievements.EventAirplaneSpecific()) {
        player_controller.s_instance.UpdatePlaneModelByType(Achievements.s_event_playing.airplane_type);
        m_prev_sel_plane_ix = player_controller.s_plane_model_ix;
    }
    ActivateFirstSpecificMainWeapon();
    UpdateGui();
    GuiHud.PlaneSelectionSelectBuyPlayButton();
    if (GuiShop.GetInstance())
        GuiShop.GetInstance().UpdateGui();
    if (GuiTutorial.s_show_tutorial && GuiMainMenu.s_instance && GuiMainMenu.s_instance.gui_tutorial)
        GuiMainMenu.s_instance.gui_tutorial.StartTutorial();
}
virtual public void OnMenuPageActivated() /*as void*/ {
    UpdateGui();
}
/// <summary>
/// Rebuilds every widget from the active plane's purchase state and billing item. It is called
/// again after each selection change or purchase.
/// </summary>
virtual public void UpdateGui() /*as void*/ {
    // Bounds check, so a toggle list shorter than the plane list is tolerated.
    if (toggle_list != null && player_controller.s_plane_model_ix < toggle_list.Length  && toggle_list[player_controller.s_plane_model_ix])
        toggle_list[player_controller.s_plane_model_ix] .value = true;
    var plane_item/*as PlaneModel*/ = player_controller.s_instance.GetActivePlaneModel();
    var is_purchased/*as bool*/ = plane_item.IsPurchased();
    if (buy_button_root) {
        buy_button_root.SetActive(!is_purchased);
        var button_script/*as UIButton*/ = buy_button_root.GetComponent<UIButton>();
        if (button_script && !is_purchased) {
            // Buying is enabled only when the player holds at least the price in the item's
            // currency. A missing billing item disables the button.
            var billings_item/*as BillingItem*/ = BillingSystem.GetItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type);
            if (billings_item)
                button_script.isEnabled = PlayerInventory.GetCurrency(billings_item.currency_type) >= billings_item.price;
            else
                button_script.isEnabled = false;
        }
        // Owned planes play the tween in reverse, and unowned planes play it forward toward the
        // buy layout.
        if (buttons_position_tween) {
            if (is_purchased)
                buttons_position_tween.PlayReverse();
            else
                buttons_position_tween.PlayForward();
        }
    }
    if (upgrade_button_root) {
        var button_script/*as UIButton*/ = upgrade_button_root.GetComponent<UIButton>();
        if (button_script)
            button_script.isEnabled = is_purchased ;
    }
    if (exit_to_menu_button_root) {
        // The exit button appears only during a plane-specific event while that plane is not
        // owned.
        if (Achievements.EventAirplaneSpecific() && !is_purchased)
            exit_to_menu_button_root.SetActive(true);
        else
            exit_to_menu_button_root.SetActive(false);
    }
    if (locked_root)
        locked_root.SetActive(!is_purchased);
    if (locked_2_root)
        locked_2_root.SetActive(!is_purchased);
    if (unlocked_root)
        unlocked_root.SetActive(is_purchased);
    if (label_price) {
        // All price widgets are hidden first and at most one is re-shown, so an owned plane shows
        // no price at all.
        label_price.gameObject.SetActive(false);
        if (icon_gems)
            icon_gems.SetActive(false);
        if (icon_coins)
            icon_coins.SetActive(false);
        if (label_rmb_price)
            label_rmb_price.gameObject.SetActive(false);
        if (!is_purchased) {
            var billings_item/*as BillingItem*/ = BillingSystem.GetItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type);
            if (billings_item) {
                // RMB prices use their own label with a localized suffix when that label exists.
                // Otherwise the plain label shows the number, and the coin or gem icon marks the
                // currency.
                if (billings_item.currency_type == CurrencyType.CT_RMB && label_rmb_price) {
                    label_rmb_price.gameObject.SetActive(true);
                    label_rmb_price.text = billings_item.price.ToString() + " " + Localization.Get("RMB");
                }
                else {
                    label_price.gameObject.SetActive(true);
                    label_price.text = billings_item.price.ToString();
                }
                if (icon_gems)
                    icon_gems.SetActive(billings_item.currency_type == CurrencyType.CT_GEMS);
                if (icon_coins)
                    icon_coins.SetActive(billings_item.currency_type == CurrencyType.CT_COINS);
            }
        }
    }
    if (prev_button && next_button) {
        // During a plane-specific event the player cannot browse, so both arrows are hidden.
        prev_button.SetActive(!Achievements.EventAirplaneSpecific());
        next_button.SetActive(!Achievements.EventAirplaneSpecific());
        var button/*as UIButton*/ = prev_button.GetComponent<UIButton>();
        if (button)
            button.isEnabled = player_controller.s_plane_model_ix > 0;
        button = next_button.GetComponent<UIButton>();
        if (button)
            button.isEnabled = player_controller.s_plane_model_ix < s_plane_cnt - 1;
    }
    if (GuiMainMenu.s_instance)
        GuiMainMenu.s_instance.UpdateNextButtonState();
}
/// <summary>
/// Finds the grid child for a plane and centers on it. The index is staged only if a match is
/// found; the actual model change happens later, when Update sees the new centered child.
/// </summary>
virtual public void SelectionScrollCenter(int _center_plane_ix) /*as void*/ {
    if (! plane_selection_scroll_center )
        return;
    var grid_transf/*as Transform*/ = plane_selection_scroll_center.transform;
    
    for (var i/*as int*/ = 0; i < grid_transf.childCount; i++) {
        var child_transf/*as Transform*/ = grid_transf.GetChild(i);
        // Only the name's first character is read, as a 1-based number. A child named "3..." maps
        // to index 2.
        var child_ix/*as int*/ = (int.Parse(child_transf.gameObject.name.Substring(0, 1))) - 1;
        if (child_ix == _center_plane_ix) {
            m_prev_sel_plane_ix = _center_plane_ix;
            plane_selection_scroll_center.CenterOn(child_transf);
            break;
        }
    }
}
virtual public void Update() /*as void*/ {
    // The timer starts at exactly 0.5, so this branch runs once on the first frame. It re-anchors
    // the grid and centers on the current plane, then centers again when the countdown reaches
    // zero.
    if (m_first_scroll_timer > 0) {
        if (m_first_scroll_timer == 0.5f) {
            if (plane_selection_scroll_center && plane_selection_scroll_center.transform.parent)
                plane_selection_scroll_center.transform.parent. gameObject.BroadcastMessage("ResetAnchors", null, SendMessageOptions.DontRequireReceiver);
            SelectionScrollCenter(player_controller.s_plane_model_ix);
        }
        m_first_scroll_timer = Mathf.Max(0, m_first_scroll_timer - Time.deltaTime);
        if (m_first_scroll_timer == 0)
            SelectionScrollCenter(player_controller.s_plane_model_ix);
    }
    else if (plane_selection_scroll_center && !Achievements.EventAirplaneSpecific()) {
        var center_go/*as GameObject*/ = plane_selection_scroll_center.centeredObject;
        if (center_go) {
            var center_plane_ix/*as int*/ = (int.Parse(center_go.name.Substring(0, 1))) - 1;
            if (center_plane_ix != player_controller.s_plane_model_ix && center_plane_ix < player_controller.s_instance.plane_models_list.Length ) {
                // Jumps of more than one step are cut to a single step. If the staged index is 1
                // and child 4 is centered, the grid recenters on 2, and later frames keep
                // stepping.
                if (center_plane_ix > m_prev_sel_plane_ix + 1 && m_prev_sel_plane_ix + 1 < s_plane_cnt)
                    SelectionScrollCenter(m_prev_sel_plane_ix + 1);
                else if (center_plane_ix < m_prev_sel_plane_ix - 1 && m_prev_sel_plane_ix - 1 >= 0)
                    SelectionScrollCenter(m_prev_sel_plane_ix - 1);
                else if (center_plane_ix >= 0 && center_plane_ix < s_plane_cnt) {
                    m_prev_sel_plane_ix = center_plane_ix;
                    UpdatePlaneModel();
                } else
                    SelectionScrollCenter(m_prev_sel_plane_ix);
            }
            // The plane follows the centered child's x position. Each axis is scaled by
            // plane_drag_scale and shifted by plane_offset from the captured start.
            player_controller.s_player_transform.position = m_player_start_pos + plane_offset + plane_drag_scale *  (center_go.transform. position.x);
        }
    }
    // Preview cycling is skipped when an event forces a weapon other than none or the main cannon,
    // or when the super cannon is disabled by the event.
    if (!(Achievements.s_event_playing != null && ((Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_MAIN_CANNON) || PlayerSpecialWeapon.IsSuperCannonDisabledByEvent()))) {
        if (weapon_preview_list != null && weapon_preview_list.Length  > 1) {
            m_weapon_preview_timer += Time.deltaTime;
            // Every 4 seconds the cycle moves to the next entry and wraps to 0 after the last one.
            if (m_weapon_preview_timer > 4.0f) {
                m_weapon_preview_timer = 0;
                m_weapon_preview_ix++;
                if (m_weapon_preview_ix >= weapon_preview_list.Length )
                    m_weapon_preview_ix = 0;
                var weapon_preview_info/*as WeaponPreviewInfo*/ = weapon_preview_list[m_weapon_preview_ix];
                var weapon_bases/*as PlayerSpecialWeapon[]*/ = player_controller.s_instance.GetActivePlaneModel().GetSlotWeapons(weapon_preview_info.slot_type);
                if (weapon_bases != null && weapon_preview_info.weapon_ix < weapon_bases.Length ) {
                    // A main-slot entry restores the default loadout. Any other slot fires just
                    // that weapon, with an attack time of 4 to match the cycle interval.
                    // Out-of-range or null entries are skipped.
                    if (weapon_preview_info.slot_type == eWeaponSlotType.WST_MAIN) {
                        player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
                        player_controller.s_instance.GetActivePlaneModel().InitWeapons();
                        player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
                    }
                    else if (weapon_bases[weapon_preview_info.weapon_ix])  {
                        player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
                        player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
                        weapon_bases[weapon_preview_info.weapon_ix].SetAttackTime(4);
                        weapon_bases[weapon_preview_info.weapon_ix].ActivateWeapon();
                    }
                }
            }
        }
    }
}
virtual public void OnDisable() /*as void*/ {
    // When leaving the menu version of the page, the default loadout is restored and the preview
    // cycle is reset so the next visit starts fresh.
    if (!in_game_plane_selection) {
        player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
        player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
        player_controller.s_instance.GetActivePlaneModel().ActivateFirstSpecificMainWeapon();
        m_weapon_preview_timer = 0;
        m_weapon_preview_ix = 0;
    }
}
/// <summary>
/// Commits the staged index to the shared player index and rebuilds the model, weapons, preview
/// cycle and shop view.
/// </summary>
virtual public void UpdatePlaneModel() /*as void*/ {
    PlayerInventory.s_instance.DeactivateAllWeapons();
    player_controller.s_plane_model_ix = m_prev_sel_plane_ix;
    player_controller.s_instance.UpdatePlaneModel();
    ActivateFirstSpecificMainWeapon();
    m_weapon_preview_timer = 0;
    m_weapon_preview_ix = 0;
    UpdateGui();
    if (GuiShop.GetInstance()) {
        GuiShop.GetInstance().UpdateGui();
        GuiShop.GetInstance().UpdateGui();
    }
    // Focus is left alone while that coin button is selected. Otherwise, focus moves to buy/play
    // when the plane is unowned or when the selected object has gone inactive.
    if (!(UICamera.selectedObject != null && UICamera.selectedObject.name == "Button_Plus_Coins_#667")) {
        if (!player_controller.s_instance.GetActivePlaneModel().IsPurchased() || (UICamera.selectedObject != null && ! UICamera.selectedObject.activeInHierarchy)) //  can be destroyed
            GuiHud.PlaneSelectionSelectBuyPlayButton();
    }
}
virtual public void ActivateMainWeapon() /*as void*/ {
    m_weapon_preview_timer = 0;
    m_weapon_preview_ix = 0;
    player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();
    player_controller.s_instance.GetActivePlaneModel().ActivateSidePlanes(true);
    ActivateFirstSpecificMainWeapon();
}
virtual public void ActivateFirstSpecificMainWeapon() /*as void*/ {
    // An event weapon other than none or the tail gunner is activated on its own. Otherwise the
    // plane's default weapons are initialized.
    if (Achievements.s_event_playing != null && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_TAIL_GUNNER)
        player_controller.s_instance.GetActivePlaneModel().ActivateEventWeapon(Achievements.s_event_playing.weapon_type);
    else
        player_controller.s_instance.GetActivePlaneModel().InitWeapons();
}
virtual public void OnSelectPrevPlane() /*as void*/ {
    if (Achievements.EventAirplaneSpecific())
        return;
    // With a scroll grid, the step is routed through centering and is picked up by Update. Without
    // one, it is committed at once.
    if (m_prev_sel_plane_ix - 1 >= 0) {
        m_prev_sel_plane_ix = m_prev_sel_plane_ix - 1;
        if (plane_selection_scroll_center)
            SelectionScrollCenter(m_prev_sel_plane_ix);
        else
            UpdatePlaneModel();
    }
}
virtual public void OnSelectNextPlane() /*as void*/ {
    if (Achievements.EventAirplaneSpecific())
        return;
    // Stops at the last plane, s_plane_cnt - 1.
    if (m_prev_sel_plane_ix + 1 < s_plane_cnt) {
        m_prev_sel_plane_ix = m_prev_sel_plane_ix + 1;
        if (plane_selection_scroll_center)
            SelectionScrollCenter(m_prev_sel_plane_ix);
        else
            UpdatePlaneModel();
    }
}
virtual public void BuyItem() /*as void*/ {
    BillingSystem.BuyItem(player_controller.s_instance.GetActivePlaneModel().billing_item_type, OnBuyFinishedCB);
}
/// <summary>
/// Refreshes whether or not the purchase succeeded.
/// </summary>
virtual public void OnBuyFinishedCB(bool _success) /*as void*/ {
    UpdateGui();
    UpdatePlaneModel();
}
/// <summary>
/// Staged selection. It can differ from the shared player index until UpdatePlaneModel commits it.
/// </summary>
private int m_prev_sel_plane_ix /*as int*/;
private Vector3 m_player_start_pos /*as Vector3*/ = Vector3.zero;
private int m_weapon_preview_ix /*as int*/;
private float m_weapon_preview_timer /*as single*/;
/// <summary>
/// Update compares against exactly 0.5, so this start value triggers the first-frame re-anchor.
/// </summary>
private float m_first_scroll_timer /*as single*/ = 0.5f;
[NonSerialized]
public static int s_plane_cnt /*as int*/ = 1;
/// <summary>
/// Entries cycled by Update every 4 seconds; fewer than two entries disables cycling.
/// </summary>
public WeaponPreviewInfo[] weapon_preview_list;
public UICenterOnChild plane_selection_scroll_center;
public Vector3 plane_offset = Vector3.zero;
public Vector3 plane_drag_scale = Vector3.one;
public UIToggle[] toggle_list;
public GameObject buy_button_root;
public GameObject upgrade_button_root;
public GameObject locked_root;
public GameObject locked_2_root;
public GameObject unlocked_root;
public GameObject exit_to_menu_button_root;
public UILabel label_price;
public UILabel label_rmb_price;
public GameObject icon_coins;
public GameObject icon_gems;
public GameObject prev_button;
public GameObject next_button;
public UITweener buttons_position_tween;
/// <summary>
/// True for the in-game version of the page. It changes which airplane GUI is shown and skips the
/// loadout reset in OnDisable.
/// </summary>
public bool in_game_plane_selection /*as bool*/;
}
