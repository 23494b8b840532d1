// Level 5+2k, mission k of Missions.s_mission_list (each mission has the same short level): globals, the "Music" object, the
// player kept by GlobalPlayerData, the "Cell" WorldClipper, the MainCamera with camera_movement, the level-part triggers
// (layer 19) and one attack_spline wave of an enemy plane (EnemyInfo, destroyable, ai_controller_spline, its weapon and
// camera_collider), the bonus, explosion and survival objects, and the HUD with its pause menu. The level ends in
// victory (globals.MissionVictory, with the bonus shower ahead of the player) when the wave is destroyed (LevelEndEvent),
// or when the camera reaches the end marker (a checkpoint with level_end); the checkpoint on the way saves the level.
using UnityEngine;

public static partial class Levels
{
	// Layers as the code uses them: 10 the player's side, 9 the enemy planes (WeaponLaser's collision mask), 19 the
	// triggers camera_movement resolves.
	const int PLAYER_LAYER = 10;
	const int ENEMY_LAYER = 9;
	const int TRIGGER_LAYER = 19;
	// z of the level's end marker, where BonusManager sits too, and of the checkpoint on the way.
	const float LEVEL_END_Z = 600f;
	const float CHECKPOINT_Z = 40f;

	static partial void RegisterMissions()
	{
		for (int k = 0; k < Missions.s_mission_list.Length; k++)
			Engine.s_level_builders[globals.s_first_mission_level_ix + 1 + 2 * k] = BuildMission;
	}

	static void BuildMission()
	{
		// Every shot-down plane falls and crashes, then its copy goes back to the pool.
		new GameObject("globals").AddComponent<globals>().plane_fall_down_freq = 1;
		new GameObject("Music").AddComponent<AudioSource>();
		// The pause menu's Buy buys through the billing system.
		new GameObject("BillingSystem").AddComponent<BillingSystem>();
		// The player comes from the menu, kept by GlobalPlayerData; a mission loaded first builds it as the menu does.
		GameObject player_data = GlobalPlayerData.s_instance ? GlobalPlayerData.s_instance.gameObject : BuildPlayer();
		ArmPlayer(player_data.GetComponent<GlobalPlayerData>());

		GameObject cell = new GameObject("Cell");
		cell.tag = "Cell";
		cell.transform.position = new Vector3(0f, 0f, -200f);
		WorldClipper clipper = cell.AddComponent<WorldClipper>();
		clipper.renderer_list_check_in = new MyRendererInfo[0];
		clipper.renderer_list_check_out = new MyRendererInfo[0];

		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		camera_movement movement = cam.AddComponent<camera_movement>();
		movement.speed = 20f;
		movement.camera_normal = new CameraInfo();
		movement.camera_mac = new CameraInfo();
		movement.camera_widescreen = new CameraInfo();

		GameObject bonus = new GameObject("BonusManager");
		bonus.transform.position = new Vector3(0f, 0f, LEVEL_END_Z);
		bonus.AddComponent<BonusManager>();
		GameObject particler = new GameObject("bonus_particler");
		particler.AddComponent<ParticleEmitter>();
		particler.AddComponent<ParticleRenderer>();
		BonusParticler bonus_particler = particler.AddComponent<BonusParticler>();
		bonus_particler.particle_pick_up = new ParticleEmitter[0];
		bonus_particler.particle_color = new Color[(int)eBonusType.BONUS_COUNT];
		for (int i = 0; i < bonus_particler.particle_color.Length; i++)
			bonus_particler.particle_color[i] = Color.white;

		// The enemy: a template the wave spawns copies of, and its weapon's bullets.
		BulletsManager enemy_bullets = Bullets(new GameObject("enemy_bullets"), "enemy_bullet", 0, 1 << PLAYER_LAYER, 60f, 100f);
		EnemyInfo enemy = EnemyPlane(enemy_bullets, Explosion("explosion_plane"));

		// The level: its start marker, the wave, a checkpoint and, at the end, the end marker that holds the victory.
		LevelTrigger("level_part_1_end", LEVEL_END_Z).AddComponent<checkpoint>().level_end = true;
		LevelTrigger("level_part_1_start", -60f);
		LevelTrigger("checkpoint_1", CHECKPOINT_Z).AddComponent<checkpoint>();
		LevelEndEvent end = new GameObject("level_end").AddComponent<LevelEndEvent>();
		attack_spline wave = Wave(null, "attack_01", Vector3.zero, enemy, 2);
		wave.gameObject.layer = TRIGGER_LAYER;
		// Each destroyed attacker runs the end event, which ends the mission once the whole wave is down.
		Trigger cleared = wave.gameObject.AddComponent<Trigger>();
		cleared.trigger_message = TriggerMessage.TM_OnSpawnedDestroyed;
		cleared.run_objects = new GameObject[] { end.gameObject };
		end.wave = wave;

		// Survival plays the same wave from GameplaySurvival's group (it switches itself off in the other modes).
		GameObject survival = new GameObject("GameplaySurvival");
		survival.AddComponent<GameplaySurvival>();
		GameObject group = Child(survival, "group_01");
		group.AddComponent<SurvivalAttackGroup>();
		Wave(group, "attack_01", Vector3.zero, enemy, 2);

		BuildHud();
		BuildMissionShop();
		BuildMissionScenery();
		TailGunnerView();
		MissionParts();
	}

