using System;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Wrappers;
using Xunit;

// The gameplay parts the mission level holds beside its wave, met as a player flies it from the start.
public class MissionPartsTests : IDisposable
{
	public void Dispose()
	{
		CloudPrefsWrapper.ClearAllItems();
		Time.timeScale = 1f;
		globals.s_game_finished_reason = GameFinishedReason.GFR_NONE;
	}

	static void FramesUntil(Func<bool> done, int max)
	{
		for (int i = 0; i < max && !done(); i++)
			Engine.Frame();
	}

	// A returning player flies Berlin 1, steering to a side of the screen (a touch at x, as part of its width) now and then,
	// and goes on with Play when the shop on the way opens.
	static void FlyAndSteer(float x, Func<bool> done, int max)
	{
		Missions.s_mission_id = MissionId.BERLIN_1;
		SpecialWeaponsTests.BootToMenu();
		foreach (string c in new[] { "click MainMenu/MainPage/Campaign", "click MainMenu/MapPage/Berlin_1", "click MainMenu/Next", "click MainMenu/Next" })
			Host.Command(c);
		for (int i = 0; i < max && Application.loadedLevel == globals.s_first_mission_level_ix + 1 && !done(); i += 20)
		{
			if (player_controller.s_paused && GameObject.Find("Shop/Panel"))
				Host.Command("click Shop/Panel/Play");
			Host.Command("tap " + (int)(Screen.width * x) + " " + (int)(Screen.height * 0.7f));
			Host.RunFrames(17);
		}
	}

	// The tank the ground wave has spawned, while it stands.
	static ai_vehicle Tank()
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<ai_vehicle>(), v => v.GetComponent<destroyable>().GetEnemyType() == eEnemyType.TANK);
	}

	static T Find<T>(string name) where T : Component
	{
		GameObject go = GameObject.Find(name);
		return go ? go.GetComponent<T>() : null;
	}

	[Fact]
	public void TheBossGoesThroughItsStagesUnderFireIsDestroyedAndItsEndWinsTheMission()
	{
		// On the boss's side of the way: its turrets fall two by two, each pair exposing the sphere, which takes a stage.
		destroyable sphere = null;
		FlyAndSteer(0.8f, () => (sphere = sphere ?? Find<destroyable>("boss_pyramid/sphere_core")) && sphere.IsDestroyed(), 1500);
		boss_pyramid boss = UnityEngine.Object.FindObjectOfType<boss_pyramid>();
		Assert.All(boss.turret_list, t => Assert.True(t.IsDestroyed()));
		Assert.True(sphere.IsDestroyed());
		Assert.Equal(0f, boss.total_health);
		Assert.False(boss.enabled);
		// Its destruction runs the level's end: the mission is won.
		Assert.True(globals.IsInsideMissionVictory());
		FramesUntil(() => Application.loadedLevel == globals.s_mainmenu_level_ix, 300);
		Assert.True(Missions.IsMissionPartUnlocked(MissionId.BERLIN_2, 1, 0));
	}

	[Fact]
	public void OnTheLeftTheHouseFallsWhenHitAndTheTanksGunnerFiresAtThePlayerUntilItsShotDown()
	{
		bool fired = false, house_fell = false;
		destroyable tank = null;
		FlyAndSteer(0.2f, () =>
		{
			GameObject part = GameObject.Find("house_debris/part_0");
			house_fell |= part && part.transform.position.y < 0f;
			fired |= Array.Exists(UnityEngine.Object.FindObjectsOfType<BulletEx>(), r => r.name == "rocket(Clone)");
			ai_vehicle vehicle = Tank();
			if (!tank && vehicle)
				tank = vehicle.GetComponent<destroyable>();
			return house_fell && tank && tank.IsDestroyed();
		}, 900);
		Assert.True(house_fell);
		Assert.False(GameObject.Find("house"));
		Assert.True(fired);
		Assert.True(tank.IsDestroyed());
	}

	// Names what a flame's particles touched, other than the player.
	class FlameTouches : MonoBehaviour
	{
		public List<string> scenery;

		void OnParticleCollision(GameObject other)
		{
			if (other.transform.root != player_controller.s_instance.transform.root)
				scenery.Add(other.name);
		}
	}

	[Fact]
	public void FlownStraightOnTheTanksFlameTouchesNoSceneryOnItsRoadSoItNeverBurnsThePlayerFromAfar()
	{
		List<string> scenery = new List<string>();
		bool tank_seen = false;
		FlyAndSteer(0.5f, () =>
		{
			ai_vehicle tank = Tank();
			if (!tank_seen && tank)
				tank.transform.Find("flame").gameObject.AddComponent<FlameTouches>().scenery = scenery;
			tank_seen |= tank;
			return globals.IsInsideMissionVictory();
		}, 900);
		Assert.True(tank_seen);
		Assert.True(globals.IsInsideMissionVictory());
		Assert.Empty(scenery);
	}

	[Fact]
	public void OnTheLeftTheBunkersMeshHandsItsHitsToTheBunkerWhoseShadowFadesOutWhenItIsDestroyed()
	{
		// The bunker (off until its mesh is first hit) is found once the mesh has handed a hit on.
		destroyable bunker = null;
		FlyAndSteer(0.2f, () => (bunker = bunker ?? Find<destroyable>("bunker")) && bunker.IsDestroyed() && !bunker.transform.Find("shadow").gameObject.activeSelf, 600);
		Assert.True(bunker && bunker.IsDestroyed());
		Projector shadow = bunker.GetComponentInChildren<Projector>(true);
		Assert.False(shadow.gameObject.activeSelf);
		Assert.True(shadow.material.color.r < 0.1f);
	}
}
