// Level 1 as an older build's scene had it (start option --legacy-menu): the legacy IMGUI main menu, one GameObject with
// gui_main_menu, gui_settings and FontSet, beside globals, the "Music" object and the player's data kept through the
// levels. The menu draws its buttons with GUI; the device taps them.
using UnityEngine;

public static partial class Levels
{
	// Set by the start's --legacy-menu: level 1 is built with the legacy IMGUI menu instead of the NGUI one.
	public static bool s_legacy_menu;

	static partial void RegisterLegacyMenu()
	{
		if (s_legacy_menu)
			Engine.s_level_builders[globals.s_mainmenu_level_ix] = BuildLegacyMenuLevel;
	}

	// Objects wake in the order they are made: the player's data first, so globals' Awake sees it loaded and runs
	// gui_settings.AwakeInit (the saved settings, the music volume), which needs gui_settings awake and "Music" there.
	static void BuildLegacyMenuLevel()
	{
		if (!GlobalPlayerData.s_instance)
			BuildPlayer();
		new GameObject("Music").AddComponent<AudioSource>().volume = 0.8f;

		GameObject menu_go = new GameObject("gui_main_menu");
		gui_settings settings = menu_go.AddComponent<gui_settings>();
		settings.plane_front = ScreenArt("plane_front");
		settings.white_texture = ScreenArt("white");
		settings.calibrate_slide_bar = ScreenArt("calibrate_slide_bar");
		settings.chain_texture = ScreenArt("chain");
		settings.check_mark = ScreenArt("check_mark");
		settings.bomb_btn_texture = ScreenArt("bomb_btn");
		settings.buttons_layout_list = new Texture[6];
		for (int i = 0; i < settings.buttons_layout_list.Length; i++)
			settings.buttons_layout_list[i] = ScreenArt("buttons_layout_" + i);
		settings.button_sound = Child(menu_go, "button_sound").AddComponent<AudioSource>();
		menu_go.AddComponent<FontSet>();

		gui_main_menu menu = menu_go.AddComponent<gui_main_menu>();
		menu.mySkin = new GUISkin();
		// Page 0 is the help page; the pages after it are the tutorial shown before the first game.
		menu.help_screen_textures = new Texture[] { ScreenArt("help_screen"), ScreenArt("tutorial_screen") };
		menu.background_texture = ScreenArt("menu_background");
		menu.hole_texture = ScreenArt("hole");
		menu.star_texture = ScreenArt("star");
		menu.achievement_locked_icon = ScreenArt("achievement_locked");
		menu.mission_gradient_texture = ScreenArt("mission_gradient");
		menu.portrait_texture = ScreenArt("portrait");
		menu.landscape_texture = ScreenArt("landscape");
		menu.xperia_landscape_texture = ScreenArt("xperia_landscape");
		menu.button_sound = settings.button_sound;

		new GameObject("globals").AddComponent<globals>();
	}
}
