using System.IO;
using UnityEngine;
using VelvoNia;
using Xunit;

// The main menu as the start builds it: reached from the boot, showing the player's coins and rank, a click opening a page.
public class MainMenuTests
{
	[Fact]
	public void BootShowsTheMainMenuAndItsStoreButtonOpensTheStore()
	{
		string dir = Fresh.World();
		globals.LevelLoaded();
		GlobalEx.player = null;
		// A returning player: the boot loads the main menu, not the tutorial.
		Missions.s_played_tutorial = true;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		for (int i = 0; i < 300 && Application.loadedLevel != globals.s_mainmenu_level_ix; i++)
			Engine.Frame();
		Host.RunFrames(5);

		string screen = Host.Screen();
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"" + PlayerInventory.GetCoins() + "\"", screen);
		Assert.Contains("MainMenu/PlayerInfo/Rank: label \"" + PlayerInventory.GetRank() + "\"", screen);
		Assert.Contains("MainMenu/MainPage/Store: button", screen);

		screen = Host.Command("click MainMenu/MainPage/Store");
		Assert.Contains("MainMenu/StorePage/DailyReward: button", screen);
		Assert.DoesNotContain("MainMenu/MainPage/", screen);
	}
}
