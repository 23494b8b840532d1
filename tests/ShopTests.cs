using System;
using System.IO;
using Billing;
using UnityEngine;
using VelvoNia;
using VelvoNia.Wrappers;
using Xunit;

// The weapon shop, the store and the inventory as a returning player uses them from the main menu; the next run reads
// back what was saved.
public class ShopTests
{
	// A returning player who has flown a mission, with what the last run saved (set by the caller before booting).
	static string FreshPlayer()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		BillingService.ResetForTest();
		Missions.s_played_tutorial = true;
		Missions.s_played_first_mission = true;
		return dir;
	}

	static string Boot(string dir)
	{
		CloudPrefsWrapper.SaveItemsOnDevice();
		globals.LevelLoaded();
		GlobalEx.player = null;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		for (int i = 0; i < 300 && Application.loadedLevel != globals.s_mainmenu_level_ix; i++)
			Engine.Frame();
		Host.RunFrames(5);
		return Host.Screen();
	}

	static string Run(params string[] commands)
	{
		string screen = null;
		foreach (string c in commands)
			screen = Host.Command(c);
		return screen;
	}

	[Fact]
	public void AWeaponIsBoughtEquippedAndUnequippedForCoinsAndTheNextRunKeepsIt()
	{
		string dir = FreshPlayer();
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade",
			"click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/WeaponShopPage/Shield/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1700\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot/Name: label \"Shield 1\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Shield/Price: label \"$ 600\"", screen);
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select");
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot/Name: label \" \"", screen);
		screen = Run("click MainMenu/WeaponShopPage/MainWeaponSlot/Select", "click MainMenu/WeaponShopPage/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1200\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Name: label \"Cannon 2\"", screen);

		screen = Boot(dir);
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1200\"", screen);
		screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade");
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Upgrade: label \"1\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Shield/Name: label \"Shield 2\"", screen);
	}

	[Fact]
	public void WithCoinsShortTheUpgradeIsRefused()
	{
		string dir = FreshPlayer();
		CloudPrefsWrapper.SetInt("player_coins", 200);
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade",
			"click MainMenu/WeaponShopPage/MainWeaponSlot/Select");
		Assert.Contains("MainMenu/WeaponShopPage/Buy: button (disabled)", screen);
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/WeaponShopPage/Shield/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"200\"", screen);
		Assert.Contains("MainMenu/MessageBox/Box/Message: label \"Not enough coins\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Shield/Buy/Label: label \"BUY\"", screen);
	}

	[Fact]
	public void AMoneyPurchaseEndsUnpaidRestoreFindsNothingAndTheDailyRewardIsGivenOnceADay()
	{
		string dir = FreshPlayer();
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Store", "click MainMenu/StorePage/Gems");
		Assert.Contains("MainMenu/GemsPage/BIT_GEMS_1/Amount: label \"10\"", screen);
		screen = Run("click MainMenu/GemsPage/BIT_GEMS_1", "click MainMenu/GemsPage/Buy", "click MainMenu/GemsPage/Restore", "frames 30");
		Assert.Contains("MainMenu/PlayerInfo/Gems: label \"5\"", screen);

		screen = Run("click MainMenu/Back", "click MainMenu/StorePage/DailyReward");
		Assert.Contains("MainMenu/DailyRewardPage/BIT_DAILY_REWARD_1/Amount: label \"100\"", screen);
		screen = Run("click MainMenu/DailyRewardPage/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"2100\"", screen);
		screen = Run("click MainMenu/StorePage/DailyReward");
		Assert.Contains("MainMenu/DailyRewardPage/Buy: button (disabled)", screen);

		screen = Boot(dir);
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"2100\"", screen);
		Assert.Contains("MainMenu/PlayerInfo/Gems: label \"5\"", screen);
		screen = Run("click MainMenu/MainPage/Store", "click MainMenu/StorePage/DailyReward");
		Assert.Contains("MainMenu/DailyRewardPage/Buy: button (disabled)", screen);
	}

	[Fact]
	public void EnergyLeftLowRefillsOneStepForEachTenMinutesAway()
	{
		string dir = FreshPlayer();
		CloudPrefsWrapper.SetInt("player_energy", 5);
		CloudPrefsWrapper.SetString("player_energy_date_time", DateTime.Now.AddMinutes(-25).ToString());
		Assert.Contains("MainMenu/PlayerInfo/Energy: label \"7/20\"", Boot(dir));
		Assert.Contains("MainMenu/PlayerInfo/Energy: label \"7/20\"", Boot(dir));
	}
}
