// The mission's shop: on the level's path a trigger (EventActivate) lets the shop marker (shop_trigger) in ahead of the camera;
// the player flying into it opens the weapon shop (GuiShop, "Shop"), whose page fades in (play_tween_fade_in shows "Panel"):
// the main weapon's slot with its upgrade, the weapon shop's slots, ammo and upgrade buttons and weapons, the upgrade info
// (its labels on the page; it and its button beside the page, awake with the level), and Play, which closes the shop
// (GuiShop.OnHideShop); the shop's message box says when coins are short.
using UnityEngine;

public static partial class Levels
{
	// Where on the path the marker comes in.
	const float SHOP_TRIGGER_Z = 60f;

	static void BuildMissionShop()
	{
		GameObject marker = new GameObject("shop_marker");
		shop_trigger shop_marker = marker.AddComponent<shop_trigger>();
		// The marker holds a little ahead of where the plane flies: the player steers forward into it.
		shop_marker.camera_distance = 60f;
		SphereCollider marker_collider = marker.AddComponent<SphereCollider>();
		marker_collider.isTrigger = true;
		marker_collider.radius = 10f;
		marker.SetActive(false);
		// player_controller.OnTriggerEnter is the player's side of the meeting: a collider of the plane's (on its Rigidbody), which
		// comes in with the marker. In survival the marker opens the shop by itself when it leaves.
		GlobalPlayerData data = Object.FindObjectOfType<GlobalPlayerData>();
		if (!data || !data.static_player)
			return;
		Transform plane_collider = data.static_player.transform.Find("shop_collider");
		if (!plane_collider)
		{
			data.static_player.AddComponent<Rigidbody>().isKinematic = true;
			plane_collider = Child(data.static_player, "shop_collider").transform;
			// On the plane wherever it is now (the plane selection's preview moves it aside).
			plane_collider.localPosition = Vector3.zero;
			plane_collider.gameObject.AddComponent<SphereCollider>().radius = 3f;
		}
		plane_collider.gameObject.SetActive(false);
		GameObject path_trigger = new GameObject("shop_trigger_start");
		path_trigger.layer = TRIGGER_LAYER;
		path_trigger.transform.position = new Vector3(0f, 0f, SHOP_TRIGGER_Z);
		path_trigger.AddComponent<EventActivate>().activate_objects = new GameObject[] { marker, plane_collider.gameObject };

		GameObject root = new GameObject("Shop");
		root.AddComponent<UIPanel>();
		GuiShop shop = root.AddComponent<GuiShop>();
		shop.plane_icons = new GuiShopPlaneIconData[0];
		GameObject panel = Child(root, "Panel");
		shop.play_tween_fade_in = root.AddComponent<UIPlayTween>();
		shop.play_tween_fade_in.tweenTarget = panel;
		panel.AddComponent<TweenAlpha>();
		MainWeaponSlot(panel, shop);
		WeaponShopSlots(panel, shop);
		WeaponUpgradeInfo(root, panel);
		MenuButton(panel, "Play", shop, "OnHideShop");
		panel.SetActive(false);
		shop.message_box = MessageBox(root);
	}
}
