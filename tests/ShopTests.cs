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
			"click MainMenu/WeaponShopPage/MainWeaponSlot/Select", "click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/UpgradeInfo/Upgrade");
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
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/UpgradeInfo/Upgrade");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"200\"", screen);
		Assert.Contains("MainMenu/MessageBox/Box/Message: label \"Not enough coins\"", screen);
		Assert.DoesNotContain("MainMenu/MessageBox/", Run("click MainMenu/MessageBox/Box/OK"));
	}

	// A weapon's upgrades are bought by the upgrade info's button, gone at FULL (the item's own buy button stays hidden as
	// its refresh leaves it); the ammo button buys its ammo.
	[Fact]
	public void AFullWeaponIsNotChargedAgainAndTheAmmoButtonBuysAmmo()
	{
		Boot(FreshPlayer());
		string page = "click MainMenu/WeaponShopPage/";
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade", page + "MainWeaponSlot/Select", page + "Timewarp/Select",
			"click MainMenu/UpgradeInfo/Upgrade", page + "ActiveWeaponSlot2/Select", "click MainMenu/UpgradeInfo/Upgrade", "click MainMenu/UpgradeInfo/Upgrade");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1400\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/Timewarp/Price: label \"FULL\"", screen);
		Assert.DoesNotContain("MainMenu/UpgradeInfo/Upgrade", screen);
		Assert.DoesNotContain("MainMenu/WeaponShopPage/Timewarp/Buy", screen);
		screen = Run(page + "BuyAmmo");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"1100\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Upgrade: label \"1\"", screen);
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

		Boot(dir);
		screen = Run("click MainMenu/MainPage/Planes", "frames 60");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"" + coins + "\"", screen);
		Assert.DoesNotContain("MainMenu/ShopTutorial/", screen);
	}

	[Fact]
	public void InAMissionTheShopMarkerOpensTheWeaponShopWhereUpgradesAndAWeaponAreBoughtAndPlayClosesIt()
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
		// A weapon bought here goes into a free active slot and shows on the HUD; short of coins, the shop's message box says so.
		Run("click Shop/Panel/Shield/Select", "click Shop/UpgradeInfo/Upgrade");
		PlayerInventory.AddCoins(100 - PlayerInventory.GetCoins());
		Assert.Contains("Shop/MessageBox/Box/Message: label \"Not enough coins\"", Run("click Shop/UpgradeInfo/Upgrade"));
		screen = Run("click Shop/MessageBox/Box/OK", "click Shop/Panel/Play");
		Assert.DoesNotContain("Shop/Panel/", screen);
		Assert.Contains("HUD/Hud/Slot2: button", screen);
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

		Boot(dir);
		screen = Run("click MainMenu/MainPage/Planes");
		Assert.Contains("MainMenu/PlaneSelectionPage/NextPlane: button (disabled)", screen);
		Assert.Equal(PlayerPlaneType.PPT_MUSTANG, player_controller.s_instance.GetActivePlaneModel().plane_type);
	}

	// The upgrade info shows the selected slot's weapon by name, its level or ammo, and its next upgrade's price, which its
	// button upgrades or, in the weapon's own active slot, buys ammo for.
	[Fact]
	public void TheWeaponShopsUpgradeInfoShowsTheSelectedSlotsWeaponAndItsNextUpgrade()
	{
		string dir = FreshPlayer();
		Boot(dir);
		// No slot selected: nothing to show, no upgrade button.
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade");
		Assert.Contains("MainMenu/WeaponShopPage/UpgradeInfo/price_label: label \" \"", screen);
		Assert.DoesNotContain("MainMenu/UpgradeInfo/Upgrade", screen);
		screen = Run("click MainMenu/WeaponShopPage/MainWeaponSlot/Select");
		string info = "MainMenu/WeaponShopPage/UpgradeInfo/";
		Assert.Contains(info + "price_text_label: label \"Price\"", screen);
		Assert.Contains(info + "price_label: label \"500\"", screen);
		Assert.Contains(info + "weapon_name_label: label \"Cannon\"", screen);
		Assert.Contains(info + "upgrade_label: label \"Level 1\"", screen);
		Assert.Contains("MainMenu/UpgradeInfo/Upgrade/Label: label \"Upgrade\"", screen);
		screen = Run("click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/UpgradeInfo/Upgrade", "click MainMenu/WeaponShopPage/ActiveWeaponSlot2/Select");
		Assert.Contains(info + "weapon_name_label: label \"Shield\"", screen);
		Assert.Contains(info + "upgrade_label: label \"Ammo 0\"", screen);
		Assert.Contains("MainMenu/UpgradeInfo/Upgrade/Label: label \"Buy Ammo\"", screen);
	}

	// The map's Next prepares the plane selection (its next plane can be picked); a mission costing more energy than the
	// player has does not start, and the message page says so.
	[Fact]
	public void FromTheMapThePlaneSelectionIsReadyAndAMissionWithTooLittleEnergyIsRefused()
	{
		string dir = FreshPlayer();
		CloudPrefsWrapper.SetInt("player_energy", 0);
		CloudPrefsWrapper.SetString("player_energy_date_time", DateTime.Now.ToString());
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1", "click MainMenu/Next");
		Assert.Contains("MainMenu/PlaneSelectionPage/NextPlane: button\n", screen.Replace("\r", "") + "\n");
		screen = Run("click MainMenu/Next", "frames 5");
		Assert.Equal(globals.s_mainmenu_level_ix, Application.loadedLevel);
		Assert.Contains("MainMenu/MessagePage/Caption: label \"Not enough energy\"", screen);
		Assert.Equal(0, PlayerInventory.GetEnergy());
	}

	[Fact]
	public void AfterAMissionTheEnergyRefillGoesOnWhileTheMenuIsOpen()
	{
		string dir = FreshPlayer();
		Boot(dir);
		Run("click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1", "click MainMenu/Next", "click MainMenu/Next",
			"click HUD/Hud/Pause", "click HUD/PauseMenu/Exit");
		Assert.Contains("MainMenu/PlayerInfo/Energy: label \"19/20\"", Run("frames 5"));
		// Ten minutes later by the device's clock.
		PlayerInventory.SaveEnergyDateTime(DateTime.Now.AddMinutes(-10.1));
		Assert.Contains("MainMenu/PlayerInfo/Energy: label \"20/20\"", Run("frames 70"));
	}

	// Only the tutorial played: its shop tutorial's first step opens the weapon shop.
	[Fact]
	public void AfterTheTutorialMissionTheShopTutorialOpensTheWeaponShop()
	{
		string dir = FreshPlayer();
		Missions.s_played_tutorial = false;
		Missions.s_played_first_mission = false;
		Boot(dir);
		Missions.s_played_tutorial = true;
		globals.s_tutorial = false;
		Time.timeScale = 1f;
		Boot(dir);
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/ShopTutorial/PlaneUpgrade");
		Assert.Contains("MainMenu/WeaponShopPage/MainWeaponSlot/Name: label \"Cannon 1\"", screen);
	}

	// The day's first run opens the daily reward page by itself; its Next gives the day's reward once; looking again
	// (the store's daily reward button, or the next run that day) gives nothing more.
	[Fact]
	public void TheDailyRewardPageOpensByItselfOnTheDaysFirstRunAndItsNextGivesTheRewardOnce()
	{
		string dir = FreshPlayer();
		// The first day's reward was taken yesterday: today is the second day of the streak.
		CloudPrefsWrapper.SetInt("daily_reward_day_sequence", 0);
		CloudPrefsWrapper.SetInt("daily_reward_last_played_day_of_year", DateTime.Now.AddDays(-1).DayOfYear);
		string screen = Boot(dir);
		Assert.Contains("MainMenu/DailyRewardPage/Buy: button\n", screen.Replace("\r", "") + "\n");
		screen = Run("click MainMenu/Next");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"2200\"", screen);
		Assert.DoesNotContain("DailyRewardPage", screen);
		screen = Run("click MainMenu/MainPage/Store", "click MainMenu/StorePage/DailyReward");
		Assert.Contains("MainMenu/DailyRewardPage/Buy: button (disabled)", screen);
		Run("click MainMenu/Next");
		Assert.Equal(2200, PlayerInventory.GetCoins());
		Assert.DoesNotContain("DailyRewardPage", Boot(dir));
	}

	// Two coin packs bought with gems each add their coins; the real-money pack ends unpaid with the screen usable again;
	// the billing dialog's Cancel closes it; a wrong activation code gives nothing, even where the store would pay.
	[Fact]
	public void CoinPacksAreBoughtWithGemsAndTheRealMoneyPackAndTheBillingDialogLeaveTheScreenUsable()
	{
		string dir = FreshPlayer();
		CloudPrefsWrapper.SetInt("player_gems", 20);
		Boot(dir);
		Run("click MainMenu/MainPage/Store", "click MainMenu/StorePage/BIT_COINS_1", "click MainMenu/StorePage/Buy");
		string screen = Run("click MainMenu/StorePage/BIT_COINS_2", "click MainMenu/StorePage/Buy");
		Assert.Contains("MainMenu/PlayerInfo/Coins: label \"3600\"", screen);
		Assert.Contains("MainMenu/PlayerInfo/Gems: label \"5\"", screen);
		screen = Run("click MainMenu/StorePage/Coins_1/Buy");
		Assert.Contains("MainMenu/StorePage/Coins_1/Buy: button", screen);
		Assert.Null(Host.FindPath("MainMenu/MessageBox"));
		Assert.Equal(3600, PlayerInventory.GetCoins());
		Assert.Contains("MainMenu/BillingDialog/Cancel: button", Run("click MainMenu/StorePage/RedeemCode"));
		Assert.DoesNotContain("BillingDialog", Run("click MainMenu/BillingDialog/Cancel"));
		BillingService.SetPaidForTest(BillingSystem.GetItem(BillingItemType.BIT_ACTIVATE_FULL_GAME).product_id);
		BillingSystem.s_instance.OnActivationCodeResult("1234");
		Assert.False(Reward.HasPersistentReward(RewardType.RT_FULL_GAME));
	}
}
