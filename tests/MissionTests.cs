using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using Xunit;

// A mission level as the start builds it, loaded the way Missions loads it, played a few seconds.
public class MissionTests
{
	// Berlin 1 won, as its last played mission: Berlin 2 and survival are open.
	internal static void WinBerlin1()
	{
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		Missions.SaveMissionPartScore(100);
	}

	static void FramesUntil(Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++)
			Engine.Frame();
	}

	static int Count<T>(Func<T, bool> which) where T : Component
	{
		int n = 0;
		foreach (T c in UnityEngine.Object.FindObjectsOfType<T>())
			if (which(c))
				n++;
		return n;
	}

	[Fact]
	public void ThePlayerFliesAndFiresTheCameraScrollsAndTheWaveIsShotDown()
	{
		Fresh.World();
		Levels.Register();
		RuntimePlatform platform = Application.platform;
		bool menu_initialized = gui_main_menu.s_initialized;
		try
		{
			// The device is a phone (touches steer the plane), and the menu was shown before the mission.
			Application.platform = RuntimePlatform.Android;
			player_controller.s_controlls_type = player_controller.eControlls.Touch;
			gui_main_menu.s_initialized = true;
			globals.s_tutorial = false;
			// A fresh player: no progress kept in memory from an earlier run.
			CloudPrefsWrapper.ClearAllItems();
			globals.LevelLoaded();
			int level = globals.s_first_mission_level_ix + 1 + 2 * Missions.GetMissionIx(MissionId.BERLIN_1);
			// As Missions.LoadMission picks the mission (the menu's part of it aside): its loading screen, then its level.
			Missions.s_mission_id = MissionId.BERLIN_1;
			Missions.s_mission_part = 1;
			globals.s_difficulty = (int)eDifficulty.EASY;
			globals.s_game_mode = (int)eGameMode.GM_ARCADE;
			Missions.LoadPreparedMission();
			FramesUntil(() => Application.loadedLevel == level, 10);
			Assert.Equal(level, Application.loadedLevel);

			Engine.Frame();
			float camera_z = camera_movement.s_camera_transform.position.z;
			// The wave's trigger is passed and its planes come in; the player's cannon is firing.
			FramesUntil(() => EnemyManager.s_instance && EnemyManager.s_instance.GetActiveEnemyCnt() == 2, 300);
			Assert.True(camera_movement.s_camera_transform.position.z > camera_z + 10f);
			Assert.True(player_controller.s_player_pos.z > camera_movement.s_camera_transform.position.z);
			Assert.True(Count<destroyable>(d => d.is_plane) > 0);
			Assert.True(Count<bullet>(b => b.gameObject.layer == 10) > 0);

			// The bullets shoot both planes down; each explodes where it was hit.
			FramesUntil(() => Count<ParticleEmitter>(p => p.name == "particle(Clone)") == 2, 300);
			Assert.Equal(2, Count<ParticleEmitter>(p => p.name == "particle(Clone)"));
			Assert.Equal(0, Count<destroyable>(d => d.is_plane && !d.IsDestroyed()));

			// The plane follows a touch on the right of the screen.
			float x = player_controller.s_player_pos.x;
			Input.QueueTap(Screen.width * 0.9f, Screen.height * 0.5f);
			Engine.Frame();
			Engine.Frame();
			Assert.True(player_controller.s_player_pos.x > x + 1f);
		}
		finally
		{
			// The run's progress stays with this test.
			CloudPrefsWrapper.ClearAllItems();
			Application.platform = platform;
			gui_main_menu.s_initialized = menu_initialized;
			// The menu that would show the result is not run here.
			globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		}
	}

	static string Click(string path)
	{
		return Host.Command("click " + path);
	}

	static void FramesUntilLevel(int level, int max)
	{
		FramesUntil(() => Application.loadedLevel == level, max);
		Assert.Equal(level, Application.loadedLevel);
	}

	// The start booted on the main menu: a returning player (first_run: one whose tutorial is set played in memory).
	static string Boot(string dir, bool first_run)
	{
		// As a new process has them: no load under way, no mission's end to show.
		globals.LevelLoaded();
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		if (first_run)
			Missions.s_played_tutorial = true;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		FramesUntilLevel(globals.s_mainmenu_level_ix, 300);
		return Host.Command("frames 5");
	}

	[Fact]
	public void AMissionPickedOnTheMapIsPlayedToVictoryAndTheNextRunsMapShowsTheNextPartOpen()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			// The player has three shots of the super cannon left from an earlier run.
			CloudPrefsWrapper.SetInt("plane_v10_SW_SUPER_CANNON_ammo", 3);
			Boot(dir, true);
			Click("MainMenu/MainPage/Campaign");
			// A locked mission says so and does not start.
			string screen = Click("MainMenu/MapPage/Berlin_2/Locked");
			Assert.Contains("MainMenu/MessagePage/Caption: label \"Mission locked\"", screen);
			Click("MainMenu/Back");
			screen = Click("MainMenu/MapPage/Berlin_1");
			Assert.Contains("MainMenu/MapPage/EnergyCost/Label: label \"-1\"", screen);
			Assert.Contains("MainMenu/MapPage/Objectives/mission_name_label: label \"MISSION #1\"", screen);
			Click("MainMenu/Next");
			Click("MainMenu/Next");
			FramesUntilLevel(globals.s_first_mission_level_ix + 1, 10);
			// Its energy is spent.
			Assert.Equal(PlayerInventory.GetMaxEnergy() - 1, PlayerInventory.GetEnergy());

			// The pause menu stops the world and lets it go on.
			Click("HUD/Hud/Pause");
			Assert.True(player_controller.s_paused);
			Click("HUD/PauseMenu/Resume");
			Assert.False(player_controller.s_paused);
			// Key 1 fires the super cannon (the active slot 1) for one shot of its ammo.
			Host.Command("key Alpha1");
			Assert.Equal(2, PlayerInventory.s_instance.GetAmmo(eSpecialWeaponType.SW_SUPER_CANNON));
			Assert.True(PlayerSpecialWeapon.IsWeaponActive(eSpecialWeaponType.SW_LASER));

			// The wave shot down, the mission is won: the menu shows the result, the next part is open.
			FramesUntilLevel(globals.s_mainmenu_level_ix, 900);
			string result = Host.Command("frames 5");
			Assert.Contains("MainMenu/VictoryPage/Score: label \"200\"", result);
			// The bonus the wave left was picked up: its coins are the player's.
			Assert.Contains("MainMenu/PlayerInfo/Coins: label \"2010\"", result);
			Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 1, 0));

			// The next run of the game (nothing kept in memory) reads the progress back.
			CloudPrefsWrapper.Current = new CloudList(false);
			Boot(dir, false);
			Assert.Contains("MainMenu/MapPage/Berlin_2: button\n", Click("MainMenu/MainPage/Campaign").Replace("\r", "") + "\n");
			// The ammo left, the coins and each plane shot down once in the stats are kept.
			Assert.Equal(2, PlayerInventory.s_instance.GetAmmo(eSpecialWeaponType.SW_SUPER_CANNON));
			Assert.Equal(2010, PlayerInventory.GetCoins());
			Assert.Equal(2, Stats.GetGlobalStats().GetValue(eEnemyType.AIRPLANE));
			// The debug menu's Clear Stats deletes the saved stats: read again, they are gone.
			Stats.ClearSavedData();
			Stats.GetGlobalStats().LoadStats();
			Assert.Equal(0, Stats.GetGlobalStats().GetValue(eEnemyType.AIRPLANE));
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void TheMissionPickedOnTheMapStaysPickedThroughACloudReloadAndIsTheOneLoaded()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			// Berlin 1 won, last played; the player picks Berlin 2 and the data comes back from the cloud.
			WinBerlin1();
			Boot(dir, true);
			Click("MainMenu/MainPage/Campaign");
			Click("MainMenu/MapPage/Berlin_2");
			Click("MainMenu/Next");
			CloudPrefsWrapper.OnCloudDataReloaded();
			Click("MainMenu/Next");
			FramesUntilLevel(globals.s_first_mission_level_ix + 1 + 2 * Missions.GetMissionIx(MissionId.BERLIN_2), 10);
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void BerlinTwoFlownStraightOnPlaysItsCameraAnimationsAndIsWonThroughItsWaveWithNoLifeLost()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			WinBerlin1();
			Boot(dir, true);
			foreach (string path in new[] { "MainMenu/MainPage/Campaign", "MainMenu/MapPage/Berlin_2", "MainMenu/Next", "MainMenu/Next" })
				Click(path);
			int level = globals.s_first_mission_level_ix + 1 + 2 * Missions.GetMissionIx(MissionId.BERLIN_2);
			FramesUntilLevel(level, 10);
			float position_blend = GameObject.Find("camera_anim_1_end").GetComponent<EventCameraPosition>().blend_time;
			int animations = 0, lives = 0;
			float second_time = 0f, camera_z = 0f, player_z = 0f, flown_back = 0f;
			string clip = null;
			bool position_blended = false;
			for (int i = 0; i < 1200 && Application.loadedLevel == level; i++)
			{
				Engine.Frame();
				if (Application.loadedLevel != level)
					break;
				// camera_movement plays each clip on the camera's parent as "anim_1".
				if (camera_movement.s_instance.IsPlayingAnimation())
				{
					string playing = camera_movement.s_camera_transform.parent.animation["anim_1"].clip.name;
					if (playing != clip)
						animations++;
					clip = playing;
					if (clip == "camera_anim_2")
						second_time += Time.deltaTime;
				}
				position_blended |= player_controller.s_lerp_len == position_blend;
				camera_z = camera_movement.s_camera_transform.position.z;
				flown_back = Mathf.Max(flown_back, player_z - player_controller.s_player_pos.z);
				player_z = player_controller.s_player_pos.z;
				lives = player_controller.s_instance.lifes_cnt;
			}
			// Both animations played: the first ended in its camera position event's blend, the stop trigger cut the
			// second (a 6 s clip) short.
			Assert.Equal(2, animations);
			Assert.True(position_blended);
			Assert.InRange(second_time, 0.5f, 3f);
			// The player's blends after them start where the player is: it never flies back.
			Assert.Equal(0f, flown_back);
			// The wave shot down, the mission is won well before the camera reaches the end marker (z 600), no life lost.
			Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
			Assert.InRange(camera_z, 0f, 300f);
			Assert.Equal(3, lives);
			Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_3, 1, 0));
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void AGoalRowStartsItsMissionForItsEnergyAsTheMapDoes()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		// The goals' tables made anew, as in a new process: no goal done.
		Achievements.s_missions_achievements = null;
		try
		{
			Boot(dir, true);
			PlayerInventory.AddEnergy(-PlayerInventory.GetEnergy());
			Assert.Contains("MainMenu/MessagePage/Caption: label \"Not enough energy\"", Click("MainMenu/MainPage/Goals/Goal1"));
			Click("MainMenu/Back");
			PlayerInventory.AddEnergy(PlayerInventory.GetMaxEnergy());
			Click("MainMenu/MainPage/Goals/Goal1");
			Assert.Equal(PlayerInventory.GetMaxEnergy() - 1, PlayerInventory.GetEnergy());
			FramesUntilLevel(globals.s_first_mission_level_ix + 1, 10);
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void OnItsLastLifeThePlaneShotDownByTheWaveEndsTheMissionInGameOverAndTheMenuShowsIt()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			Boot(dir, true);
			Click("MainMenu/MainPage/Campaign");
			Click("MainMenu/MapPage/Berlin_1");
			Click("MainMenu/Next");
			Click("MainMenu/Next");
			FramesUntilLevel(globals.s_first_mission_level_ix + 1, 10);
			// The player is on the last life, with one hit's health left.
			player_controller player = player_controller.s_instance;
			player.lifes_cnt = 1;
			player.health = 20f;

			// An enemy's bullet takes the health, then the life: the mission is lost, nothing is won.
			FramesUntil(() => !player.IsAlive(), 300);
			Assert.Equal(0, player.lifes_cnt.ToInt());
			FramesUntilLevel(globals.s_mainmenu_level_ix, 300);
			Assert.Contains("MainMenu/GameOverPage/Score: label \"0\"", Host.Command("frames 5"));
			Assert.False(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 1, 0));
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void SurvivalRunsItsRoundsUntilThePlayerDiesAndTheNextRunKeepsTheBestScoreAndDistance()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			// A player who has won the first mission: survival is open.
			WinBerlin1();
			globals.s_score_survival_max = 0;
			Boot(dir, true);
			Click("MainMenu/MainPage/Campaign");
			Click("MainMenu/MapPage/Survival");
			Click("MainMenu/Next");
			Click("MainMenu/Next");
			FramesUntilLevel(globals.s_first_mission_level_ix + 1 + 2 * Missions.GetMissionIx(MissionId.SURVIVAL_JAPAN_1), 10);
			Assert.True(globals.IsSurvival());

			// Round after round (each won round loads the level again), until the enemies' fire has taken every life:
			// back in the menu, the run's score is the best so far and its distance is kept. The shop marker opens the
			// shop by itself, which pauses play until its Play.
			int rounds = 0, shops = 0;
			FramesUntil(() =>
			{
				if (globals.IsInsideMissionVictory())
					rounds++;
				if (player_controller.s_paused && GameObject.Find("Shop/Panel"))
				{
					Click("Shop/Panel/Play");
					shops++;
					Assert.False(player_controller.s_paused);
				}
				return Application.loadedLevel == globals.s_mainmenu_level_ix;
			}, 6000);
			Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
			Assert.True(rounds > 0);
			Assert.True(shops > 0);
			int best = globals.GetScoreSurvivalMax();
			Assert.Equal(globals.GetScoreSurvivalLast(), best);
			Assert.True(globals.GetMaxDistanceSurvival() > 0);

			CloudPrefsWrapper.Current = new CloudList(false);
			globals.s_score_survival_max = 0;
			globals.s_max_distance_survival = 0;
			Boot(dir, false);
			Assert.Equal(best, globals.GetScoreSurvivalMax());
			Assert.True(globals.GetMaxDistanceSurvival() > 0);
			Assert.Contains("MainMenu/MapPage/SurvivalScore/Label: label \"" + best + "\"", Click("MainMenu/MainPage/Campaign"));
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
			// The mission a new process starts with: the campaign's first.
			globals.s_game_mode = (int)eGameMode.GM_ARCADE;
			Missions.s_mission_id = MissionId.BERLIN_1;
			Missions.s_last_played_type = LastPlayedType.LPT_ARCADE;
		}
	}

	// Mission Berlin 1 as the start builds it, loaded as Missions loads it, by a player who saw the menu.
	static void LoadBerlin1()
	{
		Fresh.World();
		Levels.Register();
		Time.timeScale = 1f;
		Application.platform = RuntimePlatform.Android;
		gui_main_menu.s_initialized = true;
		globals.s_tutorial = false;
		globals.LevelLoaded();
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.LoadPreparedMission();
		// Its loading screen first: the level an earlier test left may be the mission's own.
		Engine.Frame();
		FramesUntilLevel(globals.s_first_mission_level_ix + 1, 10);
		Engine.Frame();
	}

	[Fact]
	public void TheScenerysScrollersRotatorsAndMoversRunTheCameraCullsAndTheBloomRendersAtTheSettingsQuality()
	{
		// The settings' quality as a new process has it: normal.
		QualityManager.s_settings_quality = QualityPlatform.Android_4;
		LoadBerlin1();
		Renderer clouds = GameObject.Find("Scenery/clouds").GetComponent<Renderer>();
		Transform windmill = GameObject.Find("Scenery/windmill").transform;
		Transform balloon = GameObject.Find("Scenery/balloon").transform;
		Vector2 offset = clouds.sharedMaterial.mainTextureOffset;
		Quaternion turn = windmill.rotation;
		Vector3 pos = balloon.position;
		Shader.SetGlobalMatrix("_Camera2World", Matrix4x4.zero);
		Engine.Frame();
		Assert.NotEqual(offset, clouds.sharedMaterial.mainTextureOffset);
		Assert.NotEqual(turn, windmill.rotation);
		Assert.NotEqual(pos, balloon.position);
		// camera_movement's OnPreCull gave the shaders the camera's matrix.
		Assert.Equal(Camera.main.cameraToWorldMatrix, Shader.GetGlobalMatrix("_Camera2World"));
		// The quality's bloom is on and its OnRenderImage blitted the picture through its bloom texture.
		Assert.True(RenderSettingsMy.s_instance.GetQualityInfo().use_bloom);
		Assert.True(Shader.IsKeywordEnabled("LANVORA_CLOUDS_ON"));
		MobileBloomLanvora bloom = Camera.main.GetComponent<MobileBloomLanvora>();
		Material apply = (Material)typeof(MobileBloomLanvora).GetField("apply", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bloom);
		Assert.True(bloom.enabled);
		Assert.NotNull(apply.GetTexture("_Bloom"));
	}

	[Fact]
	public void AFlamethrowersParticlesDestroyTheBuildingTheyReachAndNotOneBeside()
	{
		Fresh.World();
		Time.timeScale = 1f;
		globals.s_house_bonus_cnt = 100;
		GameObject[] houses = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			houses[i] = new GameObject("house_" + i);
			houses[i].transform.position = new Vector3(10f * i, 0f, 10f);
			houses[i].AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
			GameObject ruins = new GameObject("ruins_" + i);
			ruins.SetActive(false);
			houses[i].AddComponent<DestroyableSimple>().destroyed_object = ruins;
		}
		GameObject flames = new GameObject("flames");
		ParticleEmitter emitter = flames.AddComponent<ParticleEmitter>();
		emitter.localVelocity = new Vector3(0f, 0f, 20f);
		emitter.minEnergy = emitter.maxEnergy = 1f;
		emitter.minSize = emitter.maxSize = 1f;
		flames.AddComponent<particle_damage_SwFlamethrower>().damage = 10f;
		for (int i = 0; i < 60; i++)
			Engine.Frame();
		Assert.False(houses[0].activeSelf);
		Assert.True(houses[1].activeSelf);
	}

	[Fact]
	public void TheMapShowsOneMissionOpenToANewPlayerAndTwoAfterTheFirstWin()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			Boot(dir, true);
			string screen = Click("MainMenu/MainPage/Campaign");
			Assert.Equal(Missions.s_mission_list.Length - 1, Regex.Matches(screen, "lock_icon: label").Count);
			Assert.DoesNotContain("levels_in_GUI/0/lock_icon", screen);
			Assert.Contains("MainMenu/MapPage/SurvivalScore/Label: label \"0\"", screen);

			WinBerlin1();
			Boot(dir, false);
			screen = Click("MainMenu/MainPage/Campaign");
			Assert.Equal(Missions.s_mission_list.Length - 2, Regex.Matches(screen, "lock_icon: label").Count);
			Assert.DoesNotContain("levels_in_GUI/1/lock_icon", screen);
			Assert.Contains("levels_in_GUI/2/lock_icon: label \"locked\"", screen);
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
		}
	}

	[Fact]
	public void TheGoalsListShowsTheGoalsNotYetDoneAndTheScoreMultiplier()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		try
		{
			// The first goal was reached in an earlier run; the tables are made anew, as in a new process.
			CloudPrefsWrapper.SetInt("achG_1_PLANES", 1);
			Achievements.s_missions_achievements = null;
			string screen = Boot(dir, true);
			Assert.Contains("MainMenu/MainPage/Goals/score_mp_label: label \"x1\"", screen);
			Assert.Contains("MainMenu/MainPage/Goals/Goal1/info_label: label \"Shoot down 5 planes-Berlin 1-1", screen);
			Assert.Contains("MainMenu/MainPage/Goals/Goal2/info_label: label \"Destroy 5 tanks", screen);
			Assert.DoesNotContain("Shoot down 10 planes", screen);
			Assert.DoesNotContain("MainMenu/MainPage/Goals/Goal3", screen);
		}
		finally
		{
			CloudPrefsWrapper.ClearAllItems();
			Achievements.s_missions_achievements = null;
		}
	}

	[Fact]
	public void TheCalibrationMeasuredOnItsPageIsSavedByDoneAndTheNextRunsPlayerUsesIt()
	{
		string dir = Fresh.World();
		try
		{
			Boot(dir, true);
			Click("MainMenu/MainPage/Settings");
			Click("MainMenu/SettingsPage/CalibrateTilt");
			// The phone lies flat: its tilt reads 0 where the default calibration is -0.5.
			Host.Command("frames 60");
			Assert.Contains("MainMenu/SettingsPage/CalibrateTilt: button", Click("MainMenu/CalibrateTiltPage/Done"));
			Assert.Equal(0f, PlayerPrefs.GetFloat("controlls_zero_pos", -1f), 2);
			Assert.Equal(0f, player_controller.s_controls_zero_pos, 2);

			// The next run (the defaults in memory) gives the player the saved calibration.
			gui_settings.s_controls_zero_pos = player_controller.s_controls_zero_pos = -0.5f;
			Boot(dir, false);
			Assert.Equal(0f, player_controller.s_controls_zero_pos, 2);
		}
		finally
		{
			gui_settings.s_controls_zero_pos = player_controller.s_controls_zero_pos = -0.5f;
		}
	}

	// The pause shows the mission's objectives and Buy, which buys the package from the store: unpaid, unless a test pays.
	[Fact]
	public void ThePauseMenuShowsTheMissionsObjectivesAndItsBuyAsksTheStore()
	{
		LoadBerlin1();
		Assert.Contains("HUD/PauseMenu/Objectives/mission_name_label: label \"MISSION #1\"", Click("HUD/Hud/Pause"));
		int coins = PlayerInventory.GetCoins();
		Click("HUD/PauseMenu/Buy");
		Assert.Equal(coins, PlayerInventory.GetCoins());
		Billing.BillingService.SetPaidForTest(BillingSystem.GetItem(BillingItemType.BIT_PACKAGE_2).product_id);
		Click("HUD/PauseMenu/Buy");
		Assert.Equal(coins + 3000, PlayerInventory.GetCoins());
		globals.WorldPause(false);
		CloudPrefsWrapper.ClearAllItems();
	}

	// The app ends as a device ends it: the mission under way gets OnApplicationPause(true) and pauses.
	[Fact]
	public void QuittingTheAppInAMissionPausesIt()
	{
		string dir = Fresh.World();
		// A new player's first run: the tutorial mission.
		CloudPrefsWrapper.ClearAllItems();
		globals.LevelLoaded();
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		FramesUntilLevel(globals.s_first_mission_level_ix + 1, 100);
		Host.RunFrames(10);
		Engine.Quit();
		Assert.True(player_controller.s_paused);
		Assert.True(Engine.s_quit);
		// As a new process starts: the world runs, no tutorial.
		globals.WorldPause(false);
		globals.s_tutorial = false;
		CloudPrefsWrapper.ClearAllItems();
	}
}
