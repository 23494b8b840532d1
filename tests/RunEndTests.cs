using System;
using System.IO;
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using Xunit;

// The end of a mission and of a survival run, from the start: the level's end rule and its checkpoint, the XP of the
// mission's stars, the legacy high scores, the global achievements, a survival run's score, and the debug tester.
public class RunEndTests : IDisposable
{
	// The run's progress stays with its test.
	public void Dispose()
	{
		CloudPrefsWrapper.ClearAllItems();
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_last_played_type = LastPlayedType.LPT_ARCADE;
	}

	static void Frames(Func<bool> done, int max)
	{
		AchievementsEventsTests.FramesUntil(done, max);
	}

	// From the main page: the mission picked on the map, played from its plane selection.
	static void Play(string mission)
	{
		Host.Command("click MainMenu/MainPage/Campaign");
		Host.Command("click MainMenu/MapPage/" + mission);
		Host.Command("click MainMenu/Next");
		Host.Command("click MainMenu/Next");
		Frames(() => Application.loadedLevel != globals.s_mainmenu_level_ix, 20);
	}

	[Fact]
	public void AWonMissionClearsTheCheckpointItPassedPaysItsNewStarsAsXpOnceAndKeepsTheBestLegacyScores()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Levels.Register();
		AchievementsEventsTests.BootToMenu(dir);
		float xp = PlayerInventory.GetXP();
		Play("Berlin_1");
		int level = Application.loadedLevel;

