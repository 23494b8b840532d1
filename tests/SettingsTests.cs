using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The settings and the legacy IMGUI main menu (the start's --legacy-menu), driven by taps on the buttons it draws.
public class SettingsTests
{
	// A run of the start with --legacy-menu on a data folder; a returning player, so the boot loads the menu.
	static void Run(string dir)
	{
		globals.LevelLoaded();
		Levels.s_legacy_menu = true;
		try
		{
			Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		}
		finally
		{
			Levels.s_legacy_menu = false;
		}
		for (int i = 0; i < 300 && Application.loadedLevel != globals.s_mainmenu_level_ix; i++)
			Engine.Frame();
		Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
		Host.RunFrames(5);
	}

	static string FirstRun()
	{
		string dir = Fresh.World();
		Missions.s_played_tutorial = true;
		Run(dir);
		return dir;
	}

	// The rect [x,y,w,h] of the n-th control of a kind (and text) the last frame drew.
	static Rect Drawn(string kind, string text, int n = 0)
	{
		string head = kind + (text == null ? " [" : " \"" + text.Replace("\n", "\\n") + "\" [");
		foreach (string line in GUI.s_last_frame)
			if (line.StartsWith(head) && n-- == 0)
			{
				Match m = Regex.Match(line.Substring(head.Length - 1), @"^\[(-?\d+),(-?\d+),(\d+),(\d+)\]");
				return new Rect(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value), float.Parse(m.Groups[4].Value));
			}
		throw new Exception(kind + " \"" + text + "\" is not on the screen:\n" + Host.Screen());
	}

	static string Tap(Rect r, float fx = 0.5f)
	{
		return Host.Command(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", r.x + r.width * fx, r.y + r.height * 0.5f));
	}

	static string Tap(string kind, string text, int n = 0)
	{
		return Tap(Drawn(kind, text, n));
	}

	static AudioSource Music()
	{
		return GameObject.Find("Music").GetComponent<AudioSource>();
	}

	[Fact]
	public void SettingsChangedInTheMenuAreSavedAndTheNextRunReadsThemBack()
	{
		string dir = FirstRun();
		Tap("Button", "Settings");
		Tap("SelectionGrid", "Tilt");
		Tap("Button", "Calibrate Tilt");
		Tap("Button", "Done");
		Tap(Drawn("HorizontalSlider", null, 0), 0.8f);	// tilt sensitivity
		Tap(Drawn("HorizontalSlider", null, 1), 0.25f);	// music volume
		Tap(Drawn("HorizontalSlider", null, 2), 0.5f);	// effects volume
		// The music follows its slider: the track's own volume (0.8) times the setting.
		Assert.Equal(0.2f, Music().volume, 2);
		Tap("Button", "Buttons\nLayout");
		Tap("Button", "buttons_layout_4");
		Tap("Button", "Back");
		Tap("Button", "Performance /\nBattery");
		Tap("Toggle", "", 0);	// Low
		Tap("Button", "Back");
		Assert.Equal(30, Application.targetFrameRate);
		Tap("Button", "Back");
		Assert.Contains("Button \"New Game\"", Host.Screen());

		// The next run: a fresh process has the defaults in memory.
		gui_settings.s_controlls_type = 0;
		gui_settings.s_tilt_sensitivity = 0.35f;
		gui_settings.s_controls_zero_pos = -0.5f;
		gui_settings.s_music_volume = 1f;
		gui_settings.s_sound_volume = 1f;
		gui_settings.s_buttons_layout = 2;
		gui_settings.s_quality = eQuality.QUALITY_NORMAL;
		Application.targetFrameRate = 60;
		Run(dir);
		Assert.Equal(1, gui_settings.s_controlls_type);
		Assert.Equal(0.1f + 0.5f * 0.8f, gui_settings.s_tilt_sensitivity, 2);
		Assert.InRange(gui_settings.s_controls_zero_pos, -0.95f, 0.1f);
		Assert.NotEqual(-0.5f, gui_settings.s_controls_zero_pos);
		Assert.Equal(0.25f, gui_settings.s_music_volume, 2);
		Assert.Equal(0.5f, gui_settings.s_sound_volume, 2);
		Assert.Equal(4, gui_settings.s_buttons_layout);
		Assert.Equal(eQuality.QUALITY_LOW, gui_settings.s_quality);
		Assert.Equal(30, Application.targetFrameRate);
		Assert.Equal(0.2f, Music().volume, 2);
		Tap("Button", "Settings");
		Assert.Contains(GUI.s_last_frame, l => l.StartsWith("SelectionGrid \"Tilt\"") && l.EndsWith(" selected"));
	}

	[Fact]
	public void TheOrientationChosenInTheMenuIsTheOneTheNextBootStartsIn()
	{
		string dir = FirstRun();
		try
		{
			Assert.False(PlatformUtils.IsLandscape());
			Tap("Button", "  Landscape");
			Host.RunFrames(20);
			Assert.True(PlatformUtils.IsLandscape());
			Assert.Contains("Button \"  Portrait\"", Host.Screen());
			Run(dir);
			Assert.True(PlatformUtils.IsLandscape());
		}
		finally
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	[Fact]
	public void NewGamePicksAMissionDifficultyAndModeThenLoadsThatMission()
	{
		FirstRun();
		Tap("Button", "New Game");
		Host.RunFrames(20);
		Tap("SelectionGrid", "Medium");
		Tap("Button", "Arcade");
		Host.Command("key down");
		Host.RunFrames(20);
		Host.Command("key down");
		Host.RunFrames(20);
		Tap("Button", "Start");
		// The first game shows the tutorial page first; a tap goes on.
		Host.RunFrames(6);
		Assert.Contains("Texture \"tutorial_screen\"", Host.Screen());
		Host.Command("tap 360 640");
		int loading = globals.s_first_mission_level_ix + 2 * 2;
		for (int i = 0; i < 20 && Application.loadedLevel != loading; i++)
			Engine.Frame();
		Assert.Equal(loading, Application.loadedLevel);
		Assert.Equal(MissionId.BERLIN_3, Missions.s_mission_id);
		for (int i = 0; i < 20 && Application.loadedLevel != loading + 1; i++)
			Engine.Frame();
		Assert.Equal(loading + 1, Application.loadedLevel);
		Assert.Equal((int)eDifficulty.MEDIUM, globals.s_difficulty);
		Assert.Equal((int)eGameMode.GM_ARCADE, globals.s_game_mode);
		Assert.Equal(1, PlayerPrefs.GetInt("MissionSelectDifficulty"));
	}

	[Fact]
	public void ContinueLoadsTheSavedCheckpointsMissionFromItsCheckpoint()
	{
		string dir = Fresh.World();
		Missions.s_played_tutorial = true;
		// An older build's save: a checkpoint in mission 3 (level 11) on hard, the tutorial seen.
		PlayerPrefs.SetInt("level_ix", 11);
		PlayerPrefs.SetInt("difficulty", 2);
		PlayerPrefs.SetInt("tutorial_views_cnt", 1);
		Run(dir);
		Tap("Button", "Continue");
		Assert.Contains("Saved Game Slot", Host.Screen());
		Tap("Button", "Continue");
		for (int i = 0; i < 20 && Application.loadedLevel != 11; i++)
			Engine.Frame();
		Assert.Equal(11, Application.loadedLevel);
		Assert.Equal(MissionId.BERLIN_4, Missions.s_mission_id);
		Assert.True(globals.s_load_check_point);
		Assert.Equal((int)eDifficulty.HARD, globals.s_difficulty);
	}

	[Fact]
	public void AfterAGameOverANewHighScoreIsEnteredAndTheHighScoresShowTheMissions()
	{
		string dir = Fresh.World();
		Missions.s_played_tutorial = true;
		// The older build's game over with the endless score table: the menu opens on the score entry.
		gui_main_menu.s_game_over = true;
		globals.s_endless_score_visible = true;
		globals.s_player_score = 123456;
		try
		{
			Run(dir);
		}
		finally
		{
			globals.s_endless_score_visible = false;
		}
		Assert.Contains("New High Score", Host.Screen());
		globals.s_player_score = 123456;
		Tap("Button", "OK");
		Assert.Equal(123456, PlayerPrefs.GetInt("ScoreValue0"));
		Assert.Equal(gui_main_menu.s_player_name, PlayerPrefs.GetString("ScoreName0"));
		Assert.Contains("Label \"High Scores\"", Host.Screen());
		Assert.Contains("Label \"Japan 1\"", Host.Screen());
		Tap("Button", "Back");
		Assert.Contains("Button \"New Game\"", Host.Screen());
	}

	[Fact]
	public void AchievementsHelpAboutAndExitOpenFromTheMenu()
	{
		FirstRun();
		Tap("Button", "Achievements");
		Assert.Contains("Label \"Achievements\"", Host.Screen());
		Tap("Button", "Back");
		Tap("Button", "Help");
		Host.RunFrames(6);
		Assert.Contains("Texture \"help_screen\"", Host.Screen());
		Host.Command("tap 360 640");
		Host.RunFrames(6);
		Host.Command("tap 360 640");
		Host.RunFrames(3);
		Assert.Contains("Button \"New Game\"", Host.Screen());
		Tap("Button", "About");
		Assert.Equal(Application.levelCount - 1 - (Application.levelCount - 1) % 2, Application.loadedLevel);
		Host.RunFrames(2);
		Tap("Button", "Back");
		Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
		Host.RunFrames(3);
		Tap("Button", "Exit game");
		Assert.True(Engine.s_quit);
		Engine.s_quit = false;
	}

	// The level asked for, once it is in.
	static void Until(int level)
	{
		for (int i = 0; i < 20 && Application.loadedLevel != level; i++)
			Engine.Frame();
		Assert.Equal(level, Application.loadedLevel);
		Host.RunFrames(2);
	}

	// As gui_game_over and a won mission leave for the legacy result screens.
	static void LoadResultScreen(int level)
	{
		globals.LevelLoaded();
		globals.LoadLevelMy(level, false);
		Until(level);
	}

	[Fact]
	public void TheLegacyResultScreensRetryContinueAndExit()
	{
		Fresh.World();
		Levels.Register();
		globals.LevelLoaded();
		Engine.LoadLevelNow(0);
		// Mission 1 (levels 6, 7) is played, with a checkpoint in it.
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.s_mission_id = Missions.s_mission_list[1].mission_id;
		Missions.s_mission_part = 1;
		Missions.LoadPreparedMission();
		Until(7);
		PlayerPrefs.SetInt("level_ix", 7);

		LoadResultScreen(globals.s_gameover_level_ix);
		Assert.Contains("Game Over", Host.Screen());
		Tap("Button", "Retry");
		Until(7);

		LoadResultScreen(globals.s_gameover_level_ix);
		Tap("Button", "Exit to menu");
		Until(globals.s_mainmenu_level_ix);

		LoadResultScreen(globals.s_victory_level_ix);
		Assert.Contains("Mission Completed", Host.Screen());
		Tap("Button", "Continue");
		Until(7);
	}

	[Fact]
	public void TheEffectsVolumeAppliesAsItChangesAndTheMusicVolumeAndQualitySetReachTheMission()
	{
		// The touch controls, as a new process has them: the music and effects sliders come first.
		gui_settings.s_controlls_type = 0;
		FirstRun();
		try
		{
			Tap("Button", "Settings");
			Tap(Drawn("HorizontalSlider", null, 1), 0.5f);	// effects volume
			Assert.Equal(gui_settings.s_volume_ratio * 0.5f, AudioListener.volume, 2);
			Tap(Drawn("HorizontalSlider", null, 0), 0.25f);	// music volume
			Tap("Button", "Performance /\nBattery");
			Tap("Toggle", "", 0);	// Low
			Tap("Button", "Back");
			Tap("Button", "Back");

			globals.s_game_mode = (int)eGameMode.GM_ARCADE;
			Missions.s_mission_id = MissionId.BERLIN_1;
			Missions.s_mission_part = 1;
			Missions.LoadPreparedMission();
			Until(globals.s_first_mission_level_ix + 1);
			// The mission's track plays at a quarter of its volume and stops while the game is paused.
			Assert.Equal(0.25f, Music().volume, 2);
			Assert.True(Music().isPlaying);
			Host.Command("click HUD/Hud/Pause");
			Assert.False(Music().isPlaying);
			Host.Command("click HUD/PauseMenu/Resume");
			Assert.True(Music().isPlaying);
			// The low quality: no clouds, no bloom.
			Assert.False(RenderSettingsMy.s_instance.GetQualityInfo().use_bloom);
			Assert.False(Camera.main.GetComponent<MobileBloomLanvora>().enabled);
			Assert.False(Shader.IsKeywordEnabled("LANVORA_CLOUDS_ON"));
		}
		finally
		{
			gui_settings.s_music_volume = gui_settings.s_sound_volume = 1f;
			gui_settings.s_quality = eQuality.QUALITY_NORMAL;
			QualityManager.s_settings_quality = QualityPlatform.Android_4;
			Application.targetFrameRate = 60;
			gui_settings.ApplySoundVolume();
		}
	}
}
