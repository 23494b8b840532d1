// Level 1, the main menu: globals, gui_settings, the "Music" object, the player's data kept through the levels
// (GlobalPlayerData), the social objects, the store, and the NGUI menu (GuiMainMenu) with its pages. Each page holds only
// the widgets its code looks up; a button runs the handler the code names for it (GuiMenuButton's own OnClick, or a
// UIButton whose onClick calls the page's method).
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
	static partial void RegisterMainMenu()
	{
		Engine.s_level_builders[globals.s_mainmenu_level_ix] = BuildMainMenuLevel;
	}

	static void BuildMainMenuLevel()
	{
		// Objects wake in the order they are made: globals.Awake reads the settings and the player's data, so it comes after them.
		new GameObject("gui_settings").AddComponent<gui_settings>();
		new GameObject("Music").AddComponent<AudioSource>();
		BuildSocial();
		if (!GlobalPlayerData.s_instance)
			BuildPlayer();
		new GameObject("globals").AddComponent<globals>();
		BillingSystem billing = new GameObject("BillingSystem").AddComponent<BillingSystem>();
		GameObject airplane = new GameObject("gui_airplane");
		airplane.AddComponent<gui_airplane>().airplane_camera = Child(airplane, "airplane_camera").AddComponent<Camera>();
		// The emoji the labels draw: one code (a grinning face), and the template of the texture put over its place.
		EmojiTextures emoji = new GameObject("EmojiResources").AddComponent<EmojiTextures>();
		emoji.list = new System.Collections.Generic.List<string> { "1f600" };
		emoji.TexturePref = Child(emoji.gameObject, "Emoji").AddComponent<UITexture>();
		emoji.TexturePref.gameObject.SetActive(false);
		BuildMenu();
		billing.billing_dialog = BuildBillingDialog(GameObject.Find("MainMenu"));
	}

	//---------------------------------------------------------------------
	// The NGUI menu: root "MainMenu" (GuiMainMenu, GuiEvents, and GuiShop with the weapon shop) with the player info bar, the
	// shared Next and Back buttons and the pages (inactive until opened).
	static void BuildMenu()
	{
		GameObject root = new GameObject("MainMenu");
		root.AddComponent<UIPanel>();
		Child(root, "Camera").AddComponent<UICamera>();
		GuiMainMenu menu = root.AddComponent<GuiMainMenu>();
		root.AddComponent<GuiEvents>();

		GameObject bar = Child(root, "PlayerInfo");
		menu.coins_label = MenuLabel(bar, "Coins", "");
		menu.gems_label = MenuLabel(bar, "Gems", "");
		menu.energy_label = MenuLabel(bar, "Energy", "");
		menu.event_points_label = MenuLabel(bar, "EventPoints", "");
		menu.rank_label = MenuLabel(bar, "Rank", "");
		menu.next_button = MenuButton(root, "Next", eGuiMenuPageType.GMP_SPECIAL_NEXT, "").GetComponent<UIButton>();
		menu.next_button_label = MenuLabel(menu.next_button.gameObject, "Label", "Next");
		MenuButton(root, "Back", eGuiMenuPageType.GMP_SPECIAL_BACK, "");

		GameObject main = Page(root, "MainPage", eGuiMenuPageType.GMP_MAIN_MENU, eGuiMenuPageType.GMP_ARCADE_MAP);
		MenuButton(main, "Campaign", eGuiMenuPageType.GMP_ARCADE_MAP, "");
		MenuButton(main, "Planes", eGuiMenuPageType.GMP_PLANE_SELECTION, "");
		MenuButton(main, "Store", eGuiMenuPageType.GMP_SHOP_COINS, "");
		MenuButton(main, "Achievements", eGuiMenuPageType.GMP_ACHIEVEMENTS, "");
		MenuButton(main, "Events", eGuiMenuPageType.GMP_EVENTS, "");
		MenuButton(main, "Leaderboard", eGuiMenuPageType.GMP_FRIENDS, "");
		MenuButton(main, "Challenges", eGuiMenuPageType.GMP_CHALLENGES, "");
		MenuButton(main, "Chat", eGuiMenuPageType.GMP_CHAT_LIST, "");
		MenuButton(main, "Pilot", eGuiMenuPageType.GMP_PILOT_STATS, "");
		MenuButton(main, "Settings", eGuiMenuPageType.GMP_SETTINGS, "");

		BuildMissionMap(root);
		BuildPlaneSelection(root);
		BuildWeaponShop(root);
		BuildStore(root);
		BuildAchievements(root);
		BuildEvents(root);
		BuildSocialPages(root);
		GameObject settings = Page(root, "SettingsPage", eGuiMenuPageType.GMP_SETTINGS, eGuiMenuPageType.GMP_NONE);
		MenuButton(settings, "CalibrateTilt", eGuiMenuPageType.GMP_CALIBRATE_TILT, "");
		GameObject calibrate = Page(root, "CalibrateTiltPage", eGuiMenuPageType.GMP_CALIBRATE_TILT, eGuiMenuPageType.GMP_NONE);
		Refs(calibrate.AddComponent<GuiSettingsCalibrateTilt>(), "calibrate_tilt_slider");
		// The message dialog (GuiMessagePage, awake from the start) fills its labels on the message page and opens it.
		GameObject message = Page(root, "MessagePage", eGuiMenuPageType.GMP_LEVEL_LOCKED, eGuiMenuPageType.GMP_NONE);
		GuiMessagePage dialog = Child(root, "MessageDialog").AddComponent<GuiMessagePage>();
		dialog.caption_label = MenuLabel(message, "Caption", "");
		dialog.message_label = MenuLabel(message, "Message", "");
		// The message box (GuiShop starts it) is hidden until a message, or a purchase's dim, shows it; its OK closes it.
		MessageBox(root);
		Page(root, "NotEnoughCoinsPage", eGuiMenuPageType.GMP_SHOP_NOT_ENOUGH_COINS, eGuiMenuPageType.GMP_NONE);
		Page(root, "RankUpPage", eGuiMenuPageType.GMP_RANK_LEVEL_UP, eGuiMenuPageType.GMP_NONE);
		BuildShopLinks(root);
		BuildRankUpPage(root);
		BuildMenuParts(root);
	}

	static GuiMessageBox MessageBox(GameObject parent)
	{
		GuiMessageBox box = Child(parent, "MessageBox").AddComponent<GuiMessageBox>();
		box.message_box = Child(box.gameObject, "Box");
		box.message_label = MenuLabel(box.message_box, "Message", "");
		MenuButton(box.message_box, "OK", box, "OnClickOK");
		box.gameObject.SetActive(false);
		return box;
	}

	// The campaign map: one GuiMissionItem per mission (part 1, easy; the survival mission too); a click selects it, a
	// click on a locked one (its lock) says so; the selected one's energy cost shows beside it; Next goes on to the plane
	// selection, whose Next starts the mission. The mission's result pages open on the way back.
	static void BuildMissionMap(GameObject root)
	{
		GameObject map = Page(root, "MapPage", eGuiMenuPageType.GMP_ARCADE_MAP, eGuiMenuPageType.GMP_PLANE_SELECTION);
		for (int i = 0; i < Missions.s_mission_list.Length; i++)
		{
			GameObject go = Child(map, Missions.s_mission_list[i].mission_name.Replace(' ', '_'));
			go.AddComponent<UIButton>();
			GuiMissionItem item = go.AddComponent<GuiMissionItem>();
			item.mission_id = Missions.s_mission_list[i].mission_id;
			item.mission_part = 1;
			item.difficulty = eDifficulty.EASY;
			item.mission_name_ui_label = MenuLabel(go, "Name", "");
			item.mission_locked_ui_root = MenuButton(go, "Locked", item, "OnClick").gameObject;
		}
		GuiMissionEnergyInfo energy = Child(map, "EnergyCost").AddComponent<GuiMissionEnergyInfo>();
		energy.energy_label = MenuLabel(energy.gameObject, "Label", "");
		foreach (eGuiMenuPageType result in new[] { eGuiMenuPageType.GMP_ARCADE_VICTORY, eGuiMenuPageType.GMP_GAME_OVER })
		{
			GuiVictory page = Page(root, result == eGuiMenuPageType.GMP_GAME_OVER ? "GameOverPage" : "VictoryPage", result, eGuiMenuPageType.GMP_ARCADE_MAP).AddComponent<GuiVictory>();
			page.score_label = MenuLabel(page.gameObject, "Score", "");
		}
		// A survival run's result: its score and the best one.
		GuiVictory survival = Page(root, "SurvivalPage", eGuiMenuPageType.GMP_SURVIVAL_VICTORY, eGuiMenuPageType.GMP_ARCADE_MAP).AddComponent<GuiVictory>();
		survival.score_label = MenuLabel(survival.gameObject, "Score", "");
		survival.best_score_label = MenuLabel(survival.gameObject, "Best", "");
	}

	//---------------------------------------------------------------------
	static GameObject Page(GameObject root, string name, eGuiMenuPageType type, eGuiMenuPageType next)
	{
		GameObject go = Child(root, name);
		GuiMenuPage page = go.AddComponent<GuiMenuPage>();
		page.page_type = type;
		page.next_page_type = next;
		go.SetActive(false);
		return go;
	}

	static UILabel MenuLabel(GameObject parent, string name, string text)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	// A button that opens a page (GuiMenuButton takes the click itself).
	static GameObject MenuButton(GameObject parent, string name, eGuiMenuPageType page, string after)
	{
		GameObject go = Child(parent, name);
		go.AddComponent<UIButton>();
		GuiMenuButton button = go.AddComponent<GuiMenuButton>();
		button.activate_page_type = page;
		button.callFunctionAfterEnable = after;
		return go;
	}

	// A button whose click calls the target's method.
	static UIButton MenuButton(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(parent, name).AddComponent<UIButton>();
		if (target != null)
			button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// Each named inspector reference of the component gets a child of that name holding what the field takes (an
	// object, a transform, or a component: a label for an EmojiLabel, a collider for an input).
	static void Refs(MonoBehaviour owner, params string[] fields)
	{
		foreach (string name in fields)
		{
			FieldInfo field = owner.GetType().GetField(name);
			GameObject go = Child(owner.gameObject, name);
			Type type = field.FieldType;
			if (type == typeof(GameObject))
				field.SetValue(owner, go);
			else if (type == typeof(Transform))
				field.SetValue(owner, go.transform);
			else
			{
				if (type == typeof(EmojiLabel))
					go.AddComponent<UILabel>();
				field.SetValue(owner, go.AddComponent(type));
			}
		}
	}
}