		// On the way, the checkpoint saves the level and its difficulty for the legacy menu's Continue.
		Frames(() => globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE) != -1, 300);
		Assert.Equal(level, globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE));
		Assert.Equal(0, PlayerPrefs.GetInt("difficulty", -1));

		// The wave shot down wins: no checkpoint is left, the objective reached is a star (one point of XP, unclaimed),
		// and the legacy table has the mission's score and kill percentage.
		AchievementsEventsTests.BackToMainPage();
		Assert.Equal(-1, globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE));
		Assert.Equal(1, Stats.GetLevelStats().GetValue(eEnemyType.STARS));
		Assert.Equal(xp + 1f / 80f, PlayerInventory.GetXP(), 4);
		Assert.Equal(200, PlayerPrefs.GetInt(globals.GetScoreID(0, 0, 0)));
		Assert.Equal(100, PlayerPrefs.GetInt(globals.GetKillPercentageID(0, 0, 0)));

		// Won again with a better score on record: no new star, so no XP, and the record stays.
		PlayerPrefs.SetInt(globals.GetScoreID(0, 0, 0), 5000);
		xp = PlayerInventory.GetXP();
		Play("Berlin_1");
		AchievementsEventsTests.BackToMainPage();
		Assert.Equal(xp, PlayerInventory.GetXP());
		Assert.Equal(5000, PlayerPrefs.GetInt(globals.GetScoreID(0, 0, 0)));
	}

	[Fact]
	public void AMissionsTargetsLeaveItsEnemyListAsItsLevelGoesAtItsEnd()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Levels.Register();
		AchievementsEventsTests.BootToMenu(dir);
		Play("Berlin_1");
		Frames(() => globals.s_instance && globals.s_instance.GetEnemyTypeCount(eActiveEnemyType.AET_ENEMY_OTHER) > 0, 600);
		globals mission = globals.s_instance;
		Assert.True(mission.GetEnemyTypeCount(eActiveEnemyType.AET_ENEMY_OTHER) > 0);
		// Won, the mission goes to the menu: the targets still on its list leave it as its level goes.
		AchievementsEventsTests.BackToMainPage();
		Assert.Equal(0, mission.GetEnemyTypeCount(eActiveEnemyType.AET_ENEMY_OTHER));
	}

	[Fact]
	public void TheWaveRuleWaitsForAllItsAttackersAndTheEndMarkerWinsWithoutSavingACheckpoint()
	{
		Fresh.World();
		Levels.Register();
		globals.s_tutorial = false;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_mission_part = 1;
		for (int run = 0; run < 2; run++)
		{
			globals last = globals.s_instance;
			globals.LevelLoaded();
			Missions.LoadPreparedMission();
			Frames(() => Application.loadedLevel == globals.s_first_mission_level_ix + 1 && globals.s_instance && globals.s_instance != last, 10);
			Assert.False(globals.IsInsideMissionVictory());
			if (run == 0)
			{
				// The wave spawns two: the first destroyed does not end the level, the second does.
				LevelEndEvent end = UnityEngine.Object.FindObjectOfType<LevelEndEvent>();
				end.OnRunEvent();
				Assert.False(globals.IsInsideMissionVictory());
				end.OnRunEvent();
			}
			else
				Array.Find(UnityEngine.Object.FindObjectsOfType<checkpoint>(), c => c.level_end).OnTriggerEnterMy();
			Assert.True(globals.IsInsideMissionVictory());
		}
		Assert.Equal(-1, globals.LoadCheckpointLevelIndex(eGameMode.GM_ARCADE));
	}

	[Fact]
	public void APlanesAchievementNearItsGoalCompletesInAMissionAndItsClaimPaysOnce()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Levels.Register();
		AchievementsEventsTests.BootToMenu(dir);
		// One plane short of the hundred.
		Stats.GetGlobalStats().stats_killed[(int)eEnemyType.AIRPLANE] = 99;
		Play("Berlin_1");
		AchievementsEventsTests.BackToMainPage();
		Assert.True(Array.Find(Achievements.s_global_achievements, a => a.GetIdentifier() == "ACH_PLANES").done);

		int coins = PlayerInventory.GetCoins();
		Host.Command("click MainMenu/MainPage/Achievements");
		Assert.Contains("MainMenu/AchievementsPage/Item4/star_ui_toggle: toggle on", Host.Command("click MainMenu/AchievementsPage/Item4/Claim"));
		Assert.Equal(coins + 50 + 500, PlayerInventory.GetCoins());
		Assert.Equal("nothing to click at MainMenu/AchievementsPage/Item4/Claim", Host.Command("click MainMenu/AchievementsPage/Item4/Claim"));
		Assert.Equal(coins + 50 + 500, PlayerInventory.GetCoins());
	}

	[Fact]
	public void ASurvivalRunKeepsItsScoreThroughItsRoundsReportsWhatTheHudShowedAndTheMenuShowsIt()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		// A player who has won the first mission: survival is open.
		MissionTests.WinBerlin1();
		globals.s_score_survival_max = 0;
		Levels.Register();
		AchievementsEventsTests.BootToMenu(dir);
		Play("Survival");
		int survival_level = Application.loadedLevel;

		// Round after round until the enemies' fire takes every life (the shop that opens on the way is closed).
		int rounds = 0;
		bool in_victory = false;
		string hud = null;
		Frames(() =>
		{
			if (player_controller.s_paused && GameObject.Find("Shop/Panel"))
				Host.Command("click Shop/Panel/Play");
			if (Application.loadedLevel == survival_level && GuiHud.s_instance)
				hud = GuiHud.s_instance.score_label.text;
			if (globals.IsInsideMissionVictory() && !in_victory)
				rounds++;
			in_victory = globals.IsInsideMissionVictory();
			return Application.loadedLevel == globals.s_mainmenu_level_ix;
		}, 6000);
		Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
		Assert.True(rounds >= 2);
		// Each won round's bonus is worth 200: the score went on through the rounds.
		Assert.True(int.Parse(hud) >= 200 * rounds);
		Assert.Equal(int.Parse(hud), ScorePrefs.GetInt(ScoreTypes.Survival));
		string screen = Host.Command("frames 2");
		Assert.Contains("MainMenu/SurvivalPage/Score: label \"" + hud + "\"", screen);
		Assert.Contains("MainMenu/SurvivalPage/Best: label \"" + hud + "\"", screen);
	}

	[Fact]
	public void TheTesterOptionStartsTheAutoplayTesterInTheMainMenuAndItPlaysMissionsInARowPastTheirShop()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		try
		{
			// A returning player (the start opens the main menu), who gives no command.
			Missions.s_played_tutorial = true;
			globals.LevelLoaded();
			globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
			Console.SetIn(new StringReader("quit\n"));
			Console.SetOut(new StringWriter());
			Program.Main(new[] { "--data", Path.Combine(dir, "data"), "--server", Path.Combine(dir, "server"), "--offline", "--tester" });
			Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
			Assert.True(PlayerControllerTester.s_instance);

			// The tester starts the mission; the plane meets the shop marker, whose shop pauses play: the tester closes it.
			Frames(() => GameObject.Find("shop_marker"), 900);
			UnityEngine.Object.FindObjectOfType<shop_trigger>().OnPlayerTriggerEnter();
			Assert.True(player_controller.s_paused);
			Frames(() => !player_controller.s_paused, 5);
			Assert.False(player_controller.s_paused);
			// It plays on to the victory, and the next mission too.
			Frames(() => PlayerControllerTester.GetPassedMissionsCnt() >= 2, 3600);
			Assert.Equal(2, PlayerControllerTester.GetPassedMissionsCnt());
		}
		finally
		{
			Console.SetIn(stdin);
			Console.SetOut(stdout);
			PlayerControllerTester.TesterStop();
		}
	}
}
