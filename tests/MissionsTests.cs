using System.IO;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using Xunit;

// The mission list, its loading screens and a part's progress, through Missions as the game's own code calls it.
public class MissionsTests
{
	// The host's part: every level of the build holds the level's globals, as the game's scenes do.
	static void RegisterLevels()
	{
		Engine.s_level_builders.Clear();
		Engine.s_level_names.Clear();
		for (int i = 0; i <= globals.s_first_mission_level_ix + 1 + 2 * globals.s_last_missions_ix; i++)
			Engine.s_level_builders[i] = () => new GameObject("globals").AddComponent<globals>();
	}

	// One frame: the level asked for is in at its end.
	static int Frames()
	{
		Engine.Frame();
		return Application.loadedLevel;
	}

	[Fact]
	public void EachListedMissionLoadsItsLoadingScreenThenItsLevelAndGlobalsNamesIt()
	{
		Fresh.World();
		RegisterLevels();
		Assert.Equal(globals.s_last_missions_ix + 1, Missions.s_mission_list.Length);
		for (int k = 0; k < Missions.s_mission_list.Length; k++)
		{
			MissionInfo info = Missions.s_mission_list[k];
			Assert.Same(info, Missions.GetMissionInfo(info.mission_id));
			Assert.False(string.IsNullOrEmpty(info.mission_name));

			// As the menu starts a mission: its loading screen first, which then loads the mission.
			Missions.s_mission_id = info.mission_id;
			Missions.LoadPreparedMission(true);
			Assert.Equal(4 + 2 * k, Frames());
			Assert.Equal(k, globals.s_mission_ix);
			Missions.LoadPreparedMission(false);
			Assert.Equal(5 + 2 * k, Frames());
			Assert.Equal(k, globals.s_mission_ix);
			Assert.Equal(info.mission_name, globals.GetMissionName());
		}
	}

	[Fact]
	public void WinningAPartKeepsItsBestScoreAndUnlocksTheNextOneForTheNextRun()
	{
		string dir = Fresh.World();
		RegisterLevels();
		Engine.LoadLevelNow(0);
		MissionPartData first = Missions.GetMissionPartData(Missions.s_mission_list[0].mission_id, 1, 0);
		MissionPartData next = Missions.GetNextMissionPart(first.mission_part);
		MissionPart part = next.mission_part;
		Assert.True(Missions.IsMissionPartUnlocked(first.mission_part.mission_id, 1, 0));
		Assert.False(Missions.IsMissionPartUnlocked(part.mission_id, part.mission_part, 0));
		Assert.False(Missions.IsEventsPlayingUnlocked());

		// Played (from the boot level: the menu's player is not built here), won, and the result
		// saved as globals' GameFinishedInternal saves it; a worse later win keeps the best score.
		Missions.LoadMission(first.mission_part.mission_id, 1, eDifficulty.EASY, eGameMode.GM_ARCADE);
		Frames();
		Missions.LoadPreparedMission(false);
		Assert.Equal(globals.s_first_mission_level_ix + 1, Frames());
		Missions.SaveMissionPartScore(1234);
		Missions.SaveMissionPartScore(900);
		CloudPrefsWrapper.SaveItemsOnDevice();
		Missions.LoadMainMenu();
		Assert.Equal(globals.s_mainmenu_level_ix, Frames());

		// A second run: fresh process state, the same data folder, the boot level loads the player.
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(dir, "data");
		CloudPrefsWrapper.Current = new CloudList(false);
		Missions.s_mission_id = MissionId.NONE;
		Engine.LoadLevelNow(0);
		Assert.Equal(first.mission_part.mission_id, Missions.s_mission_id);
		first = Missions.GetMissionPartData(Missions.s_mission_id, 1, 0);
		Assert.Equal(1234, first.GetScore());
		Assert.True(Missions.IsMissionPartUnlocked(part.mission_id, part.mission_part, 0));
		Assert.True(Missions.IsEventsPlayingUnlocked());
		MissionPart after = Missions.GetNextMissionPart(part).mission_part;
		Assert.False(Missions.IsMissionPartUnlocked(after.mission_id, after.mission_part, 0));
	}

	[Fact]
	public void AMissionsLoadingScreenShowsItsName()
	{
		Fresh.World();
		Levels.Register();
		globals.LevelLoaded();
		Missions.s_mission_id = MissionId.NORMANDY_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.LoadPreparedMission();
		Assert.Equal(globals.s_first_mission_level_ix + 2 * Missions.GetMissionIx(MissionId.NORMANDY_1), Frames());
		UILabel name = Host.FindPath("UI Root/MissionName").GetComponent<UILabel>();
		Assert.Equal(Localization.Get("MISSION") + " #5", name.text);
	}
}
