// The main menu's parts a scene placed: on the campaign map page the 3D map, seen by its camera "CameraForMap"
// (GuiMainMenuCamera: as many mission markers open as the player has unlocked), with the map, its detail, the markers
// "levels_in_GUI/<n>" (a lock, a flag, a mesh and a ground each, leaning to the camera: GuiSoftLookAt) and the paths
// between them (GuiMainMenuPath: a click selects one), the survival score (GuiScore) and the plane's icon
// (GuiShopPlaneIcon); on the main page the goals (GuiGoals with its rows and the score multiplier, GuiScoreMp) and the
// challenges' counter; the store's items (ShopItem);
// the events list's row (EventItemGUI beside GuiEventDetails); the calibration page's Done, which saves the calibration
// and hands it to the player (gui_settings.SaveState); ParseEx with the social objects. The admin tool gets the score
// copy (ScoreCopy), which its button starts.
using UnityEngine;
using VelvoNia;
using VelvoNia.Objects;
using VelvoNia.UIParts;

public static partial class Levels
{
	static void BuildMenuParts(GameObject root)
	{
		GameObject map_page = root.transform.Find("MapPage").gameObject;
		BuildMenuMap(map_page);
		GuiScore survival_score = Child(map_page, "SurvivalScore").AddComponent<GuiScore>();
		survival_score.score_type = eGameMode.GM_SURVIVE;
		survival_score.score_label = MenuLabel(survival_score.gameObject, "Label", "");
		Refs(Child(map_page, "PlaneIcon").AddComponent<GuiShopPlaneIcon>(), "plane_sprite");

		// The goals still open, from the achievements' "Goals" (GoalsData); a row's click plays its mission.
		GameObject main = root.transform.Find("MainPage").gameObject;
		GameObject goals = Child(main, "Goals");
		goals.AddComponent<GuiGoals>();
		Refs(goals.AddComponent<GuiScoreMp>(), "score_mp_label", "score_mp_progress_slider");
		for (int i = 0; i < 3; i++)
		{
			GameObject row = Child(goals, "Goal" + (i + 1));
			row.AddComponent<UIButton>();
			Refs(row.AddComponent<GuiScoreMpGoalItem>(), "info_label", "icon_ui_texture");
		}
		// The challenges' counter: hidden until NotificationsWrapper hands it a count of new challenges.
		ChallengesCounter counter = Child(main.transform.Find("Challenges").gameObject, "Counter").AddComponent<ChallengesCounter>();
		Refs(counter, "counter_sprite", "counter_label");
		counter.counter_sprite.gameObject.SetActive(false);
		counter.counter_label.gameObject.SetActive(false);

		foreach (GuiShopGenericItem item in root.GetComponentsInChildren<GuiShopGenericItem>(true))
			item.gameObject.AddComponent<ShopItem>();
		GuiEventDetails event_row = root.GetComponent<GuiEvents>().event_item_template;
		EventItemGUI event_item = event_row.gameObject.AddComponent<EventItemGUI>();
		event_item.NameLabel = event_row.name_label;
		event_item.TimeLabel = event_row.time_label;

		UIButton done = MenuButton(root.transform.Find("CalibrateTiltPage").gameObject, "Done", eGuiMenuPageType.GMP_SPECIAL_BACK, "").GetComponent<UIButton>();
		done.onClick.Add(new EventDelegate(gui_settings.SaveState));
		new GameObject("ParseEx").AddComponent<ParseEx>();
	}

	// The 3D map: a marker for each mission of the list, named by its index, and a path to each.
	static void BuildMenuMap(GameObject page)
	{
		GameObject cam = Child(page, "CameraForMap");
		cam.AddComponent<Camera>();
		GuiMainMenuCamera map_camera = cam.AddComponent<GuiMainMenuCamera>();
		Child(page, "map").AddComponent<BoxCollider>().gameObject.AddComponent<UIButton>();
		Child(page, "map_detail");
		GameObject levels = Child(page, "levels_in_GUI");
		levels.AddComponent<UIPanel>();
		map_camera.back_achi = MenuButton(page, "back_achi", eGuiMenuPageType.GMP_SPECIAL_BACK, "");
		map_camera.back_buttonAchi = Child(page, "back_buttonAchi");
		map_camera.back_buttonAchi.AddComponent<UIPanel>();
		map_camera.unlock_material_mesh = SceneryMaterial("map_unlocked");
		map_camera.lock_material_mesh = SceneryMaterial("map_locked");
		map_camera.color_select = Color.yellow;
		map_camera.color_path = Color.white;
		int count = Missions.s_mission_list.Length;
		map_camera.Levels = new GameObject[count];
		map_camera.Paths = new GameObject[count];
		GameObject paths = Child(levels, "paths");
		for (int i = 0; i < count; i++)
		{
			GameObject marker = Child(levels, i.ToString());
			marker.transform.position = new Vector3(i % 4 - 1.5f, i / 4 - 1f, 0f);
			marker.AddComponent<BoxCollider>();
			marker.AddComponent<GuiSoftLookAt>().Camera_3d = cam;
			MenuLabel(marker, "lock_icon", "locked");
			ScreenWidget<UISprite>(marker, "flag_Germany");
			SceneryMesh(marker, "mesh_icon", marker.transform.position);
			ScreenWidget<UISprite>(marker, "ground");
			map_camera.Levels[i] = marker;
			GameObject path = Child(paths, i.ToString());
			path.AddComponent<UISprite>();
			path.AddComponent<BoxCollider>();
			path.AddComponent<UIButton>().onClick.Add(new EventDelegate(path.AddComponent<GuiMainMenuPath>(), "send_path_name"));
			map_camera.Paths[i] = path;
		}
	}

	// The goals ("Goals" under the player's achievements: neither global nor a mission's nor an event's), in name order.
	static void GoalsData(GameObject achievements)
	{
		GameObject goals = Child(achievements, "Goals");
		Goal(goals, "G_1_PLANES", "Shoot down 10 planes", MissionId.BERLIN_1, eEnemyType.AIRPLANE, 10);
		Goal(goals, "G_2_BERLIN_PLANES", "Shoot down 5 planes", MissionId.BERLIN_1, eEnemyType.AIRPLANE, 5);
		Goal(goals, "G_3_TANKS", "Destroy 5 tanks", MissionId.BERLIN_1, eEnemyType.TANK, 5);
	}

	static void Goal(GameObject goals, string identifier, string text, MissionId mission, eEnemyType enemy, int count)
	{
		Achievement goal = Child(goals, identifier).AddComponent<Achievement>();
		goal.identifier = identifier;
		goal.text_1 = text;
		goal.text_2 = "Score multiplier goal";
		goal.mission_id = mission;
		goal.enemy_type = enemy;
		goal.condition_count = count;
	}

	// The admin tool's score copy: its button starts it (ScoreCopy copies the players with scores and their scores to the
	// test tables as it starts).
	static void AdminScoreCopy(GameObject admin)
	{
		GameObject copy = Child(admin, "ScoreCopy");
		copy.AddComponent<ScoreCopy>();
		copy.SetActive(false);
		MenuButton(admin, "CopyScores", null, null).gameObject.AddComponent<UIButtonActivate>().target = copy;
	}
}
