// The main menu's player and shop parts: the player's data kept through the levels (BuildPlayer, which a mission uses
// too), plane selection, the weapon shop and the store pages.
using System;
using System.Reflection;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;
using VelvoNia.Wrappers;

public static partial class Levels
{
	// The player's data kept through every level (DontDestroyOnLoad by GlobalPlayerData), as a mission needs it too:
	// root "GlobalPlayerData" (GlobalPlayerData) with
	//   "player" (static_player: player_controller, PlayerInventory) and its plane models "1_Corsair", "2_Mustang" (PlayerPlaneModel,
	//     each with its main cannon "cannon" (PlayerSpecialWeaponCannon) and its upgrades),
	//     and the special weapons (SpecialWeapons.cs),
	//   "Achievements" (Achievements, with its "Global" and "Missions" achievements: EventPages' AchievementsData),
	//   "safe_weapons" (the shared weapons object).
	public static GameObject BuildPlayer()
	{
		GameObject root = new GameObject("GlobalPlayerData");
		GlobalPlayerData data = root.AddComponent<GlobalPlayerData>();
		GameObject player = Child(root, "player");
		data.static_player = player;
		data.safe_weapons = Child(root, "safe_weapons");
		player_controller controller = player.AddComponent<player_controller>();
		// The special weapons' ammo: the super cannon's, full at the start of the tutorial, else as the player's state saved it.
		player.AddComponent<PlayerInventory>().ammo_info_list = new AmmoInfo[] { new AmmoInfo { weapon_type = eSpecialWeaponType.SW_SUPER_CANNON, ammo = 3 } };
		controller.plane_models_list = new PlayerPlaneModel[] {
			PlaneModel(player, "1_Corsair", PlayerPlaneType.PPT_CORSAIR, BillingItemType.BIT_NONE, eSpecialWeaponType.SW_CANNON_CORSAIR, eSpecialWeaponType.SW_LASER),
			PlaneModel(player, "2_Mustang", PlayerPlaneType.PPT_MUSTANG, BillingItemType.BIT_PLANE_MUSTANG, eSpecialWeaponType.SW_MAIN_CANNON, eSpecialWeaponType.SW_LASER_MULTI),
		};
		SpecialWeapons(controller);
		GameObject achievements = Child(root, "Achievements");
		achievements.AddComponent<Achievements>();
		AchievementsData(achievements);
		return root;
	}

	// Each plane's cannon and super cannon have their own weapon types: a weapon's upgrade and slot are saved under its type.
	static PlayerPlaneModel PlaneModel(GameObject player, string name, PlayerPlaneType type, BillingItemType billing, eSpecialWeaponType cannon_type, eSpecialWeaponType super_type)
	{
		GameObject go = Child(player, name);
		PlayerPlaneModel model = go.AddComponent<PlayerPlaneModel>();
		model.plane_type = type;
		model.plane_name = name.Substring(2);
		model.billing_item_type = billing;
		model.plane_renderer = go.AddComponent<MeshRenderer>();
		GameObject cannon_go = Child(go, "cannon");
		PlayerSpecialWeaponCannon cannon = cannon_go.AddComponent<PlayerSpecialWeaponCannon>();
		cannon.weapon_type = cannon_type;
		cannon.gui_name = "Cannon";
		cannon.slot_type = eWeaponSlotType.WST_MAIN;
		cannon.upgrade = 0;
		// Fires all the time, beside the special weapon that a key or button starts.
		cannon.exclusive = false;
		// Each child is a firing stage with its upgrade (the cannon reads them in its Awake).
		for (int i = 0; i < 3; i++)
		{
			GameObject stage = Child(cannon_go, "stage_" + i);
			stage.AddComponent<weapons>();
			UpgradeInfo(stage, "Cannon " + (i + 1), 500 * i);
		}
		model.weapons_main = new PlayerSpecialWeapon[] { cannon };
		// The active slots: 0 the bomb's, free for the shop's active slot; 1 the super cannon, a laser that key 1 fires for
		// attack_time seconds for one shot of the inventory's super-cannon ammo.
		GameObject super_go = Child(go, "super_cannon");
		PlayerSpecialWeaponGeneric super_cannon = super_go.AddComponent<PlayerSpecialWeaponGeneric>();
		super_cannon.weapon_type = super_type;
		super_cannon.gui_name = "Super cannon";
		super_cannon.slot_type = eWeaponSlotType.WST_ACTIVE;
		super_cannon.ammo = eSpecialWeaponType.SW_SUPER_CANNON;
		super_cannon.upgrade = 0;
		super_cannon.attack_time = 5f;
		super_cannon.special_weapon_gos = new GameObject[0];
		super_cannon.attack_2_weapon_gos = new GameObject[0];
		PlayerWeaponUpgradeInfo laser_info = UpgradeInfo(Child(super_go, "upgrade_0"), "Super cannon", 100);
		GameObject laser = Child(laser_info.gameObject, "laser");
		laser.AddComponent<LineRenderer>();
		laser.AddComponent<WeaponLaser>();
		laser.SetActive(false);
		laser_info.weapon_gos = new GameObject[] { laser };
		laser_info.weapon_2_gos = new GameObject[0];
		model.weapons_active = new PlayerSpecialWeapon[] { null, super_cannon };
		return model;
	}

