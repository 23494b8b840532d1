using System;
using UnityEngine;
using VelvoNia.Wrappers;
using Xunit;

// A mission level as the start builds it, loaded the way Missions loads it, played a few seconds.
public class MissionTests
{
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
	public void ThePlayerFliesAndFiresTheCameraScrollsTheWaveIsShotDownAndTheMissionEndsInVictory()
	{
		Fresh.World();
		Levels.Register();
		RuntimePlatform platform = Application.platform;
		bool menu_initialized = gui_main_menu.s_initialized;
		try
		{
			// The device is a phone (touches steer the plane), and the menu was shown before the mission.
			Application.platform = RuntimePlatform.Android;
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
			Assert.False(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 1, 0));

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

			// The wave down, the mission is won: the next part opens and the game is back in the main menu.
			FramesUntil(() => Application.loadedLevel == globals.s_mainmenu_level_ix, 600);
			Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
			Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 1, 0));
		}
		finally
		{
			// The run's progress stays with this test.
			CloudPrefsWrapper.ClearAllItems();
			Application.platform = platform;
			gui_main_menu.s_initialized = menu_initialized;
		}
	}
}
