// The main menu's achievement and event parts: the achievements the player's "Achievements" object holds (global ones
// and the campaign's mission objectives), the achievements page, the objectives panel of the map, the events list (a
// row template GuiEvents copies for each event) and an event's details; the HUD's achievement note in a mission.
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
	// The achievements under the player's "Achievements" object: "Global" (counted over every play, with reward tiers:
	// planes, tanks, objectives reached, challenges sent, kills with bombs) and "Missions" (a mission part's objectives,
	// each with its reward).
	public static void AchievementsData(GameObject achievements)
	{
		GameObject global = Child(achievements, "Global");
		GlobalAchievement(global, "ACH_PLANES", eEnemyType.AIRPLANE, 100);
		GlobalAchievement(global, "ACH_TANKS", eEnemyType.TANK, 50);
		GlobalAchievement(global, "ACH_GOALS", eEnemyType.MISSION_GOAL, 10);
		GlobalAchievement(global, "ACH_CHALLENGES", eEnemyType.CHALLENGE_SEND, 10);
		GlobalAchievement(global, "ACH_BOMBS", eEnemyType.ENEMY, 20).weapon_type = eSpecialWeaponType.SW_BOMB;
		GameObject missions = Child(achievements, "Missions");
		MissionAchievement(missions, "M_BERLIN_1_PLANE", "Shoot down a plane", eEnemyType.AIRPLANE, 1, 100);
		MissionAchievement(missions, "M_BERLIN_1_PLANES", "Shoot down 20 planes", eEnemyType.AIRPLANE, 20, 300);
		GoalsData(achievements);
	}

	// A global achievement: a tier every tenth of the way and one at the end, coins each.
	static AchievementEx GlobalAchievement(GameObject group, string identifier, eEnemyType enemy, int count)
	{
		AchievementEx ach = Child(group, identifier).AddComponent<AchievementEx>();
		ach.identifier = identifier;
		ach.short_name = identifier;
		ach.enemy_type = enemy;
		ach.condition_count = count;
		ach.rewards.rewards_list = new Reward[] { Coins(count / 10, 50), Coins(count, 500) };
		return ach;
	}

	// An objective of the first campaign part (Berlin 1, part 1, easy, arcade).
	static void MissionAchievement(GameObject group, string identifier, string name, eEnemyType enemy, int count, int coins)
	{
		AchievementEx ach = Child(group, identifier).AddComponent<AchievementEx>();
		ach.identifier = identifier;
		ach.short_name = name;
		ach.mission_id = MissionId.BERLIN_1;
		ach.enemy_type = enemy;
		ach.condition_count = count;
		// Its coins, and a rank for the pilot.
		ach.rewards.rewards_list = new Reward[] { Coins(count, coins), Prize(RewardType.RT_XP, count, 1) };
	}

	static Reward Coins(int condition, int coins)
	{
		return Prize(RewardType.RT_COINS, condition, coins);
	}

	static Reward Prize(RewardType type, int condition, int amount)
	{
		Reward reward = new Reward();
		reward.reward_type = type;
		reward.reward = amount;
		reward.condition = condition;
		return reward;
	}

	// The achievements page (a row per global achievement) and the objectives panel of the map (a row per objective of
	// the selected mission).
	static void BuildAchievements(GameObject root)
	{
		GameObject page = Page(root, "AchievementsPage", eGuiMenuPageType.GMP_ACHIEVEMENTS, eGuiMenuPageType.GMP_NONE);
		page.AddComponent<GuiAchievements>();
		for (int i = 0; i < 5; i++)
			AchievementItem(page, "Item" + (i + 1));
		root.GetComponent<GuiMainMenu>().gui_achievements_for_mission = MissionObjectives(root.transform.Find("MapPage").gameObject);
	}

	// The objectives of the selected mission as it shows (the map's, the pause menu's).
	static GuiAchievementsForMission MissionObjectives(GameObject parent)
	{
		GuiAchievementsForMission objectives = Child(parent, "Objectives").AddComponent<GuiAchievementsForMission>();
		objectives.mission_id = MissionId.NONE;
		objectives.update_on_enable = true;
		Refs(objectives, "mission_name_label");
		for (int i = 0; i < 2; i++)
			AchievementItem(objectives.gameObject, "Item" + (i + 1));
		return objectives;
	}

	// A row: name, condition, done (the star), progress with the reward tiers, and the claim button with its amount.
	static void AchievementItem(GameObject parent, string name)
	{
		GuiAchievementItem item = Child(parent, name).AddComponent<GuiAchievementItem>();
		Refs(item, "info_label", "count_label", "star_ui_toggle", "reward_amount_label");
		item.claim_reward_button = MenuButton(item.gameObject, "Claim", item, "OnClaimReward");
		item.gui_rewards_package = RewardsPackage(item.gameObject, "Rewards", 2);
	}

	// Reward slots (amount, condition, reached, claimed) and the progress.
	static GuiRewardsPackage RewardsPackage(GameObject parent, string name, int slots)
	{
		GuiRewardsPackage package = Child(parent, name).AddComponent<GuiRewardsPackage>();
		Refs(package, "progress_value_label");
		package.gui_rewards_list = new GuiReward[slots];
		for (int i = 0; i < slots; i++)
		{
			GuiReward reward = Child(package.gameObject, "Reward" + (i + 1)).AddComponent<GuiReward>();
			Refs(reward, "amount_label", "condition_label");
			reward.reached_root = MenuLabel(reward.gameObject, "Reached", "reached").gameObject;
			reward.claimed_root = MenuLabel(reward.gameObject, "Claimed", "claimed").gameObject;
			package.gui_rewards_list[i] = reward;
		}
		return package;
	}

	// The events list: GuiEvents (on the menu's root) copies the template row for each event into "List"; a row's click
	// opens the event's details: its countdown, goals, the player's place and the prize tiers, participate / play,
	// the event's leaderboard and, once it ended, the claim.
	static void BuildEvents(GameObject root)
	{
		GameObject page = Page(root, "EventsPage", eGuiMenuPageType.GMP_EVENTS, eGuiMenuPageType.GMP_NONE);
		GameObject list = Child(page, "List");
		list.AddComponent<UITable>();
		GuiEventDetails row = Child(list, "EventTemplate").AddComponent<GuiEventDetails>();
		row.gameObject.AddComponent<UIButton>();
		row.event_panel = true;
		Refs(row, "name_label", "time_label");
		row.claim_reward_button = MenuButton(row.gameObject, "Claim", row, "OnClaimReward").gameObject;
		row.new_event_anim = MenuLabel(row.gameObject, "New", "new").gameObject;
		row.gameObject.SetActive(false);
		GuiEvents events = root.GetComponent<GuiEvents>();
		events.event_item_template = row;

		GameObject details = Page(root, "EventDetailsPage", eGuiMenuPageType.GMP_EVENT_DETAILS, eGuiMenuPageType.GMP_NONE);
		GuiEventDetails d = details.AddComponent<GuiEventDetails>();
		d.event_panel = true;
		Refs(d, "name_label", "description_label", "time_label", "gui_rank_label");
		d.gui_rewards_package = RewardsPackage(details, "Goals", 3);
		d.gui_leaderboards_rewards_package = RewardsPackage(details, "Prizes", 3);
		d.participate_button = MenuButton(details, "Participate", d, "OnParticipate").gameObject;
		d.play_button = MenuButton(details, "Play", d, "OnPlayEvent").gameObject;
		d.claim_reward_button = MenuButton(details, "Claim", eGuiMenuPageType.GMP_SPECIAL_NEXT, "");
		MenuButton(details, "Leaderboard", d, "OnShowLeaderboards");
	}

	// The mission HUD's achievement note (GuiHud.ShowAchievement shows the achievement's name there).
	public static void HudAchievement(GuiHud hud)
	{
		hud.achievement_root = Child(hud.gameObject, "Achievement");
		hud.achievement_label = MenuLabel(hud.achievement_root, "Label", "");
	}
}

