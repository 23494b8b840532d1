// The mission level's gameplay parts beside its wave, each with only the children and references its code looks up (the
// guns of the player hit layers 9 and 12, so the ground targets are on 12):
// - the explosion sets (ExplosionSetList's tank and factory sets, an ExplosionRandomList each) and the DecalSet of hits;
// - the falling buildings: a house (DestroyableSimple) and a factory (DestroyableSimpleEx) whose debris (FallingBuildingRoot)
//   falls when they are destroyed; the factory also falls once its two fuel tanks are down (destroyed_counter2);
// - a ground wave (a tank) and a sea wave (a boat): ai_vehicle on an attacker of an attack_spline, its trailer on a joint,
//   its gunner (turret_controller) firing at the player (the tank rockets the player can shoot down, BulletEx; the boat
//   particles that hurt on contact, particle_damage), its falling parts (FallingPartRoots, FallingPartWithChilds), its
//   collider at the player's height (CameraColliderPlane, CameraColliderChild); the convoy's counter (destroyed_counter)
//   brings the factory down once both are gone;
// - a roadblock (obstacle, with ReflectOnTriggerEnter);
// - the boss: boss_pyramid in the even missions of the list, boss_tesla in the odd ones (see Boss).
using UnityEngine;

public static partial class Levels
{
	const int GROUND_LAYER = 12;

