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
	internal static void BootToMenu()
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
			"click MainMenu/WeaponShopPage/MainWeaponSlot/Select", "click MainMenu/WeaponShopPage/Shield/Select", "click MainMenu/UpgradeInfo/Upgrade",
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

	static string Shop(params string[] items)
	{
		string screen = Run("click MainMenu/MainPage/Planes", "click MainMenu/PlaneSelectionPage/Upgrade");
		// The upgrade info lies beside the page.
		foreach (string item in items)
			screen = Run("click MainMenu/" + (item.StartsWith("UpgradeInfo/") ? "" : "WeaponShopPage/") + item);
		return screen;
	}

	static void FramesUntilWave()
	{
		FramesUntil(() => EnemyManager.s_instance && EnemyManager.s_instance.GetActiveEnemyCnt() == 2, 300);
		Assert.Equal(2, EnemyManager.s_instance.GetActiveEnemyCnt());
	}

	static int Alive()
	{
		int n = 0;
		foreach (destroyable d in UnityEngine.Object.FindObjectsOfType<destroyable>())
			if (d.is_plane && !d.IsDestroyed())
				n++;
		return n;
	}

	[Fact]
	public void TheLightningRocketsAndTailGunnerFireFromTheirSlotsForAnUpgradeOrAmmoAndDoWhatTheirCodeSays()
	{
		BootToMenu();
		// Bought into the free slots 2-4: the rockets with an upgrade, the lightning, the tail gunner and its ammo.
		Shop("MainWeaponSlot/Select", "Rockets/Select", "UpgradeInfo/Upgrade", "UpgradeInfo/Upgrade", "Lightning/Select", "UpgradeInfo/Upgrade", "TailGunner/Select", "UpgradeInfo/Upgrade",
			"ActiveWeaponSlot4/Select", "BuyAmmo");
		string screen = Fly();
		Assert.Contains("HUD/Hud/Slot2/Count: label \"1\"", screen);
		Assert.Contains("HUD/Hud/Slot4/Count: label \"1\"", screen);

		// The rockets: a salvo of eight, for an upgrade.
		screen = Run("click HUD/Hud/Slot2");
		Assert.Contains("HUD/Hud/Slot2/Count: label \"0\"", screen);
		Assert.Equal(8, Array.FindAll(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.name == "rocket(Clone)").Length);
		// The tail gunner: the view turns to the gunner, whose cannon fires, for its time and an ammo.
		screen = Run("click HUD/Hud/Slot4", "frames 30");
		Assert.Contains("HUD/Hud/Slot4/Count: label \"0\"", screen);
		Assert.Equal((int)eGameplayType.GT_TAIL_GUNNER, globals.s_gameplay_type);
		Assert.True(TailGunnerController.s_instance.canon_trans.GetComponent<weapons>().bullet_particle.particleCount > 0);
		FramesUntil(() => !PlayerSpecialWeapon.IsWeaponActive(eSpecialWeaponType.SW_TAIL_GUNNER), 300);
		Assert.Equal((int)eGameplayType.GT_AIRPLANE, globals.s_gameplay_type);
		// The lightning, while the wave is up: its beam takes both planes down before it ends; no other weapon fires meanwhile.
		FramesUntilWave();
		screen = Run("click HUD/Hud/Slot3");
		Assert.True(PlayerSpecialWeapon.IsWeaponActive(eSpecialWeaponType.SW_LIGHTING));
		Assert.Contains("HUD/Hud/Slot2: button (disabled)", screen);
		FramesUntil(() => Alive() == 0, 150);
		Assert.Equal(0, Alive());
		Assert.True(PlayerSpecialWeapon.IsWeaponActive(eSpecialWeaponType.SW_LIGHTING));
	}

	[Fact]
	public void TheEscortPlanesAndThePassiveWeaponsBoughtFlyAndFireWithThePlane()
	{
		BootToMenu();
		string screen = Shop("SidePlanesSlot/Select", "BuyUpgrade", "MainWeaponSlot/Select", "Chain/Select", "UpgradeInfo/Upgrade", "Sphere/Select", "UpgradeInfo/Upgrade",
			"Trail/Select", "UpgradeInfo/Upgrade");
		Assert.Contains("MainMenu/WeaponShopPage/SidePlanesSlot/Name: label \"Escort 1\"", screen);
		Assert.Contains("MainMenu/WeaponShopPage/PasiveWeaponSlot2/Name: label \"Trail 1\"", screen);
		Fly();
		PlayerSpecialWeaponSidePlanes escort = player_controller.s_instance.GetActivePlaneModel().side_planes[0];
		Assert.True(escort.side_plane_left.gameObject.activeInHierarchy && escort.side_plane_right.gameObject.activeInHierarchy);
		// The left plane's guns fire the player's bullets from beside the plane; its formation moves both planes.
		Transform gun = escort.side_plane_left.transform.Find("gun_chain/gun_0");
		Assert.True(gun.gameObject.activeInHierarchy);
		Run("frames 10");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.gameObject.layer == 10 && Mathf.Abs(b.transform.position.x - player_controller.s_player_pos.x) > 5f);
		Assert.True(escort.special_weapon_gos[0].activeInHierarchy);
		foreach (eSpecialWeaponType type in new[] { eSpecialWeaponType.SW_CHAIN_SYM, eSpecialWeaponType.SW_SPHERE, eSpecialWeaponType.SW_TRAIL })
			Assert.True(PlayerSpecialWeapon.IsWeaponActive(type));
	}

	[Fact]
	public void TheRTypeFiredAtTheWaveOnTheSuperCannonsBoughtAmmoBringsItDownSoonerThanTheCannonAlone()
	{
		BootToMenu();
		// The super cannon's ammo, which its kinds fire on, costs coins.
		Shop("MainWeaponSlot/Select", "RType/Select", "UpgradeInfo/Upgrade", "ActiveWeaponSlot1/Select");
		int coins = PlayerInventory.GetCurrency(CurrencyType.CT_COINS);
		Shop("BuyAmmo");
		Assert.Equal(coins - 100, PlayerInventory.GetCurrency(CurrencyType.CT_COINS));
		Fly();
		FramesUntilWave();
		Assert.Contains("HUD/Hud/Slot2/Count: label \"0\"", Run("click HUD/Hud/Slot2"));
		// The pod's shots reach the wave: both planes are down well before the cannon alone takes the second (some 270 frames).
		FramesUntil(() => Alive() == 0, 150);
		Assert.Equal(0, Alive());
	}

	[Fact]
	public void DroppedMinesStayWhereTheyFellForTheirFuseAndHitWhatComesOnThem()
	{
		BootToMenu();
		Shop("MainWeaponSlot/Select", "Mines/Select", "UpgradeInfo/Upgrade", "ActiveWeaponSlot2/Select", "BuyAmmo");
		Fly();
		Run("click HUD/Hud/Slot2");
		bullet mine = null;
		FramesUntil(() => (mine = Array.Find(UnityEngine.Object.FindObjectsOfType<bullet>(), b => b.name == "mine(Clone)")) != null, 30);
		Vector3 at = mine.transform.position;
		Run("frames 100");
		Assert.True(mine.gameObject.activeSelf);
		Assert.Equal(at, mine.transform.position);
		Assert.True(player_controller.s_player_pos.z > at.z + 50f);
		// A target there takes its hit, and the mine is spent.
		destroyable target = GameObject.Find("fuel_tank_0").GetComponent<destroyable>();
		float health = target.GetHealth();
		target.transform.position = at;
		Run("frames 2");
		Assert.True(target.GetHealth() < health);
		Assert.False(mine.gameObject.activeSelf);
	}

	[Fact]
	public void TheSphereAndTheTrailBurnWhatTheyTouchAndTheUnboughtLightningAndFlameEmitNothing()
	{
		BootToMenu();
		Shop("MainWeaponSlot/Select", "Sphere/Select", "UpgradeInfo/Upgrade", "Trail/Select", "UpgradeInfo/Upgrade");
		Fly();
		Run("frames 30");
		// Neither the lightning nor the flamethrower is bought: their emitters are off, with no particles.
		foreach (string name in new[] { "weapon_lightning/beam", "weapon_flamethrower/flame" })
		{
			ParticleEmitter emitter = player_controller.s_player.transform.Find(name).GetComponent<ParticleEmitter>();
			Assert.False(emitter.gameObject.activeSelf);
			Assert.Equal(0, emitter.particleCount);
		}
		// Two like targets: one beside the plane is in the sphere, one behind it in the trail.
		destroyable beside = GameObject.Find("fuel_tank_0").GetComponent<destroyable>();
		destroyable behind = GameObject.Find("fuel_tank_1").GetComponent<destroyable>();
		float health = beside.GetHealth();
		beside.transform.position = player_controller.s_player_pos + new Vector3(10f, 0f, 0f);
		behind.transform.position = player_controller.s_player_pos + new Vector3(0f, 0f, -40f);
		Run("frames 10");
		Assert.True(beside.GetHealth() < health);
		Assert.True(behind.GetHealth() < health);
	}

	[Fact]
	public void AHudTapCountsAsTheSlotsKeyInTheNextFrameOnly()
	{
		Fresh.World();
		InputMy.TapSpecialWeaponSlot(eWeaponSlotInput.WSI_ROCKET);
		Assert.False(InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_ROCKET));
		Engine.Frame();
		Assert.True(InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_ROCKET));
		Assert.False(InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_TIMEWARP));
		Engine.Frame();
		Assert.False(InputMy.GetSpecialWeaponKey(eWeaponSlotInput.WSI_ROCKET));
	}
}
