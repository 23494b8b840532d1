using System.IO;
using UnityEngine;
using Xunit;

public class ScreenLevelsTests
{
	[Fact]
	public void BootReachesTheMenuAndAMissionsLoadingScreenShowsItsName()
	{
		string dir = Fresh.World();
		globals.LevelLoaded();
		// A returning player: the tutorial was played on a first run, so the boot loads the main menu.
		Missions.s_played_tutorial = true;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		for (int i = 0; i < 300 && Application.loadedLevel == 0; i++)
			Engine.Frame();
		Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);

		// The mission the menu prepared, loaded as the menu loads it (the menu's own level is not this test's part: its
		// globals clears the load guard).
		globals.LevelLoaded();
		Missions.s_mission_id = MissionId.NORMANDY_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.LoadPreparedMission();
		int loading_ix = globals.s_first_mission_level_ix + 2 * Missions.GetMissionIx(MissionId.NORMANDY_1);
		for (int i = 0; i < 10 && Application.loadedLevel != loading_ix; i++)
			Engine.Frame();
		Assert.Equal(loading_ix, Application.loadedLevel);
		UILabel name = Host.FindPath("UI Root/MissionName").GetComponent<UILabel>();
		Assert.Equal(Localization.Get("MISSION") + " #5", name.text);
	}
}