	static void MissionParts()
	{
		BulletsManager bullets = Bullets(new GameObject("parts_bullets"), "parts_bullet", 0, 1 << PLAYER_LAYER, 60f, 10f);
		ExplosionBase boom = Explosion("explosion_ground");
		DecalSet decals = new GameObject("DecalSet").AddComponent<DecalSet>();
		GameObject decal = Off(new GameObject("decal"));
		decal.AddComponent<AutoDestroy>().time = 5f;
		decals.decal_list = new DecalInfo[] { new DecalInfo { hit_decal = decal, hit_explosion = boom, layer_mask = 1 << GROUND_LAYER } };

		// The house stands on the left of the way, short of the tank's and boat's road (x -28, whose flames burn the player
		// on any touch), where the guns of a player steering left from the middle bring it down.
		Building<DestroyableSimple>("house", new Vector3(-18f, 0f, 75f));
		DestroyableSimpleEx factory = Building<DestroyableSimpleEx>("factory", new Vector3(30f, 0f, 230f));
		factory.dynamic_attach_list = new DestroyableSimpleAttachInfo[0];
		destroyed_counter2 tanks = factory.gameObject.AddComponent<destroyed_counter2>();
		tanks.destroyed_count = 2;
		for (int i = 0; i < 2; i++)
		{
			destroyable tank = GroundTarget(null, "fuel_tank_" + i, new Vector3(45f, 0f, 215f + 20f * i), boom);
			tank.notify_destroyed_counter = tanks;
		}

		// The convoy: when both its vehicles are gone (destroyed or at their path's end), its counter brings the factory down.
		destroyed_counter convoy = factory.gameObject.AddComponent<destroyed_counter>();
		convoy.destroyed_count = 2;
		// Both drive on the left of the player's way (their road at x -28).
		attack_spline ground = Wave(null, "ground_attack", new Vector3(0f, 0f, 20f), Vehicle("tank", eEnemyType.TANK, bullets, boom, convoy.gameObject), 1);
		ground.gameObject.AddComponent<EnemySet>().attacker_list = new SplineControllerEx[] { ground.attacker };
		attack_spline sea = Wave(null, "sea_attack", new Vector3(0f, 0f, 120f), Vehicle("boat", eEnemyType.BOAT, bullets, boom, convoy.gameObject), 1);
		foreach (attack_spline wave in new[] { ground, sea })
		{
			wave.gameObject.layer = TRIGGER_LAYER;
			wave.transform.Find("path_start").position += new Vector3(-28f, 0f, 0f);
			// Straight on along the road.
			wave.anim_clip.ClearCurves();
			wave.anim_clip.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0f, 0f, 12f, 200f));
		}

		GameObject roadblock = new GameObject("roadblock");
		roadblock.transform.position = new Vector3(-60f, 0f, 300f);
		roadblock.AddComponent<BoxCollider>().isTrigger = true;
		roadblock.AddComponent<obstacle>();
		GameObject sensor = Child(roadblock, "sensor");
		sensor.AddComponent<SphereCollider>().isTrigger = true;
		sensor.AddComponent<ReflectOnTriggerEnter>().receiver = roadblock;

		Boss(bullets, boom);
		MissionEvents(bullets, boom);
	}

	// ExplosionSetList's tank and factory sets, given with the list (ArmPlayer), before its table copies them: their
	// explosions, one of two picked at random (ExplosionRandomList).
	static void ExplosionSets(ExplosionSetList list)
	{
		list.explosion_set_tank = ExplosionSetOf(list.gameObject, "explosion_set_tank");
		list.explosion_set_factory = ExplosionSetOf(list.gameObject, "explosion_set_factory");
	}

	static ExplosionSet ExplosionSetOf(GameObject parent, string name)
	{
		ExplosionSet set = Child(parent, name).AddComponent<ExplosionSet>();
		ExplosionRandomList random = Child(set.gameObject, "explosion_random").AddComponent<ExplosionRandomList>();
		random.explosion_list = new ExplosionBase[] { Explosion(name + "_1"), Explosion(name + "_2") };
		foreach (ExplosionBase e in random.explosion_list)
			e.transform.parent = random.transform;
		set.explosion_air = set.explosion_ground = set.explosion_water = random;
		return set;
	}

	// A building on the ground targets' layer: any hit hides it and lets its debris (off until then) fall.
	static T Building<T>(string name, Vector3 pos) where T : DestroyableSimple
	{
		GameObject go = new GameObject(name);
		go.layer = GROUND_LAYER;
		go.transform.position = pos;
		go.AddComponent<BoxCollider>().size = new Vector3(16f, 16f, 16f);
		T building = go.AddComponent<T>();
		GameObject debris = Off(new GameObject(name + "_debris"));
		debris.transform.position = pos;
		FallingBuildingRoot root = debris.AddComponent<FallingBuildingRoot>();
		root.base_object = Child(debris, "base");
		root.falling_parts = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			root.falling_parts[i] = Child(debris, "part_" + i);
			root.falling_parts[i].transform.localPosition = new Vector3(0f, 6f + 5f * i, 0f);
		}
		building.destroyed_object = debris;
		return building;
	}

	// A destroyable target on the ground targets' layer, on the enemy list (Target) while near.
	static destroyable GroundTarget(GameObject parent, string name, Vector3 pos, ExplosionBase boom)
	{
		GameObject go = parent ? Child(parent, name) : new GameObject(name);
		go.layer = GROUND_LAYER;
		go.transform.localPosition = pos;
		go.AddComponent<SphereCollider>().radius = 6f;
		destroyable d = Destroyable(go, boom);
		d.health = 3f;
		go.AddComponent<Target>();
		return d;
	}

	// A destroyable that goes with its explosion.
	static destroyable Destroyable(GameObject go, ExplosionBase boom)
	{
		destroyable d = go.AddComponent<destroyable>();
		d.explosion = boom;
		d.deactivate_on_destroy = true;
		d.mesh_renderer_list = new Renderer[0];
		// None to reflect damage to, tell of its end or make physical (the caller may give some).
		d.reflect_damage_list = d.on_path_destroy = d.physical_child_list = new GameObject[0];
		return d;
	}

	// A ground or sea vehicle: the template an attack_spline spawns (EnemyInfo), with ai_vehicle, its trailer on a joint
	// (which breaks when it is destroyed; a hit on the trailer is the vehicle's: ReflectOnDamage), its gunner aiming at the
	// player, its falling parts and its collider at the player's height. It tells `convoy` when it is gone.
	static EnemyInfo Vehicle(string name, eEnemyType type, BulletsManager bullets, ExplosionBase boom, GameObject convoy)
	{
		GameObject root = new GameObject(name);
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = 1;
		info.enemy_type = type;
		destroyable d = GroundTarget(root, "vehicle", Vector3.zero, boom);
		GameObject go = d.gameObject;
		info.child_obj = go;
		d.health = 2f;
		d.on_spawned_destroyed = true;
		d.explosion_type = type == eEnemyType.TANK ? eExplosionSetType.EXPLOSION_SET_TANK : eExplosionSetType.EXPLOSION_SET_NONE;
		d.on_path_destroy = new GameObject[] { convoy };
		d.bonus_type = eBonusType.BONUS_COIN_10;
		go.AddComponent<Animation>();
		go.AddComponent<SplineControllerEx>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		go.AddComponent<ai_controller_spline>();
		ai_vehicle vehicle = go.AddComponent<ai_vehicle>();
		vehicle.linked_model_root = Child(go, "trailer");
		vehicle.linked_model_root.AddComponent<Rigidbody>();
		vehicle.linked_model_root.AddComponent<CharacterJoint>().connectedBody = go.GetComponent<Rigidbody>();
		vehicle.linked_model_root.layer = GROUND_LAYER;
		vehicle.linked_model_root.AddComponent<SphereCollider>().radius = 3f;
		vehicle.linked_model_root.AddComponent<ReflectOnDamage>().receiver = d;

		turret_controller gunner = Child(go, "gunner").AddComponent<turret_controller>();
		weapons gun = Child(gunner.gameObject, "gun").AddComponent<weapons>();
		gunner.weapons_list = new weapons[] { gun };
		gunner.firerate = 0.5f;
		if (type == eEnemyType.TANK)
			gun.bullet_canon_mng = Rockets(Child(root, "rockets"), 40f, 10f);
		else
		{
			gun.bullet_particle = Child(go, "spray").AddComponent<ParticleEmitter>();
			gun.bullet_particle.emit = false;
			gun.bullet_speed = 40f;
			particle_damage spray = gun.bullet_particle.gameObject.AddComponent<particle_damage>();
			spray.damage = 10f;
		}
		go.AddComponent<WeaponSet>().weapons_list = new WeaponListInfo[] { new WeaponListInfo { weapon = gun } };

		// Its flame burns at the nozzle, moving with it: what touches it there (the player on contact) is burnt.
		ParticleEmitter flame = Child(go, "flame").AddComponent<ParticleEmitter>();
		flame.useWorldSpace = false;
		flame.minEnergy = flame.maxEnergy = 0.2f;
		flame.gameObject.AddComponent<particle_damage_FlameThrower>().damage = 2f;

		FallingPartRoots falling = go.AddComponent<FallingPartRoots>();
		falling.default_model_root = Child(go, "model");
		FallingPartWithChilds parts = Child(go, "falling_parts").AddComponent<FallingPartWithChilds>();
		parts.damaged_parts = new FallingPart[] { Child(parts.gameObject, "hatch").AddComponent<FallingPart>() };
		parts.destroyed_parts = new FallingPart[] { Child(parts.gameObject, "turret").AddComponent<FallingPart>() };
		parts.ground_explosion_parts = new FallingPart[0];
		falling.falling_parts_root = parts;

		CameraColliderPlane at_player_height = Child(go, "camera_collider").AddComponent<CameraColliderPlane>();
		at_player_height.collider_root = Child(at_player_height.gameObject, "colliders").transform;
		GameObject hit_box = Child(at_player_height.collider_root.gameObject, "hit_box");
		hit_box.layer = GROUND_LAYER;
		hit_box.AddComponent<SphereCollider>().radius = 4f;
		hit_box.AddComponent<CameraColliderChild>();
		return info;
	}

	// Rockets the player can shoot down: BulletEx with health, their hit box relaying the damage (ReflectOnDamageBulletEx).
	static BulletsManager Rockets(GameObject go, float speed, float damage)
	{
		GameObject template = Child(go, "rocket");
		BulletEx rocket = template.AddComponent<BulletEx>();
		rocket.speed = speed;
		rocket.damage = damage;
		rocket.layer_mask = 1 << PLAYER_LAYER;
		rocket.health = 2f;
		GameObject hit_box = Child(template, "hit_box");
		hit_box.layer = GROUND_LAYER;
		hit_box.AddComponent<SphereCollider>().radius = 2f;
		hit_box.AddComponent<ReflectOnDamageBulletEx>().receiver = rocket;
		BulletsManager manager = go.AddComponent<BulletsManager>();
		manager.bullet_prefab = template;
		manager.bullets_cnt = 10;
		return manager;
	}

	// The boss, ahead of the camera from its trigger on and keeping pace with it (position_shift), until its last stage:
	// four turrets (each destroyed turret runs the boss's Trigger: its clip's event calls OnTurretDestroyed, and every second
	// one exposes the sphere), then the sphere moves out (PositionLerp), takes damage for the boss (reflect_damage_list) in
	// two stages, goes back while the turrets left come out again, and is destroyed in the last: its Trigger runs the level's
	// end (LevelEndEvent) there. boss_tesla's code is boss_pyramid's but for the trail's timing.
	static void Boss(BulletsManager bullets, ExplosionBase boom)
	{
		const float BOSS_Z = 40f;
		bool tesla = Missions.GetMissionIx(Missions.s_mission_id) % 2 == 1;
		GameObject root = Off(new GameObject(tesla ? "boss_tesla" : "boss_pyramid"));
		MonoBehaviour boss = tesla ? (MonoBehaviour)root.AddComponent<boss_tesla>() : root.AddComponent<boss_pyramid>();
		root.AddComponent<position_shift>().pos_shift = new Vector3(0f, 0f, 20f);
		AnimationClip turret_down = new AnimationClip("turret_down", 0.1f);
		turret_down.AddEvent(new AnimationEvent { functionName = "OnTurretDestroyed" });
		Animation clips = root.AddComponent<Animation>();
		clips.clip = turret_down;
		clips.playAutomatically = false;
		root.AddComponent<TriggerAnimationLinker>();

		destroyable[] turrets = new destroyable[4];
		turret_controller[] controllers = new turret_controller[4];
		for (int i = 0; i < 4; i++)
		{
			turrets[i] = GroundTarget(root, "turret_" + i, new Vector3(0f, 0f, 15f * i), boom);
			turrets[i].enemy_type = eEnemyType.TURRET;
			turrets[i].health = 2f;
			turrets[i].gameObject.AddComponent<Trigger>().trigger_message = TriggerMessage.TM_OnDestroyMy;
			turrets[i].GetComponent<Trigger>().run_objects = new GameObject[] { root };
			controllers[i] = Child(turrets[i].gameObject, "gun").AddComponent<turret_controller>();
			controllers[i].gameObject.AddComponent<weapons>().bullet_canon_mng = bullets;
			controllers[i].firerate = 0.3f;
		}
		destroyable sphere = GroundTarget(root, "sphere_core", new Vector3(0f, 0f, 70f), boom);
		sphere.health = 1000f;
		sphere.enemy_type = eEnemyType.BOSS;
		sphere.reflect_damage_list = new GameObject[] { root };
		sphere.GetComponent<Target>().on_start_add = false;
		weapons sphere_gun = Child(sphere.gameObject, "gun").AddComponent<weapons>();
		sphere_gun.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		sphere_gun.bullet_canon_mng = bullets;
		sphere_gun.firerate = 1f;
		Off(sphere.gameObject);
		LevelEndEvent end = new GameObject("boss_end").AddComponent<LevelEndEvent>();
		sphere.gameObject.AddComponent<Trigger>().trigger_message = TriggerMessage.TM_OnDestroyMy;
		sphere.GetComponent<Trigger>().run_objects = new GameObject[] { end.gameObject };
		PositionLerp mover = Off(Child(root, "sphere_mover")).AddComponent<PositionLerp>();
		mover.animated_object = sphere.transform;
		mover.transform.localPosition = new Vector3(0f, 0f, -25f);
		GameObject trail = Off(Child(root, "lighting_trail"));
		trail.AddComponent<ParticleEmitter>();

		Inspect(boss, "turret_list", turrets);
		Inspect(boss, "turret_controller_list", controllers);
		Inspect(boss, "sphere_list", new GameObject[] { Off(Child(root, "sphere_glow")) });
		Inspect(boss, "sphere_move_list", new GameObject[] { mover.gameObject });
		Inspect(boss, "sphere_detroyable", sphere);
		Inspect(boss, "sphere_move_time", 1f);
		Inspect(boss, "total_health", 16f);
		Inspect(boss, "health_parts_all_cnt", 2);
		Inspect(boss, "sphere_weapon", sphere_gun);
		Inspect(boss, "lighting_trail", trail);

		root.transform.position = new Vector3(28f, 0f, BOSS_Z + 120f);
		GameObject trigger = LevelTrigger("boss_trigger", BOSS_Z);
		trigger.AddComponent<EventActivate>().activate_objects = new GameObject[] { root };
	}

	// An inspector value of a component, by its field's name.
	static void Inspect(MonoBehaviour owner, string field, object value)
	{
		owner.GetType().GetField(field).SetValue(owner, value);
	}
}
