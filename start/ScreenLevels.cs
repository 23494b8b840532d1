// The start's screens: the boot (level 0), each mission's loading screen (4+2k), the legacy result screens (2 game over,
// 3 victory, the last level "game finished"), and the levels loaded by name (the empty level, the credits).
using UnityEngine;

public static partial class Levels
{
	const string CREDITS_LEVEL_NAME = "AirAttack_2_x_Credits";

	static partial void RegisterScreens()
	{
		Engine.s_level_builders[0] = BuildBootScreen;
		Engine.s_level_builders[globals.s_gameover_level_ix] = BuildGameOverScreen;
		Engine.s_level_builders[globals.s_victory_level_ix] = BuildVictoryScreen;
		for (int k = 0; k < Missions.s_mission_list.Length; k++)
			Engine.s_level_builders[globals.s_first_mission_level_ix + 2 * k] = BuildLoadingScreen;
		// Free indexes after the missions' levels; the legacy "game finished" screen is the last level of the build
		// (gui_main_menu loads levelCount - 1 with a loading screen, which rounds it down to even).
		int free = globals.s_first_mission_level_ix + 2 * Missions.s_mission_list.Length;
		Engine.s_level_names[GuiEmptyScene.EMPTY_SCENE_NAME] = free;
		Engine.s_level_builders[free] = BuildEmptyScene;
		Engine.s_level_names[CREDITS_LEVEL_NAME] = free + 1;
		Engine.s_level_builders[free + 1] = BuildCredits;
		Engine.s_level_builders[free + 2] = BuildGameFinishedScreen;
	}

	// A blank texture in place of art that is not in the repo.
	static Texture2D ScreenArt(string name)
	{
		Texture2D tex = new Texture2D(2, 2);
		tex.name = name;
		return tex;
	}

	static T ScreenWidget<T>(GameObject parent, string name) where T : UIWidget
	{
		return Child(parent, name).AddComponent<T>();
	}

	static UILabel ScreenLabel(GameObject parent, string name, string text)
	{
		UILabel label = ScreenWidget<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	// An NGUI root with its camera.
	static GameObject ScreenRoot(out Camera camera)
	{
		GameObject root = new GameObject("UI Root");
		root.AddComponent<UIPanel>();
		GameObject cam = Child(root, "Camera");
		camera = cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		return root;
	}

	// Level 0: the splash, then the main menu (or the tutorial mission on a first run).
	static void BuildBootScreen()
	{
		Camera camera;
		GameObject root = ScreenRoot(out camera);
		GameObject boot = new GameObject("gui_loading_main_menu");
		gui_loading_main_menu loading = boot.AddComponent<gui_loading_main_menu>();
		loading.gui_root = root;
		loading.gui_camera = camera;
		loading.loading_texture = ScreenArt("loading_main_menu");
		loading.ui_texture_landscape = ScreenWidget<UITexture>(root, "TextureLandscape");
		loading.ui_texture_portrait = ScreenWidget<UITexture>(root, "TexturePortrait");
		loading.loading_label = ScreenLabel(root, "LoadingLabel", "Loading...");
		// Activated just before the main menu loads; it keeps itself across levels.
		GameObject orientation = new GameObject("ScreenOrientationHandler");
		orientation.AddComponent<ScreenOrientationHandler>();
		orientation.SetActive(false);
		loading.screen_orientation_handler = orientation;
	}

	// Level 4+2k: the loading screen of mission k; it shows the mission's name and loads the mission.
	static void BuildLoadingScreen()
	{
		Camera camera;
		GameObject root = ScreenRoot(out camera);
		gui_loading_screen loading = new GameObject("gui_loading_screen").AddComponent<gui_loading_screen>();
		loading.ui_texture_landscape = ScreenWidget<UITexture>(root, "TextureLandscape");
		loading.ui_texture_portrait = ScreenWidget<UITexture>(root, "TexturePortrait");
		loading.loading_label = ScreenLabel(root, "LoadingLabel", "Loading...");
		loading.mission_name_label = ScreenLabel(root, "MissionName", string.Empty);
	}

	// Level 2: the legacy game-over screen (IMGUI). Its gui_game_over clears the load guard so Retry and Exit may load.
	static void BuildGameOverScreen()
	{
		new GameObject("gui_game_over").AddComponent<gui_game_over>();
		gui_game_over_level screen = new GameObject("gui_game_over_level").AddComponent<gui_game_over_level>();
		screen.gui_game_over_texture = ScreenArt("game_over");
	}

	// Level 3: the legacy mission-complete screen (IMGUI).
	static void BuildVictoryScreen()
	{
		gui_victory_level screen = new GameObject("gui_victory_level").AddComponent<gui_victory_level>();
		screen.gui_victory_texture = ScreenArt("victory");
		screen.new_icon_texture = ScreenArt("new_icon");
	}

	// The last level: the legacy "game finished" screen (IMGUI).
	static void BuildGameFinishedScreen()
	{
		new GameObject("gui_victory_finished_game_level").AddComponent<gui_victory_finished_game_level>().victory_texture = ScreenArt("victory_finished");
	}

	// "EmptyScene": passed through between two heavy levels; it loads the level named in GuiEmptyScene.
	static void BuildEmptyScene()
	{
		new GameObject("GuiEmptyScene").AddComponent<GuiEmptyScene>();
	}

	// The credits level, played as the CREDITS mission; after the first completed campaign it opens on the victory screen.
	static void BuildCredits()
	{
		new GameObject("globals").AddComponent<globals>();
		Camera camera;
		GameObject root = ScreenRoot(out camera);
		GuiCredits credits = new GameObject("GuiCredits").AddComponent<GuiCredits>();
		credits.victory_screen_root = Child(root, "VictoryScreen");
	}
}