	// The static player's shared weapons: the player's bullets (BulletSet on safe_weapons, as weapons.Awake asks for them
	// by bullet type) and the explosion sets; each of the player's guns without bullets gets the player's bullets.
	static void ArmPlayer(GlobalPlayerData data)
	{
		if (!data || !data.safe_weapons || data.safe_weapons.GetComponent<BulletSet>())
			return;
		BulletSet set = data.safe_weapons.AddComponent<BulletSet>();
		set.bullet_rocket = Bullets(Child(data.safe_weapons, "player_bullets"), "player_bullet", PLAYER_LAYER, ENEMY_MASK, 250f, 1f);
		ExplosionSetList explosions = data.safe_weapons.AddComponent<ExplosionSetList>();
		explosions.hit_sounds = new AudioSource[0];
		ExplosionSets(explosions);
		player_controller player = data.static_player ? data.static_player.GetComponent<player_controller>() : null;
		if (!player || player.plane_models_list == null)
			return;
		foreach (weapons gun in player.GetComponentsInChildren<weapons>(true))
			if (!gun.bullet_canon_mng && !gun.bullet_particle)
			{
				gun.bullet_type = eBulletType.BULLET_ROCKET;
				BulletSet.SetWeaponBullet(gun);
			}
	}

	// A bullets pool with its bullet template: bullets on `layer` that hit what is on `mask`.
	static BulletsManager Bullets(GameObject go, string name, int layer, int mask, float speed, float damage)
	{
		GameObject template = Child(go, name);
		template.layer = layer;
		bullet b = template.AddComponent<bullet>();
		b.speed = speed;
		b.damage = damage;
		b.layer_mask = mask;
		BulletsManager manager = go.AddComponent<BulletsManager>();
		manager.bullet_prefab = template;
		manager.bullets_cnt = 30;
		return manager;
	}

	// An explosion with one particle, copied where something explodes.
	static ExplosionBase Explosion(string name)
	{
		GameObject go = new GameObject(name);
		explosion e = go.AddComponent<explosion>();
		e.particle_1 = Child(go, "particle");
		e.particle_1.AddComponent<ParticleEmitter>();
		e.disable_particles = new GameObject[0];
		return e;
	}