	static PlayerWeaponUpgradeInfo UpgradeInfo(GameObject go, string name, int price)
	{
		PlayerWeaponUpgradeInfo info = go.AddComponent<PlayerWeaponUpgradeInfo>();
		info.item_name = name;
		info.price = price;
		info.currency_type = CurrencyType.CT_COINS;
		info.weapon_gos = new GameObject[0];
		info.weapon_2_gos = new GameObject[0];
		return info;
	}

	// The shop's message box (made with the menu, after the pages): GuiShop starts it.
	static void BuildShopLinks(GameObject root)
	{
		root.GetComponent<GuiShop>().message_box = root.GetComponentInChildren<GuiMessageBox>(true);
		BuildShopTutorial(root);
	}

	// The shop tutorial (GuiTutorial, shown by the plane selection's init while a saved request stands): its steps' buttons over
	// the pages: the plane's upgrade (opens the weapon shop), two pop-ups, the cannon (selects the main weapon slot) and the
	// weapon's upgrade (buys it); each also steps the tutorial on.
	static void BuildShopTutorial(GameObject root)
	{
		GameObject go = Child(root, "ShopTutorial");
		GuiTutorial tutorial = go.AddComponent<GuiTutorial>();
		root.GetComponent<GuiMainMenu>().gui_tutorial = tutorial;
		GameObject upgrade = MenuButton(go, "PlaneUpgrade", eGuiMenuPageType.GMP_SHOP_WEAPONS, "");
		upgrade.GetComponent<UIButton>().onClick.Add(new EventDelegate(tutorial, "OnAdvanceTutorial"));
		tutorial.plane_upgrade_button = upgrade.AddComponent<UIWidget>();
		tutorial.pop_up_1 = MenuButton(go, "PopUp1", tutorial, "OnClickPopup").gameObject;
		tutorial.pop_up_2 = MenuButton(go, "PopUp2", tutorial, "OnClickPopup").gameObject;
		UIButton cannon = MenuButton(go, "Cannon", root.GetComponentInChildren<GuiShopWeaponSlot>(true), "OnWeaponSlotEnter");
		cannon.onClick.Add(new EventDelegate(tutorial, "OnClickCanonButton"));
		tutorial.canon_button = cannon.gameObject;
		UIButton buy = MenuButton(go, "WeaponUpgrade", root.GetComponent<GuiShop>(), "OnBuyItem");
		buy.onClick.Add(new EventDelegate(tutorial, "OnAdvanceTutorial"));
		tutorial.weapon_upgrade_button = buy.gameObject.AddComponent<UIWidget>();
		foreach (Transform step in go.transform)
			step.gameObject.SetActive(false);
		go.SetActive(false);
	}

	// Plane selection: previous/next plane, buy (the page's BuyItem through the store) and the weapon upgrade.
	static void BuildPlaneSelection(GameObject root)
	{
		GameObject page = Page(root, "PlaneSelectionPage", eGuiMenuPageType.GMP_PLANE_SELECTION, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION);
		GuiPlaneSelection sel = page.AddComponent<GuiPlaneSelection>();
		sel.prev_button = MenuButton(page, "PrevPlane", sel, "OnSelectPrevPlane").gameObject;
		sel.next_button = MenuButton(page, "NextPlane", sel, "OnSelectNextPlane").gameObject;
		sel.buy_button_root = MenuButton(page, "Buy", eGuiMenuPageType.GMP_SPECIAL_BUY_ITEM, "");
		sel.upgrade_button_root = MenuButton(page, "Upgrade", eGuiMenuPageType.GMP_SHOP_WEAPONS, "");
		sel.label_price = MenuLabel(page, "Price", "");
		// The weapon preview, 4 s each: the plane's main weapons, then its second active weapon.
		sel.weapon_preview_list = new WeaponPreviewInfo[] { new WeaponPreviewInfo { slot_type = eWeaponSlotType.WST_MAIN }, new WeaponPreviewInfo { weapon_ix = 1 } };
	}

