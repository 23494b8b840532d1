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
		// As a new process starts: time runs (a mission's shop left open stops it), touches steer the plane.
		Time.timeScale = 1f;
		player_controller.s_controlls_type = player_controller.eControlls.Touch;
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
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Name: label \"Shield 1\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Shield/Price: label \"$ 600\"", screen);
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select");
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Name: label \" \"", screen);
		screen = Run("click MainMenu/WeaponShopPage/MainWeaponSlot/Select", "click MainMenu/WeaponShopPage/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1200\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Name: label \"Cannon 2\"", screen);
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select");
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Name: label \"Shield 1\"", screen);

		screen = Boot(dir);
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1200\"", screen);
		screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade");
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Upgrade: label \"1\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Shield/Name: label \"Shield 2\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Name: label \"Shield 1\"", screen);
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
		// The store's redeem code: a wrong code, or none (an activation code), is refused and gives nothing.
		screen = Run("click MainMenu/Back", "click MainMenu/StorePage/RedeemCode");
		Assert.Contains("MainMenu/BillingDialog/Code: input \"\"", screen);
		screen = Run("type MainMenu/BillingDialog/Code NO-SUCH-CODE", "click MainMenu/BillingDialog/Buy");
		Assert.DoesNotContain("BillingDialog", screen);
		Assert.Contains("MainMenu/PlayerInfo/Gems: label \"5\"", screen);
		screen = Run("click MainMenu/StorePage/RedeemCode", "type MainMenu/BillingDialog/Code", "click MainMenu/BillingDialog/Buy");
		Assert.DoesNotContain("BillingDialog", screen);
		Assert.False(Reward.HasPersistentReward(RewardType.RT_FULL_GAME));

		screen = Run("click MainMenu/StorePage/DailyReward");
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

	[Fact]
	public void TheTutorialMissionAsksForTheShopTutorialWhichStepsThroughOnTheNextRunAndPaysOnce()
	{
		string dir = FreshPlayer();
		Missions.s_played_tutorial = false;
		Boot(dir);
		Assert.Equal(1, PlayerPrefs.GetInt("menu_show_tutorial", 0));
		// The tutorial mission is left unfinished: what its end resets (globals.GameFinished) is reset here.
		Missions.s_played_tutorial = true;
		globals.s_tutorial = false;
		Time.timeScale = 1f;
		Boot(dir);
		int coins = PlayerInventory.GetCoins();
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/Back", "frames 60");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"" + (coins + 500) + "\"", screen);
		Assert.Contains("MainMenu/PlaneSelectionPage/Upgrade: button", screen);
		Assert.Contains("MainMenu/ShopTutorial/PlaneUpgrade: button", screen);
		screen = Run("click MainMenu/ShopTutorial/PlaneUpgrade", "click MainMenu/ShopTutorial/PopUp1");
		Assert.Contains("MainMenu/WeaponShopPage/", screen);
		Assert.Contains("MainMenu/ShopTutorial/PopUp2: button", screen);
		screen = Run("click MainMenu/ShopTutorial/PopUp2", "click MainMenu/ShopTutorial/Cannon", "click MainMenu/ShopTutorial/WeaponUpgrade");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"" + coins + "\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Name: label \"Cannon 2\"", screen);
		Assert.DoesNotContain("MainMenu/ShopTutorial/", screen);

		screen = Boot(dir);
		screen = Run("click MainMenu/MainPage/Planes", "frames 60");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"" + coins + "\"", screen);
		Assert.DoesNotContain("MainMenu/ShopTutorial/", screen);
	}

	[Fact]
	public void InAMissionTheShopMarkerOpensTheWeaponShopWhereAnUpgradeIsBoughtAndPlayClosesIt()
	{
		string dir = FreshPlayer();
		Boot(dir);
		Run("click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1", "click MainMenu/Next", "click MainMenu/Next");
		for (int i = 0; i < 40 && Application.loadedLevel == globals.s_mainmenu_level_ix; i++)
			Engine.Frame();
		Host.RunFrames(5);
		for (int i = 0; i < 300 && !GameObject.Find("shop_marker"); i++)
			Engine.Frame();
		Host.RunFrames(60);
		Assert.False(player_controller.s_paused);
		// The player steers forward into the marker.
		Host.Command("tap " + Screen.width / 2 + " " + Screen.height * 0.4f);
		for (int i = 0; i < 60 && !player_controller.s_paused; i++)
			Engine.Frame();
		string screen = Host.Screen();
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Shop/Panel/MainWeaponSlot/Name: label \"Cannon 1\"", screen);
		int coins = PlayerInventory.GetCoins();
		screen = Run("click Shop/Panel/MainWeaponSlot/Select", "click Shop/Panel/Buy");
		Assert.Contains("Shop/Panel/MainWeaponSlot/Name: label \"Cannon 2\"", screen);
		Assert.Equal(coins - 500, PlayerInventory.GetCoins());
		screen = Run("click Shop/Panel/Play");
		Assert.DoesNotContain("Shop/Panel/", screen);
		Assert.False(player_controller.s_paused);
		Assert.Equal(1f, Time.timeScale);
		// Back to the menu as a player leaves a mission: the upgrade is kept.
		Run("click HUD/Hud/Pause", "click HUD/PauseMenu/Exit");
		for (int i = 0; i < 100 && Application.loadedLevel != globals.s_mainmenu_level_ix; i++)
			Engine.Frame();
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Name: label \"Cannon 2\"", Run("frames 5", "click MainMenu/Back", "click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade"));
	}

	[Fact]
	public void PlaneSelectionBrowsesThePlanesPreviewsTheirWeaponsAndTheNextRunKeepsTheChoice()
	{
		string dir = FreshPlayer();
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/NextPlane");
		Assert.Contains("MainMenu/PlaneSelectionPage/NextPlane: button (disabled)", screen);
		PlayerPlaneModel plane = player_controller.s_instance.GetActivePlaneModel();
		Assert.Equal(PlayerPlaneType.PPT_MUSTANG, plane.plane_type);
		Assert.False(plane.weapons_active[1].IsWeaponActive());
		Run("frames 130");
		Assert.True(plane.weapons_active[1].IsWeaponActive());

		screen = Boot(dir);
		screen = Run("click MainMenu/MainPage/Planes");
		Assert.Contains("MainMenu/PlaneSelectionPage/NextPlane: button (disabled)", screen);
		Assert.Equal(PlayerPlaneType.PPT_MUSTANG, player_controller.s_instance.GetActivePlaneModel().plane_type);
	}
}
