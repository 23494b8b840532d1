using System;
using System.IO;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using Xunit;

// Achievements and events as a player meets them from the start.
public class AchievementsEventsTests : IDisposable
{
	// The run's progress stays with its test.
	public void Dispose()
	{
		CloudPrefsWrapper.ClearAllItems();
	}

	internal static void FramesUntil(Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++)
			Engine.Frame();
	}

	static bool Shown(string path)
	{
		return Host.FindPath(path) != null;
	}

	// Into the menu (from a mission, past its result page) and on to the main page.
	internal static void BackToMainPage()
	{
		FramesUntil(() => Application.loadedLevel == globals.s_mainmenu_level_ix, 1500);
		FramesUntil(() => Host.Command("click MainMenu/Back") != null && Shown("MainMenu/MainPage/Events"), 50);
	}

	// A returning player in the main menu, as a new process has it: the tables of achievements made anew, no mission's
	// end to show.
	internal static void BootToMenu(string dir)
	{
		globals.LevelLoaded();
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		GlobalEx.player = null;
		Achievements.s_missions_achievements = null;
		Achievements.s_events_achievements = null;
		Achievements.s_event_playing = null;
		Missions.s_played_tutorial = true;
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		globals.s_game_mode = (int)eGameMode.GM_ARCADE;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		BackToMainPage();
	}

	[Fact]
	public void AMissionObjectiveReachedInPlayShowsOnTheHudIsListedClaimedOnceAndKeptForTheNextRun()
	{
		string dir = Fresh.World();
		// A player new to the game: no progress kept in memory from an earlier run.
		CloudPrefsWrapper.ClearAllItems();
		Levels.Register();
		BootToMenu(dir);
		string screen = Host.Command("click MainMenu/MainPage/Campaign");
		Assert.Contains("MainMenu/MapPage/Objectives/Item1/info_label: label \"M_BERLIN_1_PLANE\"", screen);
		Assert.Contains("MainMenu/MapPage/Objectives/Item1/star_ui_toggle: toggle off", screen);

		// Berlin 1 is played; a plane shot down reaches its first objective, which the HUD shows.
		Host.Command("click MainMenu/MapPage/Berlin_1");
		Host.Command("click MainMenu/Next");
		Host.Command("click MainMenu/Next");
		FramesUntil(() => GuiHud.s_instance, 20);
		FramesUntil(() => Host.Screen().Contains("/Hud/Achievement/Label: label \"Shoot down a plane\""), 900);
		Assert.Contains("/Hud/Achievement/Label: label \"Shoot down a plane\"", Host.Screen());
		// Back in the menu: the objective is done, its reward paid once; the achievements page counts the plane.
		BackToMainPage();
		Host.Command("click MainMenu/MainPage/Campaign");
		int coins = PlayerInventory.GetCoins();
		// Its reward's rank shows the rank-up page, at the pilot's league.
		screen = Host.Command("click MainMenu/MapPage/Objectives/Item1/Claim");
		Assert.Contains("MainMenu/PlayerInfo/Rank: label \"2\"", screen);
		Assert.Contains("MainMenu/RankUpPage/BronzeLeaguePad/", screen);
		Assert.Equal(coins + 100, PlayerInventory.GetCoins());
		Assert.Contains("MainMenu/MapPage/Objectives/Item1/star_ui_toggle: toggle on", Host.Command("click MainMenu/Back"));
		Assert.Equal("nothing to click at MainMenu/MapPage/Objectives/Item1/Claim", Host.Command("click MainMenu/MapPage/Objectives/Item1/Claim"));
		Host.Command("click MainMenu/Back");
		int planes = Stats.GetGlobalStats().GetValue(eEnemyType.AIRPLANE);
		Assert.True(planes >= 1);
		Assert.Contains("MainMenu/AchievementsPage/Item4/Rewards/progress_value_label: label \"" + planes + "\"", Host.Command("click MainMenu/MainPage/Achievements"));

		// The next run (fresh process state, the same data folder) reads it all back.
		CloudPrefsWrapper.Current = new VelvoNia.Objects.CloudList(false);
		BootToMenu(dir);
		Assert.Equal(coins + 100, PlayerInventory.GetCoins());
		screen = Host.Command("click MainMenu/MainPage/Achievements");
		Assert.Contains("MainMenu/AchievementsPage/Item4/Rewards/progress_value_label: label \"" + planes + "\"", screen);
		Host.Command("click MainMenu/Back");
		screen = Host.Command("click MainMenu/MainPage/Campaign");
		Assert.Contains("MainMenu/MapPage/Objectives/Item1/star_ui_toggle: toggle on", screen);
		Assert.DoesNotContain("Objectives/Item1/Claim", screen);
	}

	[Fact]
	public void AnEventUploadedByTheAdminToolIsListedPlayedRankedAndItsRewardsPaidWhenItEnds()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Host.GoOnline();
		// The admin tool puts its event on the server.
		Levels.Register();
		Levels.BuildEventsAdmin();
		Host.RunFrames(2);
		Host.Command("click EventsAdmin/ImportEvents");
		// The player wins the first campaign part (events open then).
		BootToMenu(dir);
		Host.Command("click MainMenu/MainPage/Campaign");
		Host.Command("click MainMenu/MapPage/Berlin_1");
		Host.Command("click MainMenu/Next");
		Host.Command("click MainMenu/Next");
		FramesUntil(() => Application.loadedLevel == globals.s_first_mission_level_ix + 1, 20);
		BackToMainPage();

		// The event is downloaded, counted as new and listed with its countdown.
		FramesUntil(() => Shown("MainMenu/EventsPage/List/EV_PLANES") || Host.Command("click MainMenu/MainPage/Events").Contains("EV_PLANES"), 300);
		string screen = Host.Command("frames 2");
		Assert.Contains("MainMenu/EventsPage/List/EV_PLANES/name_label: label \"Plane hunt\"", screen);
		Assert.Contains("MainMenu/EventsPage/List/EV_PLANES/time_label: label \"6 Days\"", screen);
		Assert.Contains("MainMenu/EventsPage/List/EV_PLANES/New: label \"new\"", screen);

		// Its details: participate (the plane selection, prepared, scrolls), then its Next starts the event's mission.
		screen = Host.Command("click MainMenu/EventsPage/List/EV_PLANES");
		Assert.Contains("MainMenu/EventDetailsPage/name_label: label \"Plane hunt\"", screen);
		Assert.Contains("MainMenu/EventDetailsPage/Participate: button", screen);
		GuiPlaneSelection.s_plane_cnt = 1; // as in a process that has not opened the plane selection yet
		Assert.Contains("MainMenu/PlaneSelectionPage/NextPlane: button\n", Host.Command("click MainMenu/EventDetailsPage/Participate").Replace("\r", ""));
		Host.Command("click MainMenu/Next");
		FramesUntil(() => Application.loadedLevel == globals.s_first_mission_level_ix + 1, 20);
		Assert.Equal(globals.s_first_mission_level_ix + 1, Application.loadedLevel);
		// Back in the menu: the event's goals reached and the player's place.
		BackToMainPage();
		Host.Command("click MainMenu/MainPage/Events");
		Host.Command("click MainMenu/EventsPage/List/EV_PLANES");
		FramesUntil(() => Host.Screen().Contains("gui_rank_label: label \"1\""), 300);
		screen = Host.Screen();
		AchievementEx ev = (AchievementEx)Achievements.s_events_achievements[0];
		Assert.True(ev.GetAchievementProgress() >= 1);
		Assert.Contains("MainMenu/EventDetailsPage/Goals/progress_value_label: label \"" + ev.GetAchievementProgress() + "\"", screen);
		Assert.Contains("MainMenu/EventDetailsPage/gui_rank_label: label \"1\"", screen);
		Assert.Contains("MainMenu/EventDetailsPage/Play: button", screen);

		// The event ends: the goal reached and, for the first place, every prize tier it is within are paid, once.
		ev.validTo = InternetTime.UTCNow.AddSeconds(-1);
		Host.Command("click MainMenu/Back");
		screen = Host.Command("click MainMenu/EventsPage/List/EV_PLANES");
		Assert.Contains("MainMenu/EventDetailsPage/time_label: label \"Finished\"", screen);
		int coins = PlayerInventory.GetCoins();
		Host.Command("click MainMenu/EventDetailsPage/Claim");
		Assert.Equal(coins + 100 + 1000 + 300 + 100, PlayerInventory.GetCoins());
		Host.Command("click MainMenu/EventDetailsPage/Claim");
		Assert.Equal(coins + 100 + 1000 + 300 + 100, PlayerInventory.GetCoins());
	}

	[Fact]
	public void TheAdminToolDownloadsWhatItUploadedAndAnEventOnAnUnknownMissionIsLeftOut()
	{
		Fresh.World();
		Levels.Register();
		GuiImportToDatabase admin = Levels.BuildEventsAdmin();
		Host.RunFrames(2);
		Host.Command("click EventsAdmin/ImportEvents");
		VelvoNia.Objects.EventDBO bad = AchievementEx.CreateEventDBOFromAchievement(admin.events.m_events[0]);
		bad.ID = "EV_BAD";
		bad.Missions = "NOWHERE_1_1_0";
		VelvoNia.Objects.EventManager.SaveEvent(bad);

		Host.Command("click EventsAdmin/DownloadEvents");
		Assert.Single(admin.events.m_dbo_events.FindAll(e => e.ID == "EV_BAD"));
		AchievementEx ev = Assert.Single(admin.events.m_events);
		Assert.Equal("EV_PLANES", ev.GetIdentifier());
		Assert.Equal(MissionId.BERLIN_1, ev.GetFirstMissionPartData().mission_part.mission_id);
		Assert.Equal(1000, ev.GetTopPlayersRewardsPackage().GetFirstRewardAmount());
	}

	// An event that has ended stays in EventManager's old list after the next download: its row stays, made once though
	// the row asks for a download, and its reward is claimed.
	[Fact]
	public void AnEndedEventOfTheOldListKeepsItsRowMadeOnceAndItsRewardIsClaimed()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Host.GoOnline();
		Levels.Register();
		BootToMenu(dir);
		// The first campaign part won (events open then); the event ended yesterday with its goal reached.
		Missions.SaveMissionPartScore(200);
		VelvoNia.Objects.EventDBO ended = AchievementEx.CreateEventDBOFromAchievement(Levels.BuildEventsAdmin().events.m_events[0]);
		ended.ValidTo = InternetTime.UTCNow.AddDays(-1);
		ScorePrefs.SetInt(ended.ID, 1);
		VelvoNia.Objects.EventManager.old_list = new System.Collections.Generic.List<VelvoNia.Objects.EventDBO> { ended };
		VelvoNia.Objects.EventManager.OnEventsReloaded(false);
		Host.Command("click MainMenu/MainPage/Events");
		GameObject row = Host.FindPath("MainMenu/EventsPage/List/EV_PLANES");
		Assert.NotNull(row);
		Host.Command("frames 30");
		VelvoNia.Objects.EventManager.OnEventsReloaded(false);
		Assert.Same(row, Host.FindPath("MainMenu/EventsPage/List/EV_PLANES"));
		int coins = PlayerInventory.GetCoins();
		Host.Command("click MainMenu/EventsPage/List/EV_PLANES");
		FramesUntil(() => Host.Screen().Contains("gui_rank_label: label \"1\""), 300);
		Host.Command("click MainMenu/EventDetailsPage/Claim");
		// The goal reached, and the prize tiers of the first place.
		Assert.Equal(coins + 100 + 1000 + 300 + 100, PlayerInventory.GetCoins());
	}
}