	// The weapon shop: the main weapon's slot with its buy button (the slot's BuyItem through GuiShop.OnBuyItem), and the upgrade
	// info, shown with the page; the menu's GuiShop is added after the info, so that the info starts first.
	static void BuildWeaponShop(GameObject root)
	{
		GameObject page = Page(root, "WeaponShopPage", eGuiMenuPageType.GMP_SHOP_WEAPONS, eGuiMenuPageType.GMP_SPECIAL_LOAD_MISSION);
		page.GetComponent<GuiMenuPage>().activate_other = WeaponUpgradeInfo(root, page);
		GuiShop shop = root.AddComponent<GuiShop>();
		shop.plane_icons = new GuiShopPlaneIconData[0];
		MainWeaponSlot(page, shop);
		// The active slots and the weapons: a weapon's Select picks it (again: equips or unequips it).
		WeaponShopSlots(page, shop);
	}

	// The main weapon's slot with its upgrade, and the page's buy button (the slot's BuyItem through GuiShop.OnBuyItem).
	static GuiShopWeaponSlot MainWeaponSlot(GameObject page, GuiShop shop)
	{
		GuiShopWeaponSlot slot = Child(page, "MainWeaponSlot").AddComponent<GuiShopWeaponSlot>();
		slot.weapon_slot_type = eWeaponSlotType.WST_MAIN;
		slot.ui_toggle = slot.gameObject.AddComponent<UIToggle>();
		slot.upgrade_label = MenuLabel(slot.gameObject, "Upgrade", "");
		slot.item_name_1 = MenuLabel(slot.gameObject, "Name", "");
		slot.price_1 = MenuLabel(slot.gameObject, "Price", "");
		MenuButton(slot.gameObject, "Select", slot, "OnWeaponSlotEnter");
		slot.buy_button_root = MenuButton(page, "Buy", shop, "OnBuyItem").gameObject;
		return slot;
	}

	static GuiShopWeapon ShieldItem(GameObject page)
	{
		return WeaponItem(page, "Shield", eSpecialWeaponType.SW_SHIELD);
	}

	// The selected slot's weapon and its next upgrade; its Upgrade buys the selected weapon's next upgrade. The info and its
	// button lie beside the shop's page, awake as the level starts, so that its Start finds the button's label before the
	// shop's first refresh hides the button; its labels are on the page.
	static GameObject WeaponUpgradeInfo(GameObject shop, GameObject page)
	{
		GuiShopWeaponUpgradeInfo upgrade = Child(shop, "UpgradeInfo").AddComponent<GuiShopWeaponUpgradeInfo>();
		Refs(upgrade, "upgrade_slider", "price_label", "price_text_label", "weapon_name_label", "upgrade_label", "currency_ui_texture");
		upgrade.price_text_label.text = "Price";
		Transform labels = Child(page, "UpgradeInfo").transform;
		while (upgrade.transform.childCount > 0)
			upgrade.transform.GetChild(0).parent = labels;
		upgrade.upgrade_button_root = MenuButton(upgrade.gameObject, "Upgrade", upgrade, "OnUpgradeWeapon").gameObject;
		MenuLabel(upgrade.upgrade_button_root, "Label", "");
		return upgrade.gameObject;
	}

	static GuiShopWeapon WeaponItem(GameObject page, string name, eSpecialWeaponType type)
	{
		GuiShopWeapon item = Child(page, name).AddComponent<GuiShopWeapon>();
		item.weapon_type = type;
		item.item_name_1 = MenuLabel(item.gameObject, "Name", "");
		item.price_1 = MenuLabel(item.gameObject, "Price", "");
		MenuButton(item.gameObject, "Select", item, "OnWeaponEnter");
		// The item's own buy button, which its refresh hides: the weapon shop's upgrade info buys the selected weapon.
		item.buy_button_root = MenuButton(item.gameObject, "Buy", item, "OnUpgradeWeapon").gameObject;
		item.buy_button_label = MenuLabel(item.buy_button_root, "Label", "");
		return item;
	}

