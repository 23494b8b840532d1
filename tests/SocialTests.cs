using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Parse;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;
using VelvoNia.Wrappers;
using Xunit;

// The social layer from the start's main menu: two players' runs (two data folders) share one server folder.
public class SocialTests : IDisposable
{
	// Each test ends as a process started without the sign-in options: nobody is signed in.
	public void Dispose()
	{
		SignInOptions.Read(new string[0]);
	}

	[Fact]
	public void SocialExStartsInTheMainMenuAndSavesTheNewPlayer()
	{
		Fresh.World();
		GlobalEx.player = null;
		Host.GoOnline();
		Levels.Register();
		Engine.LoadLevelNow(globals.s_mainmenu_level_ix);
		IList<ParseObject> rows = new List<ParseObject>();
		for (int i = 0; i < 600 && rows.Count == 0; i++)
		{
			Engine.Frame();
			System.Threading.Thread.Sleep(i % 30 == 0 ? 20 : 0);
			rows = new List<ParseObject>(ParseObject.GetQuery("PlayerInfo_Android").WhereEqualTo("player_id", GlobalEx.player.ID).FindAsync().Result);
		}
		Assert.Single(rows);
	}

	// A run of the start for a returning player of the data folder `who` (a new process: the social layer's statics are
	// fresh) with the start's sign-in options, until the main menu shows and SocialEx has synchronised the player, the
	// cloud data and the scores, or shows the account selector.
	static string Run(string dir, string who, bool online = true, params string[] options)
	{
		SignInOptions.Read(options);
		globals.LevelLoaded();
		GlobalEx.player = null;
		GlobalEx.Friends = null;
		GlobalEx.facebook = null;
		GlobalEx.socialWrapper = null;
		GlobalEx.isGameJustStarted = true;
		GlobalEx.currentCountry = null;
		GlobalEx.UnreadedChatMessagesSenders = new List<string>();
		CloudPrefsWrapper.Current = new CloudList(false);
		ScorePrefs.Current = new ScoreList(false);
		ChallengeManager.ActiveChallenges = new List<ChallengeDBO>();
		GuiChatPage.chatFriendId = GuiChatPage.chatFriendName = string.Empty;
		Host.SetNetwork(online);
		Host.Boot(Path.Combine(dir, who), Path.Combine(dir, "server"));
		if (!Missions.s_played_tutorial)
		{
			Missions.s_played_tutorial = true;
			Engine.LoadLevelNow(globals.s_mainmenu_level_ix);
		}
		for (int i = 0; i < 2000 && !(Application.loadedLevel == globals.s_mainmenu_level_ix && SocialEx.Instance != null
			&& (SocialEx.Instance.ScoresPrepared && SocialEx.Instance.ChallengesPrepared || SocialEx.Instance.resolvingConflict) || !online && i > 100); i++)
		{
			Engine.Frame();
			if (i % 20 == 0)
				System.Threading.Thread.Sleep(5);
		}
		Host.RunFrames(30);
		return GlobalEx.player.ID;
	}

	static void Has(string text, string screen)
	{
		if (!screen.Contains(text))
			throw new Exception("not on the screen: " + text + "\n" + screen);
	}

	static string Do(params string[] commands)
	{
		foreach (string c in commands)
			Host.Command(c);
		return Host.Command("frames 30");
	}

	[Fact]
	public void TheGlobalLeaderboardShowsBothPlayersWithTheirPlacesAndTheFriendsBoardItsLoggedOutState()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		MissionScore(900);
		Run(dir, "alice");
		MissionScore(500);

		string screen = Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/CampaignTab");
		Has("MainMenu/LeaderboardPage/scoreTypeLabel: label \"Campaign\"", screen);
		Has("leaderboardTable/otherPlayerLine(Clone)/ScoreLabel: label \"900\"", screen);
		Has("leaderboardTable/otherPlayerLine(Clone)/OrderLabel: label \"1\"", screen);
		Has("leaderboardTable/playerLine(Clone)/OrderLabel: label \"2\"", screen);
		Has("MainMenu/LeaderboardPage/localCountryCode: label \"XX\"", screen);
		Assert.DoesNotContain("noPlayersLabel", screen);