public static partial class Levels
{
	// The events admin tool (GuiImportToDatabase, kept through the levels): its buttons upload the shop's prices (BillingSystem), the mission parts (Missions) and the events of its
	// EventsList to the service, or download the service's events into that list. The list holds one event, as an admin
	// sets it up: a week from today, free, on the first campaign part, planes shot down; goal and prize tiers.
	public static GuiImportToDatabase BuildEventsAdmin()
	{
		GameObject root = new GameObject("EventsAdmin");
		UnityEngine.Object.DontDestroyOnLoad(root);
		GuiImportToDatabase admin = root.AddComponent<GuiImportToDatabase>();
		Refs(admin, "dbTable_airplanes_label", "dbTable_events_label", "dbTable_missions_label", "dbTable_player_label", "dbTable_shop_label");
		GameObject missions = Child(root, "Missions");
		missions.SetActive(false);
		admin.missions = missions.AddComponent<Missions>();
		GameObject list = Child(root, "EventsList");
		list.SetActive(false);
		admin.events = list.AddComponent<EventsList>();
		GameObject shop = Child(root, "Shop");
		shop.SetActive(false);
		admin.shop = shop.AddComponent<BillingSystem>();
		admin.import_shop_button = MenuButton(root, "ImportShop", admin, "ShopButtonClick");
		admin.import_mission_button = MenuButton(root, "ImportMissions", admin, "MissionsButtonClick");
		admin.import_events_button = MenuButton(root, "ImportEvents", admin, "EventsButtonClick");
		admin.download_events_button = MenuButton(root, "DownloadEvents", admin, "EventsDownloadButtonClick");

		AchievementEx ev = Child(root, "EV_PLANES").AddComponent<AchievementEx>();
		ev.identifier = "EV_PLANES";
		ev.short_name = "Plane hunt";
		ev.text_1 = "Shoot down as many planes as you can";
		ev.enemy_type = eEnemyType.AIRPLANE;
		ev.isActive = true;
		ev.isFree = true;
		ev.validFrom = InternetTime.UTCNow.Date;
		ev.validTo = ev.validFrom.AddDays(7);
		ev.mission_part_list = new MissionPartData[] { Missions.GetMissionPartData(MissionId.BERLIN_1, 1, 0) };
		ev.rewards.rewards_list = new Reward[] { Coins(1, 100), Coins(10, 500) };
		ev.rewards_top_players.rewards_list = new Reward[] { Coins(1, 1000), Coins(10, 300), Coins(100, 100) };
		admin.events.m_events.Add(ev);
		AdminScoreCopy(root);
		return admin;
	}
}