	// The store: coins, gems, event points and the daily rewards, each a page of its items. The coins page lists the coin
	// packs sold for gems, and a real-money pack (GuiShopCoins, which GuiShop refreshes) whose Buy asks the store.
	static void BuildStore(GameObject root)
	{
		GameObject coins = Page(root, "StorePage", eGuiMenuPageType.GMP_SHOP_COINS, eGuiMenuPageType.GMP_NONE);
		StoreItems(coins.AddComponent<GuiShopGeneric>(), BillingItemType.BIT_COINS_1, 6);
		MenuButton(coins, "Gems", eGuiMenuPageType.GMP_SHOP_GEMS, "");
		MenuButton(coins, "EventPoints", eGuiMenuPageType.GMP_SHOP_EVENT_POINTS, "");
		MenuButton(coins, "DailyReward", eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, "");
		MenuButton(coins, "RedeemCode", eGuiMenuPageType.GMP_SPECIAL_REDEEM_CODE, "");
		GuiShopCoins pack = Child(coins, "Coins_1").AddComponent<GuiShopCoins>();
		pack.coins = 1000;
		pack.price = 0.99f;
		pack.coins_label = MenuLabel(pack.gameObject, "Amount", "");
		pack.price_label = MenuLabel(pack.gameObject, "Price", "");
		UIButton buy = MenuButton(pack.gameObject, "Buy", pack, "OnBuyCoins");
		buy.onClick.Add(new EventDelegate(() => BillingSystem.BuyCoins(pack)));
		pack.buy_button_root = buy.gameObject;
		GuiShopGeneric gems = Page(root, "GemsPage", eGuiMenuPageType.GMP_SHOP_GEMS, eGuiMenuPageType.GMP_NONE).AddComponent<GuiShopGeneric>();
		StoreItems(gems, BillingItemType.BIT_GEMS_1, 6);
		MenuButton(gems.gameObject, "Restore", gems.GetComponentInChildren<GuiShopGenericItem>(true), "RestoreTransactions");
		GuiShopEventPoints points = Page(root, "EventPointsPage", eGuiMenuPageType.GMP_SHOP_EVENT_POINTS, eGuiMenuPageType.GMP_NONE).AddComponent<GuiShopEventPoints>();
		Refs(points, "waitingPanel");
		StoreItems(points, BillingItemType.BIT_EVENT_POINTS_GEMS, 2);
		// Each prize shows its reward (GuiRewardItem, bound by GuiShopGenericItem to the item's first reward).
		foreach (GuiShopGenericItem item in points.GetComponentsInChildren<GuiShopGenericItem>(true))
		{
			GuiRewardItem reward = Child(item.gameObject, "Reward").AddComponent<GuiRewardItem>();
			reward.amount_label = MenuLabel(reward.gameObject, "Amount", "");
		}
		// The daily rewards open over the page under it (the menu opens them by itself when one is due) and leave the stack
		// as another page opens.
		GameObject daily = Page(root, "DailyRewardPage", eGuiMenuPageType.GMP_SHOP_DAILY_REWARD, eGuiMenuPageType.GMP_NONE);
		daily.GetComponent<GuiMenuPage>().pop_up = true;
		daily.GetComponent<GuiMenuPage>().remove_from_stack = true;
		StoreItems(daily.AddComponent<GuiShopDailyRewards>(), BillingItemType.BIT_DAILY_REWARD_1, 7);
	}

	// The billing dialog (GuiBillingDialog), up while the store answers: its buy and cancel buttons and the redeem code's
	// input show when a redeem code is asked for.
	static GuiBillingDialog BuildBillingDialog(GameObject root)
	{
		GuiBillingDialog dialog = Child(root, "BillingDialog").AddComponent<GuiBillingDialog>();
		dialog.buy_button = MenuButton(dialog.gameObject, "Buy", dialog, "OnBuyClick").gameObject;
		dialog.cancel_button = MenuButton(dialog.gameObject, "Cancel", dialog, "OnCancelClick").gameObject;
		dialog.redeem_code_ui_input = Child(dialog.gameObject, "Code").AddComponent<UIInput>();
		dialog.gameObject.SetActive(false);
		return dialog;
	}

	// A store page and its items (a daily reward page has one item a day of the week): a click on an item selects it, Buy
	// buys the selected one.
	static void StoreItems(GuiShopGeneric shop, BillingItemType first, int count)
	{
		shop.buy_button = MenuButton(shop.gameObject, "Buy", shop, "OnNextButtonClick");
		for (int i = 0; i < count; i++)
		{
			GuiShopGenericItem item = Child(shop.gameObject, (first + i).ToString()).AddComponent<GuiShopGenericItem>();
			item.billing_item_type = first + i;
			item.gameObject.AddComponent<UIButton>();
			item.reward_amount_label = MenuLabel(item.gameObject, "Amount", "");
			item.price_label = MenuLabel(item.gameObject, "Price", "");
		}
	}
}
