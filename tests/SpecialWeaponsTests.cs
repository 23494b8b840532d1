using System;
using System.IO;
using UnityEngine;
using VelvoNia;
using VelvoNia.Wrappers;
using Xunit;

// The special weapons as a player gets them (the shop, the rewards) and fires them from the mission HUD's slots.
public class SpecialWeaponsTests : IDisposable
{
	public void Dispose()
	{
		CloudPrefsWrapper.ClearAllItems();
		Time.timeScale = 1f;
	}

	static void FramesUntil(Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++)
			Engine.Frame();
	}

	static string Run(params string[] commands)
	{
		string screen = null;
		foreach (string c in commands)
			screen = Host.Command(c);
		return screen;
	}

	// A returning player who has flown the first mission, in the main menu as a new process starts.
	static void BootToMenu()
	{
		string dir = Fresh.World();
		CloudPrefsWrapper.ClearAllItems();
		Missions.s_played_tutorial = true;
		Missions.s_played_first_mission = true;
		globals.LevelLoaded();
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
		GlobalEx.player = null;
		Time.timeScale = 1f;
		player_controller.s_controlls_type = player_controller.eControlls.Touch;
		Host.Boot(Path.Combine(dir, "data"), Path.Combine(dir, "server"));
		FramesUntil(() => Application.loadedLevel == globals.s_mainmenu_level_ix, 300);
		Host.RunFrames(5);
	}

	static string Fly()
	{
		Run("click MainMenu/Back", "click MainMenu/Back", "click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1", "click MainMenu/Next", "click MainMenu/Next");
		FramesUntil(() => Application.loadedLevel == globals.s_first_mission_level_ix + 1, 40);
		Assert.Equal(globals.s_first_mission_level_ix + 1, Application.loadedLevel);
		return Run("frames 5");
	}

	[Fact]
	public void TheShieldBoughtAndEquippedInTheShopIsTappedOnTheHudAndKeepsHitsOffForItsTime()
	{
		BootToMenu();
		// Bought and equipped in this run (the plane's weapons are set up again for the mission), two shots of ammo.
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade",
			"click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/WeaponShopPage/Shield/Buy",
			"click MainMenu/WeaponShopPage/ActiveWeaponSlot2/Select", "click MainMenu/WeaponShopPage/BuyAmmo", "click MainMenu/WeaponShopPage/BuyAmmo");
		Assert.Contains("MainMenu/WeaponShopPage/ActiveWeaponSlot2/Upgrade: label \"2\"", screen);
		screen = Fly();
		Assert.Contains("HUD/Hud/Slot2: button\n", screen.Replace("\r", "") + "\n");
		Assert.Contains("HUD/Hud/Slot2/Count: label \"2\"", screen);

		screen = Run("click HUD/Hud/Slot2");
		Assert.Contains("HUD/Hud/Slot2: button (disabled)", screen);
		Assert.Contains("HUD/Hud/Slot2/Count: label \"1\"", screen);
		// A hit while the shield is on takes nothing.
		player_controller.s_player.SendMessage("OnDamage", 30f);
		Assert.Contains("HUD/Hud/Health: label \"100\"", Run("frames 60"));
		// Its five seconds over, a hit counts again and the slot takes a tap.
		screen = Run("frames 100");
		Assert.Contains("HUD/Hud/Slot2: button\n", screen.Replace("\r", "") + "\n");
		player_controller.s_player.SendMessage("OnDamage", 30f);
		Assert.DoesNotContain("HUD/Hud/Health: label \"100\"", Run("frames 2"));
	}
}