	// The enemy template: a root with EnemyInfo (the pool of copies), the plane under it with its controllers, the weapon
	// firing at the player and the camera_collider that brings hits at the player's height to it.
	static EnemyInfo EnemyPlane(BulletsManager bullets, ExplosionBase boom)
	{
		GameObject root = new GameObject("enemy_plane");
		EnemyInfo info = root.AddComponent<EnemyInfo>();
		info.enemy_cnt = 4;
		info.enemy_type = eEnemyType.AIRPLANE;
		GameObject plane = Child(root, "plane");
		plane.layer = ENEMY_LAYER;
		info.child_obj = plane;
		plane.AddComponent<Animation>();
		plane.AddComponent<SplineControllerEx>();
		plane.AddComponent<SphereCollider>().radius = 6f;
		destroyable d = plane.AddComponent<destroyable>();
		d.health = 3f;
		d.is_plane = true;
		// The kill is counted by the wave (attack_spline, through EnemyInfo): the plane's own type stays NONE.
		d.on_spawned_destroyed = true;
		d.physical_self = true;
		d.explosion = boom;
		d.mesh_renderer_list = new Renderer[0];
		d.reflect_damage_list = new GameObject[0];
		d.on_path_destroy = new GameObject[0];
		d.physical_child_list = new GameObject[0];
		plane.AddComponent<ai_controller_spline>();
		GameObject gun = Child(plane, "gun");
		WeaponsEx weapon = gun.AddComponent<WeaponsEx>();
		weapon.bullet_canon_mng = bullets;
		weapon.firerate = 0.5f;
		GameObject collider = Child(plane, "camera_collider");
		collider.layer = ENEMY_LAYER;
		collider.AddComponent<SphereCollider>().radius = 6f;
		collider.AddComponent<camera_collider>();
		info.camera_collider_obj = collider;
		return info;
	}

	// A wave: the attack_spline spawning `count` copies of the enemy, flying a 12-second path from its first child (the
	// path's start, at the player's flight height, ahead of the wave's trigger).
	static attack_spline Wave(GameObject parent, string name, Vector3 pos, EnemyInfo enemy, int count)
	{
		GameObject go = parent ? Child(parent, name) : new GameObject(name);
		go.transform.position = pos;
		attack_spline wave = go.AddComponent<attack_spline>();
		wave.attacker = enemy.child_obj.GetComponent<SplineControllerEx>();
		wave.attacker_count = count;
		wave.spawn_delay = 0.5f;
		// The path: the plane swings across the player's way and slowly flies ahead, the camera catching up with it.
		wave.anim_clip = new AnimationClip("attack_01_path", 12f);
		wave.anim_clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, -10f), new Keyframe(6f, 10f), new Keyframe(12f, -10f)));
		wave.anim_clip.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0f, 0f, 12f, 200f));
		wave.pos_shift = new Vector3(0f, 0f, 20f);
		wave.shoot_direction = ShootDirectionType.SHOOT_TO_PLAYER;
		wave.shoot_delay = 1f;
		wave.childs_attacks = new attack_spline[0];
		Transform start = Child(go, "path_start").transform;
		start.position = new Vector3(0f, 0f, pos.z + 100f);
		return wave;
	}

	// A trigger the camera fires when it passes z.
	static GameObject LevelTrigger(string name, float z)
	{
		GameObject go = new GameObject(name);
		go.layer = TRIGGER_LAYER;
		go.transform.position = new Vector3(0f, 0f, z);
		return go;
	}

	// The NGUI HUD: score, coins and the loading note (GuiHud), the pause button, and the pause menu (GuiPauseMenu) with
	// resume, exit, Buy (a package from the store) and the mission's objectives.
	static void BuildHud()
	{
		Camera camera;
		GameObject root = ScreenRoot(out camera);
		// A name the start's click command can take (one word).
		root.name = "HUD";
		GameObject hud_go = Child(root, "Hud");
		GuiHud hud = hud_go.AddComponent<GuiHud>();
		hud.score_label = ScreenLabel(hud_go, "Score", "0");
		hud.coins_label = ScreenLabel(hud_go, "Coins", "0");
		hud.loading_root = Child(hud_go, "Loading");
		ScreenLabel(hud.loading_root, "Label", "Loading...");
		HudAchievement(hud);
		HudWeaponSlots(hud);
		GameObject pause_go = Child(root, "PauseMenu");
		GuiPauseMenu pause = pause_go.AddComponent<GuiPauseMenu>();
		pause.use_ngui = true;
		HudButton(hud_go, "Pause", pause, "OnPauseClick");
		HudButton(pause_go, "Resume", pause, "OnResumeClick");
		HudButton(pause_go, "Exit", pause, "OnExitToMainMenu");
		pause.buy_button = HudButton(pause_go, "Buy", pause, "OnBuyClick");
		pause.mission_achievements = MissionObjectives(pause_go);
		pause_go.SetActive(false);
	}

	static UIButton HudButton(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIButton button = Child(parent, name).AddComponent<UIButton>();
		button.onClick.Add(new EventDelegate(target, method));
		ScreenLabel(button.gameObject, "Label", name);
		return button;
	}
}