		screen = Do("click MainMenu/LeaderboardPage/Friends");
		Has("noPlayersLabel: label \"You are not connected to Google Play Games\"", screen);
		Has("MainMenu/LeaderboardPage/FacebookLogin: button", screen);
		// The sign-in answers not logged in, and inviting finds no friends: the page stays logged out.
		screen = Do("click MainMenu/LeaderboardPage/FacebookLogin", "click MainMenu/LeaderboardPage/InviteFriends");
		Has("noPlayersLabel: label \"You are not connected to Google Play Games\"", screen);
		Has("MainMenu/LeaderboardPage/FacebookLogin: button", screen);
		Assert.DoesNotContain("otherPlayerLine", screen);
	}

	[Fact]
	public void TheNicknamePageRefusesGuestAndBlockedNamesProposesAFreeOneAndTheNextRunKeepsIt()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		Do("click MainMenu/MainPage/Pilot", "click MainMenu/PilotPage/ChangeName", "type MainMenu/PilotPage/nickNamePage/NameInput Ace",
			"click MainMenu/PilotPage/nickNamePage/Confirm");
		Run(dir, "alice");
		string screen = Do("click MainMenu/MainPage/Pilot", "click MainMenu/PilotPage/ChangeName");
		Has("oneChancePanel/Notice: label \"You can change your name only once\"", screen);
		Assert.DoesNotContain("oneChancePanel/Notice", Do("click MainMenu/PilotPage/nickNamePage/oneChancePanel/OK"));

		screen = Do("type MainMenu/PilotPage/nickNamePage/NameInput guestpilot", "click MainMenu/PilotPage/nickNamePage/Confirm");
		Has("NameExistsLabel: label \"Sorry name cant start with Guest Type another name please\"", screen);
		screen = Do("type MainMenu/PilotPage/nickNamePage/NameInput TheAdmin", "click MainMenu/PilotPage/nickNamePage/Confirm");
		Has("NameExistsLabel: label \"Sorry name is blocked\"", screen);
		screen = Do("type MainMenu/PilotPage/nickNamePage/NameInput Ace", "click MainMenu/PilotPage/nickNamePage/Confirm");
		Has("NameInput: input \"Ace3\"", screen);
		screen = Do("click MainMenu/PilotPage/nickNamePage/Confirm");
		Has("MainMenu/PilotPage/NameLabel: label \"Ace3\"", screen);
		Assert.DoesNotContain("nickNamePage", screen);

		Run(dir, "alice");
		Has("MainMenu/PilotPage/NameLabel: label \"Ace3\"", Do("click MainMenu/MainPage/Pilot"));
		Assert.Single(ParseObject.GetQuery("PlayerInfo_Android").WhereEqualTo("player_name", "Ace3").FindAsync().Result);
	}

	// A survival run's end as globals' game end saves it: the run's score is the last one (ReportScore puts it in ScorePrefs).
	static void SurvivalScore(int score)
	{
		globals.s_score_survival_last = score;
		globals.SaveSurvivalScore();
		Host.RunFrames(60);
	}

	// A won campaign mission (BERLIN_1) as globals' game end saves it, then the main menu's start reports the campaign's sum.
	static void MissionScore(int score)
	{
		Missions.s_mission_id = MissionId.BERLIN_1;
		Missions.s_mission_part = 1;
		globals.s_difficulty = (int)eDifficulty.EASY;
		Missions.SaveMissionPartScore(score);
		Achievements.ReportScoresCached();
		Host.RunFrames(60);
	}

	// A survival run with the challenges being played (globals' game end stamps them), then back in the main menu.
	static void PlaySurvival(int score)
	{
		List<ChallengeDBO> played = ChallengeManager.ActiveChallenges;
		foreach (ChallengeDBO c in played)
		{
			c.Finished = InternetTime.UTCNow;
			c.RecipientScore = score;
			c.RecipSawResult = true;
		}
		ChallengeManager.SaveChallengesOnDeviceBeforeSend(played.ToList());
		Engine.LoadLevelNow(globals.s_mainmenu_level_ix);
		Host.RunFrames(100);
	}

	[Fact]
	public void ARandomChallengeReachesTheOtherPlayerAndItsResultReachesBoth()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		Do("click MainMenu/MainPage/Pilot", "click MainMenu/PilotPage/ChangeName", "type MainMenu/PilotPage/nickNamePage/NameInput Bob",
			"click MainMenu/PilotPage/nickNamePage/Confirm");
		Run(dir, "alice");
		SurvivalScore(700);
		Assert.Single(ParseObject.GetQuery("GameScore_Android").WhereEqualTo("score_type", "Survival").WhereEqualTo("score_value", 700).FindAsync().Result);
		string screen = Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/ChallengeFriends", "click MainMenu/LeaderboardPage/Global");
		Has("MainMenu/LeaderboardPage/LastScoreLabel: label \"700\"", screen);
		screen = Do("click MainMenu/LeaderboardPage/RandomChallenge");
		Has("MainMenu/ChallengesPage/", screen);
		screen = Do("click MainMenu/ChallengesPage/Sent");
		Has("challengeLineSent(Clone)/NameLabel: label \"Bob\"", screen);

		Run(dir, "bob");
		// The menu's counter shows the new challenge, and hides once it is seen.
		Has("MainMenu/MainPage/Challenges/Counter/counter_label: label \"1\"", Do("screen"));
		screen = Do("click MainMenu/MainPage/Challenges");
		Has("challengeLineActive(Clone)/NameLabel: label \"Guest\"", screen);
		Has("challengeLineActive(Clone)/ScoreLabel: label \"700\"", screen);
		Assert.DoesNotContain("Counter/counter_label", Do("click MainMenu/Back"));
		PlaySurvival(500);
		screen = Do("click MainMenu/MainPage/Challenges", "click MainMenu/ChallengesPage/Finished");
		Has("challengeLineFinished(Clone)/LoseLabel: label \"LOST\"", screen);

		Run(dir, "alice");
		screen = Do("click MainMenu/MainPage/Challenges", "click MainMenu/ChallengesPage/Finished");
		Has("challengeLineFinished(Clone)/WinLabel: label \"WON\"", screen);
		Has("challengeLineFinished(Clone)/SecondScoreLabel: label \"500\"", screen);
	}

	[Fact]
	public void AChatMessageReachesTheOtherPlayerWhoseListMarksTheUnreadSender()
	{
		string dir = Fresh.World();
		string bob = Run(dir, "bob");
		Run(dir, "alice");
		// A friend row's chat button names the friend, then opens the chat page (friends come from the sign-in services).
		GuiChatPage.chatFriendId = bob;
		GuiChatPage.chatFriendName = "Guest";
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_CHAT_PAGE);
		Host.RunFrames(5);
		string screen = Do("type MainMenu/ChatPage/textInput hello bob", "click MainMenu/ChatPage/Send");
		Has("MessagesTable/chatBubbleRight(Clone)/Msg_Body_Label: label \"hello bob\"", screen);
		Has("MessagesTable/chatBubbleRight(Clone)/Player_Name_Label: label \"Guest\"", screen);

		Run(dir, "bob");
		screen = Do("click MainMenu/MainPage/Chat");
		Has("leaderboardTable/chatPlayerLine(Clone)/ChatNotify/Label: label \"unread\"", screen);
		screen = Do("click MainMenu/ChatListPage/leaderboardTable/chatPlayerLine(Clone)/Chat", "click MainMenu/ChatPage/Older");
		Has("MessagesTable/chatBubbleLeft(Clone)/Msg_Body_Label: label \"hello bob\"", screen);
		Assert.DoesNotContain("ChatNotify", Do("click MainMenu/Back"));
	}

	[Fact]
	public void AChallengeNotPlayedInTwoDaysExpires()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		Run(dir, "alice");
		SurvivalScore(700);
		Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/ChallengeFriends", "click MainMenu/LeaderboardPage/Global",
			"click MainMenu/LeaderboardPage/RandomChallenge");
		// The server's row as it is three days later.
		ParseObject row = ParseObject.GetQuery("Challenges").FirstAsync().Result;
		row["sent_time"] = ((DateTime)row["sent_time"]).AddDays(-3);
		row.SaveAsync().Wait();

		Run(dir, "bob");
		string screen = Do("click MainMenu/MainPage/Challenges", "click MainMenu/ChallengesPage/Finished");
		Has("challengeLineFinished(Clone)/DrawLabel: label \"Expired\"", screen);
	}

	[Fact]
	public void ACheatTheDetectorsStartedWithTheSocialLayerFindIsReportedToTheServerAndMarkedOnTheDevice()
	{
		string dir = Fresh.World();
		string bob = Run(dir, "bob");
		// As the toolkit calls back on a detection.
		Action detected = (Action)typeof(CodeStage.AntiCheat.Detectors.CheatDetector).GetField("m_callback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.GetValue(CodeStage.AntiCheat.Detectors.SpeedHackDetector.Instance);
		detected();
		Assert.True(ObscuredPrefs.GetBool(bob + "_SpeedHack", false));
		Assert.Single(ParseObject.GetQuery("Cheating").WhereEqualTo("hacking_type", "SpeedHack").WhereEqualTo("player_id", bob).FindAsync().Result);
	}

	[Fact]
	public void OfflineThePagesShowTheErrorPageAndTryAgainClosesItOnceOnline()
	{
		string dir = Fresh.World();
		Run(dir, "alice", false);
		string screen = Do("click MainMenu/MainPage/Leaderboard");
		Has("MainMenu/LeaderboardPage/internetErrorPage/Message: label \"No internet connection\"", screen);
		Has("MainMenu/LeaderboardPage/ChallengeFriends: button (disabled)", screen);
		Has("MainMenu/LeaderboardPage/internetErrorPage/Message", Do("click MainMenu/LeaderboardPage/internetErrorPage/TryAgain"));

		screen = Do("network on", "click MainMenu/LeaderboardPage/internetErrorPage/TryAgain", "frames 200");
		Assert.DoesNotContain("internetErrorPage", screen);
		Assert.DoesNotContain("ChallengeFriends: button (disabled)", screen);
	}

	[Fact]
	public void TheGameDataTheAdminToolUploadedIsDownloadedOnceKeptOnTheDeviceAndReadByTheMissions()
	{
		string dir = Fresh.World();
		Levels.Register();
		Levels.BuildEventsAdmin();
		Host.RunFrames(2);
		Host.Command("click EventsAdmin/ImportMissions");
		Host.Command("click EventsAdmin/ImportShop");
		// The admin raises the first mission's energy cost and an event points item's price on the server.
		ParseObject row = ParseObject.GetQuery("Missions_Android").WhereEqualTo("Key", "BERLIN_1_1_0").FirstAsync().Result;
		row["Value"] = row["Value"].ToString().Replace("\"energy_cost\":1,", "\"energy_cost\":3,");
		row.SaveAsync().Wait();
		ParseObject price = ParseObject.GetQuery("Shop_Android").WhereEqualTo("Key", "BIT_EVENT_POINTS_GEMS").FirstAsync().Result;
		price["Value"] = price["Value"].ToString().Replace("\"Price\":10,", "\"Price\":12,");
		price.SaveAsync().Wait();

		try
		{
			Run(dir, "bob");
			Assert.True(GameDataWrapper.DataDownloaded);
			Assert.Equal(3.0, GameDataWrapper.GetItem("BERLIN_1_1_0").Values["energy_cost"]);
			Has("MainMenu/EventPointsPage/BIT_EVENT_POINTS_GEMS/Price: label \"12\"", Do("click MainMenu/MainPage/Store", "click MainMenu/StorePage/EventPoints", "frames 2"));
			Do("click MainMenu/Back", "click MainMenu/Back");
			// The next run: the server's version is the device's, so the device's copy is what the missions read.
			row["Value"] = "{}";
			row.SaveAsync().Wait();
			Run(dir, "bob");
			Assert.Equal(3, Missions.GetMissionPartData(MissionId.BERLIN_1, 1, 0).energy_cost);
			Has("MainMenu/MapPage/EnergyCost/Label: label \"-3\"", Do("click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1"));
		}
		finally
		{
			// A new process has no game data until the device's copy is read.
			GameDataWrapper.Items = null;
			GameDataWrapper.DataDownloaded = false;
			Engine.Reset();
		}
	}

	// As SocialEx's Game Center check does when the service's player has a row of its own on the server: its player,
	// scores and cloud data are loaded and the selector offers both accounts.
	static string Conflict(string gcId)
	{
		SocialPlayerInfo server = null;
		ScoreList scores = null;
		ParseDBAdapter.GetScoreListWithPlayerInfo(gcId, SocialTypes.GameCenter, (p, s) => { server = p; scores = s; });
		CloudList cloud = new CloudList(true);
		cloud.LoadItemsFromDB(server.ID, items => cloud.Items = items);
		SocialEx.Instance.FixGameCenterConflict(GlobalEx.player, server, scores, cloud, true);
		return Host.Command("frames 5");
	}

	[Fact]
	public void TheAccountSelectorOfASocialIdWithAnotherServerAccountKeepsMergesOrTakes()
	{
		string dir = Fresh.World();
		string bob = Run(dir, "bob");
		MissionScore(900);
		ParseObject row = ParseObject.GetQuery("PlayerInfo_Android").WhereEqualTo("player_id", bob).FirstAsync().Result;
		row["gp_id"] = "G1";
		row["player_name"] = "Bob";
		row.SaveAsync().Wait();
		string alice = Run(dir, "alice");
		MissionScore(500);
		string screen = Conflict("G1");
		Has("Social/PlayerSelector/ScoreLocalLabel: label \"500\"", screen);
		Has("Social/PlayerSelector/NameSocialLabel: label \"Bob\"", screen);
		Has("Social/PlayerSelector/ScoreSocialLabel: label \"900\"", screen);
		Assert.DoesNotContain("PlayerSelector", Do("click Social/PlayerSelector/KeepLocal"));
		Assert.Equal(alice, GlobalEx.player.ID);

		// Merge: this device's player takes the social ID and the better scores; the server's other account goes.
		Conflict("G1");
		Do("click Social/PlayerSelector/Merge");
		Assert.Equal(900, ScorePrefs.GetInt(ScoreTypes.Campaign));
		ParseObject merged = Assert.Single(ParseObject.GetQuery("PlayerInfo_Android").WhereEqualTo("gp_id", "G1").FindAsync().Result);
		Assert.Equal(alice, merged["player_id"]);

		// Take: another device's player becomes the server's account, and its next run is that account.
		Run(dir, "carol");
		Conflict("G1");
		Do("click Social/PlayerSelector/TakeServer");
		Assert.Equal(alice, GlobalEx.player.ID);
		Assert.Equal(alice, Run(dir, "carol"));
		Assert.Equal(900, ScorePrefs.GetInt(ScoreTypes.Campaign));
	}

	// The device's location (--country): the campaign board's Local tab holds the players of the device's country, best first.
	[Fact]
	public void TheLocalTabShowsThePlayersOfTheDevicesCountryInScoreOrder()
	{
		string dir = Fresh.World();
		try
		{
			Host.s_country = "SK";
			Run(dir, "bob");
			MissionScore(900);
			Host.s_country = "CZ";
			Run(dir, "carol");
			MissionScore(700);
			Host.s_country = "SK";
			Run(dir, "alice");
			MissionScore(500);
			string screen = Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/CampaignTab", "click MainMenu/LeaderboardPage/Local");
			Has("MainMenu/LeaderboardPage/localCountryCode: label \"SK\"", screen);
			Has("leaderboardTable/otherPlayerLine(Clone)/ScoreLabel: label \"900\"", screen);
			Has("leaderboardTable/otherPlayerLine(Clone)/OrderLabel: label \"1\"", screen);
			Has("leaderboardTable/playerLine(Clone)/OrderLabel: label \"2\"", screen);
			Assert.DoesNotContain("\"700\"", screen);
		}
		finally
		{
			Host.s_country = null;
		}
	}

	// The device's network goes during a run (network off): the leaderboard shows the error page, the server is out of reach;
	// when it comes back (network on), the connection checker's next check reconnects and the page loads by itself.
	[Fact]
	public void TheNetworkGoneAtTheMainMenuShowsTheErrorPageAndItsReturnReloadsTheBoard()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		MissionScore(900);
		string screen = Do("network off", "click MainMenu/MainPage/Leaderboard", "frames 1900");
		Has("internetErrorPage/Message: label \"No internet connection\"", screen);
		Assert.True(ParseObject.GetQuery("GameScore_Android").CountAsync().IsFaulted);

		screen = Do("network on", "frames 1600");
		Assert.DoesNotContain("internetErrorPage", screen);
		Has("leaderboardTable/playerLine(Clone)/ScoreLabel: label \"900\"", screen);
	}

	// Runs of bob and then alice, signed in to the Google Play accounts b and a, each the other's friend; bob has a score.
	static string GooglePlayFriends(Action bobsScore)
	{
		string dir = Fresh.World();
		Run(dir, "bob", true, "--google-play", "b", "--friends", "a");
		bobsScore();
		Run(dir, "alice", true, "--google-play", "a", "--friends", "b");
		return dir;
	}

	[Fact]
	public void GooglePlayFriendsSeeEachOtherOnTheFriendsBoardAndChatFromItsRow()
	{
		string dir = GooglePlayFriends(() => MissionScore(900));
		MissionScore(500);
		string screen = Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/Friends", "frames 60");
		Has("leaderboardTable/otherPlayerLine(Clone)/NameLabel: label \"b\"", screen);
		Has("leaderboardTable/playerLine(Clone)/NameLabel: label \"a\"", screen);
		Do("click MainMenu/LeaderboardPage/leaderboardTable/otherPlayerLine(Clone)/Chat", "type MainMenu/ChatPage/textInput hello b",
			"click MainMenu/ChatPage/Send");

		Run(dir, "bob", true, "--google-play", "b", "--friends", "a");
		screen = Do("click MainMenu/MainPage/Chat");
		Has("chatPlayerLine(Clone)/NameLabel: label \"a\"", screen);
		Has("chatPlayerLine(Clone)/ChatNotify/Label: label \"unread\"", screen);
		// A chat row is a chat partner's: it offers neither a challenge nor an invitation.
		Assert.DoesNotContain("chatPlayerLine(Clone)/Challenge", screen);
		Assert.DoesNotContain("chatPlayerLine(Clone)/Invite", screen);
	}

	[Fact]
	public void ASurvivalRunEndedInTheMissionKeepsItsLastScoreForTheChallengeOfAFriendFromItsRow()
	{
		string dir = GooglePlayFriends(() => SurvivalScore(100));
		// The run ends in the survival mission, where the menu's SocialEx and its player object are gone.
		Engine.LoadLevelNow(globals.s_first_mission_level_ix + 1 + 2 * Missions.GetMissionIx(MissionId.SURVIVAL_JAPAN_1));
		Assert.Null(GlobalEx.player);
		globals.s_score_survival_last = 700;
		globals.SaveSurvivalScore();
		Engine.LoadLevelNow(globals.s_mainmenu_level_ix);
		Host.RunFrames(100);
		string screen = Do("click MainMenu/MainPage/Leaderboard", "click MainMenu/LeaderboardPage/ChallengeFriends", "frames 60");
		Has("MainMenu/LeaderboardPage/LastScoreLabel: label \"700\"", screen);
		screen = Do("click MainMenu/LeaderboardPage/leaderboardTable/otherPlayerLine(Clone)/Challenge");
		Has("otherPlayerLine(Clone)/ChallengeSentTexture/Label: label \"sent\"", screen);
		Has("MainMenu/LeaderboardPage/RandomChallenge: button", Do("click MainMenu/LeaderboardPage/Global"));

		Run(dir, "bob", true, "--google-play", "b", "--friends", "a");
		screen = Do("click MainMenu/MainPage/Challenges");
		Has("challengeLineActive(Clone)/NameLabel: label \"a\"", screen);
		Has("challengeLineActive(Clone)/ScoreLabel: label \"700\"", screen);

		// Alice's next run, offline, after the device's language changed (Arabic: another calendar) still has the score.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("ar-SA");
		try
		{
			Run(dir, "alice", false);
			Assert.Equal(700, ScorePrefs.GetInt(ScoreTypes.Survival));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ADeviceSignedInToAnAccountOfAnotherPlayerShowsTheAccountSelectorAndTheTakenAccountIsKept()
	{
		string dir = Fresh.World();
		string a = Run(dir, "alice", true, "--google-play", "a");
		MissionScore(900);
		Run(dir, "carol");
		MissionScore(300);
		Run(dir, "carol", true, "--google-play", "a");
		string screen = Host.Command("frames 5");
		Has("Social/PlayerSelector/NameLocalLabel: label \"Guest\"", screen);
		Has("Social/PlayerSelector/ScoreLocalLabel: label \"300\"", screen);
		Has("Social/PlayerSelector/NameSocialLabel: label \"a\"", screen);
		Has("Social/PlayerSelector/ScoreSocialLabel: label \"900\"", screen);
		Has("Social/PlayerSelector/Merge: button", screen);
		Do("click Social/PlayerSelector/TakeServer");
		Assert.Equal(a, Run(dir, "carol", true, "--google-play", "a"));
		Assert.DoesNotContain("PlayerSelector", Host.Command("frames 5"));
	}

	// A chat message holding an emoji that EmojiResources knows shows its placeholder (a faint W under the emoji's
	// texture) in the bubble's label.
	[Fact]
	public void AChatMessageHoldingAKnownEmojiShowsItsPlaceholder()
	{
		Run(Fresh.World(), "alice");
		// A friend's chat (friends come from the sign-in services).
		GuiChatPage.chatFriendId = "a-friend";
		GuiMainMenu.ActivateMenuPage(eGuiMenuPageType.GMP_CHAT_PAGE);
		string screen = Do("frames 5", "type MainMenu/ChatPage/textInput hi \U0001F600", "click MainMenu/ChatPage/Send", "frames 2");
		Has("MessagesTable/chatBubbleRight(Clone)/Msg_Body_Label: label \"hi [FFFFFF05]W[-]\"", screen);
	}
}
