/*
 * Drives a data-import screen: on start it writes fixed table names into five labels, and every
 * frame it destroys any object named "HUD(Clone)". Each button handler hides its own button, sets
 * UploadData on its target component, then activates that component's GameObject. The events
 * target serves both upload and download, chosen by the flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class GuiImportToDatabase : MonoBehaviour {
    public UIButton import_shop_button;
    public UIButton import_mission_button;
    public UIButton import_events_button;
    public UIButton download_events_button;
    public BillingSystem shop;
    public Missions missions;
    public EventsList events;
    public UILabel dbTable_airplanes_label;
    public UILabel dbTable_events_label;
    public UILabel dbTable_missions_label;
    public UILabel dbTable_player_label;
    public UILabel dbTable_shop_label;

    public virtual void Start() {
        dbTable_airplanes_label.text = "Airplanes_Android";
        dbTable_events_label.text = "Event_Android";
        dbTable_missions_label.text = "Missions_Android";
        dbTable_player_label.text = "PlayerInventory_Android";
        dbTable_shop_label.text = "Shop_Android";
    }

    public virtual void Update() {
        // GameObject.Find searches by exact name on every frame, so a HUD spawned at any time
        // while this runs is removed.
        var hud = GameObject.Find("HUD(Clone)");
        if (hud) UnityEngine.Object.Destroy(hud);
    }
    
    public virtual void ShopButtonClick() {
        NGUITools.SetActive(import_shop_button.gameObject, false);
        // The flag is set before SetActive(true), so it already holds when the shop object becomes
        // active.
        shop.UploadData = true;
        NGUITools.SetActive(shop.gameObject, true);
    }
    
    public virtual void MissionsButtonClick() {
        NGUITools.SetActive(import_mission_button.gameObject, false);
        missions.UploadData = true;
        NGUITools.SetActive(missions.gameObject, true);
    }
    
    public virtual void EventsButtonClick() {
        // Deactivating first makes the later SetActive(true) a real off-to-on change, even if
        // events is already active from an earlier click.
        NGUITools.SetActive(events.gameObject, false);
        NGUITools.SetActive(import_events_button.gameObject, false);
        events.UploadData = true;
        NGUITools.SetActive(events.gameObject, true);
    }
    
    public virtual void EventsDownloadButtonClick() {
        NGUITools.SetActive(events.gameObject, false);
        NGUITools.SetActive(download_events_button.gameObject, false);
        // Same deactivate-then-activate cycle as EventsButtonClick, but with UploadData false.
        events.UploadData = false;
        NGUITools.SetActive(events.gameObject, true);
    }
    
    public virtual void Main() {}
}
