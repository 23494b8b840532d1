// The player's special weapons and where they show: each kind of PlayerSpecialWeapon under the player, with the fields its code
// reads set to plain values, in the slot the code gives it; the weapon shop's slots and items for them; the mission HUD's
// slots, whose icons a tap fires (GuiHud.OnWeaponSlotClick).
// Each plane: active slot 0 its bomb (a double tap drops it; the time warp drops it too), 1 its super cannon, 2-4 free for
// the shop; its escort planes (side_planes[0], bought in the shop), whose formation moves them (WeaponChain,
// WeaponChainFormation) and whose left plane's guns fire; four passive slots for the shop. The shop's weapons are one object
// each under the player, shared by the planes: active (fired by a tap) the shield, time warp, rockets, lightning, tail
// gunner, flamethrower and the super cannon's other kinds (laser arc, discharge, R-type, mines); passive (on while the plane
// flies) the chain, sphere, trail and life. The shield, time warp, tail gunner and flamethrower fire for their own ammo (the
// rewards give the first three's, the shop's slot sells it), the super cannon kinds for the super cannon's; the rockets
// and the lightning cost an upgrade a shot.
using UnityEngine;

public static partial class Levels
{
	const int ACTIVE_SLOTS = 5;
	const int PASIVE_SLOTS = 4;
	// The layers the player's weapons hit: the enemy planes (9) and the ground targets (12).
	const int ENEMY_MASK = (1 << ENEMY_LAYER) | (1 << GROUND_LAYER);

	// The player's special weapons (GuiShopWeapon finds each by its type in PlayerInventory, which collects them at its Awake).
	static void SpecialWeapons(player_controller controller)
	{
		GameObject player = controller.gameObject;
		PlayerInventory inventory = player.GetComponent<PlayerInventory>();
		inventory.ammo_info_list = new AmmoInfo[] {
			inventory.ammo_info_list[0],
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_SHIELD },
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_TIMEWARP },
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_TAIL_GUNNER },
			new AmmoInfo { weapon_type = eSpecialWeaponType.SW_FLAMETHROWER },
		};

		// The shield: player_invulnerable keeps hits off for attack_time seconds, while each plane's "shield" object shows.
		PlayerSpecialWeapon shield = ShopWeapon<PlayerSpecialWeaponShield>(player, "weapon_shield", eSpecialWeaponType.SW_SHIELD, "Shield", 300);
		shield.ammo = eSpecialWeaponType.SW_SHIELD;
		shield.player_invulnerable = true;
		shield.attack_time = 5f;
		// The time warp: for 3 s the player's guns fire 1/0.3 times as fast and the bomb drops three times a second.
		ShopWeapon<PlayerSpecialWeaponTimewarp>(player, "weapon_timewarp", eSpecialWeaponType.SW_TIMEWARP, "Timewarp", 100).ammo = eSpecialWeaponType.SW_TIMEWARP;
		// The rockets: a salvo of eight heavy rockets (their own bullets) across 40 degrees ahead.
		PlayerSpecialWeaponRockets rockets = ShopWeapon<PlayerSpecialWeaponRockets>(player, "weapon_rockets", eSpecialWeaponType.SW_ROCKETS_CORSAIR, "Rockets", 100);
		rockets.special_weapon_rockets = Gun(rockets.gameObject, "rockets");
		rockets.special_weapon_rockets.spread_cnt = 8;
		rockets.special_weapon_rockets.spread_angle = 40f;
		rockets.special_weapon_rockets.bullet_canon_mng = Bullets(Child(rockets.gameObject, "rocket_pool"), "rocket", PLAYER_LAYER, ENEMY_MASK, 200f, 20f);
		Off(rockets.special_weapon_rockets.gameObject);
		// The lightning: a beam ahead of the plane for 7 s, damaging what it crosses on the enemy layers.
		PlayerSpecialWeaponLightning lightning = ShopWeapon<PlayerSpecialWeaponLightning>(player, "weapon_lightning", eSpecialWeaponType.SW_LIGHTING, "Lightning", 100);
		lightning.special_weapon_lighting = Off(Child(lightning.gameObject, "beam")).AddComponent<ParticleEmitter>();
		lightning.lighting_sound = lightning.gameObject.AddComponent<AudioSource>();
		// The tail gunner: for attack_time the view turns to the level's TailGunnerController, whose cannon fires.
		PlayerSpecialWeaponTailGunner tail_gunner = ShopWeapon<PlayerSpecialWeaponTailGunner>(player, "weapon_tail_gunner", eSpecialWeaponType.SW_TAIL_GUNNER, "Tail gunner", 100);
		tail_gunner.ammo = eSpecialWeaponType.SW_TAIL_GUNNER;
		tail_gunner.attack_time = 6f;
		tail_gunner.special_weapon_gos = new GameObject[] { Off(Child(tail_gunner.gameObject, "cockpit")) };
		// The flamethrower: for attack_time its flame (a trigger_damage zone ahead; its particles, particle_damage_SwFlamethrower)
		// burns what it touches.
		PlayerSpecialWeaponFlamethrower flamethrower = ShopWeapon<PlayerSpecialWeaponFlamethrower>(player, "weapon_flamethrower", eSpecialWeaponType.SW_FLAMETHROWER, "Flamethrower", 100);
		flamethrower.ammo = eSpecialWeaponType.SW_FLAMETHROWER;
		flamethrower.attack_time = 4f;
		flamethrower.flame_particle_emitters = new ParticleEmitter[] { Off(Child(flamethrower.gameObject, "flame")).AddComponent<ParticleEmitter>() };
		flamethrower.flame_particle_emitters[0].gameObject.AddComponent<particle_damage_SwFlamethrower>().damage = 5f;
		flamethrower.special_weapon_gos = new GameObject[] { Off(Child(flamethrower.gameObject, "flame_zone")) };
		flamethrower.special_weapon_gos[0].transform.localPosition = new Vector3(0f, 0f, 25f);
		DamageZone<SphereCollider>(flamethrower.special_weapon_gos[0], eSpecialWeaponType.SW_FLAMETHROWER).radius = 20f;
		SuperCannonKinds(player);

		// Passive: the chain of guns trailing the plane, the sphere and the trail (their part on the plane; the others on the
		// escort planes, with them), and the life.
		PlayerSpecialWeaponChain chain = ShopWeapon<PlayerSpecialWeaponChain>(player, "weapon_chain", eSpecialWeaponType.SW_CHAIN_SYM, "Chain", 100);
		chain.slot_type = eWeaponSlotType.WST_PASIVE;
		chain.exclusive = false;
		chain.special_weapon_gos = new GameObject[] { Off(GunChain(chain.gameObject, "chain", player.transform, 2).gameObject) };
		PlayerSpecialWeaponSphere sphere = ShopWeapon<PlayerSpecialWeaponSphere>(player, "weapon_sphere", eSpecialWeaponType.SW_SPHERE, "Sphere", 100);
		sphere.slot_type = eWeaponSlotType.WST_PASIVE;
		sphere.exclusive = false;
		sphere.special_weapon_gos = new GameObject[] { Off(Child(sphere.gameObject, "sphere")), Off(Child(sphere.gameObject, "sphere_left")), Off(Child(sphere.gameObject, "sphere_right")) };
		// Each part a zone around the plane that burns what touches it, as the flame does.
		foreach (GameObject part in sphere.special_weapon_gos)
			DamageZone<SphereCollider>(part, eSpecialWeaponType.SW_SPHERE).radius = 15f;
		PlayerSpecialWeaponTrail trail = ShopWeapon<PlayerSpecialWeaponTrail>(player, "weapon_trail", eSpecialWeaponType.SW_TRAIL, "Trail", 100);
		trail.slot_type = eWeaponSlotType.WST_PASIVE;
		trail.exclusive = false;
		trail.special_weapon_gos = new GameObject[] { Off(Child(trail.gameObject, "trail")), Off(Child(trail.gameObject, "trail_left")), Off(Child(trail.gameObject, "trail_right")) };
		// Each part a zone along the plane's way behind it that burns what crosses it.
		foreach (GameObject part in trail.special_weapon_gos)
		{
			part.transform.localPosition = new Vector3(0f, 0f, -40f);
			DamageZone<BoxCollider>(part, eSpecialWeaponType.SW_TRAIL).size = new Vector3(6f, 6f, 70f);
		}
		ShopWeapon<PlayerSpecialWeaponLife>(player, "weapon_life", eSpecialWeaponType.SW_LIFE, "Life", 100).slot_type = eWeaponSlotType.WST_PASIVE;

		PlayerSpecialWeaponBomb bomb = Bomb(player, "weapon_bomb");
		bomb.weapon_type = eSpecialWeaponType.SW_BOMB;
		bomb.upgrade = 0;
		foreach (PlayerPlaneModel model in controller.plane_models_list)
		{
			model.shield = Child(model.gameObject, "shield");
			PlayerSpecialWeapon[] slots = new PlayerSpecialWeapon[ACTIVE_SLOTS];
			model.weapons_active.CopyTo(slots, 0);
			slots[0] = bomb;
			model.weapons_active = slots;
			model.weapons_pasive = new PlayerSpecialWeapon[PASIVE_SLOTS];
			model.side_planes = new PlayerSpecialWeaponSidePlanes[] { SidePlanes(model) };
		}
	}

	// The super cannon's other kinds, each a PlayerSpecialWeaponGeneric firing its weapon for attack_time on the super
	// cannon's ammo: the laser arcs, the discharges (beams to the enemies in range), the R-type (its guns leave the plane and
	// come back) and the mines (dropped as the plane moves).
	static void SuperCannonKinds(GameObject player)
	{
		GameObject arc = SuperCannonKind(player, "weapon_laser_arc", eSpecialWeaponType.SW_LASER_ARC, "Laser arc");
		WeaponLaserArc laser_arc = Child(arc, "arc").AddComponent<WeaponLaserArc>();
		laser_arc.linked_transform = player.transform;
		laser_arc.line_renderer = laser_arc.gameObject.AddComponent<LineRenderer>();
		WeaponLaserArc2 laser_arc_2 = Child(arc, "arc_2").AddComponent<WeaponLaserArc2>();
		laser_arc_2.linked_transform = player.transform;
		laser_arc_2.root_transform = player.transform;
		laser_arc_2.line_renderer = laser_arc_2.gameObject.AddComponent<LineRenderer>();
		GameObject discharge = SuperCannonKind(player, "weapon_discharge", eSpecialWeaponType.SW_DISCHARGE, "Discharge");
		WeaponDischarge beams = Child(discharge, "beams").AddComponent<WeaponDischarge>();
		beams.gameObject.AddComponent<ParticleEmitter>();
		beams.gameObject.AddComponent<ParticleRenderer>();
		beams.gameObject.AddComponent<particle_damage_player>().damage = 1f;
		WeaponDischarge2 bolts = Child(discharge, "bolts").AddComponent<WeaponDischarge2>();
		bolts.gameObject.layer = PLAYER_LAYER;
		bolts.target_enemy_type = eActiveEnemyType.AET_ENEMY_ALL;
		bolts.lightning_template = Child(bolts.gameObject, "bolt");
		GameObject rtype = SuperCannonKind(player, "weapon_rtype", eSpecialWeaponType.SW_RTYPE, "R-type");
		WeaponRType pod = Child(rtype, "pod").AddComponent<WeaponRType>();
		pod.linked_transform = player.transform;
		// Out to 30 ahead of the plane, short of the wave it is fired at (the planes fly some 55 ahead), so its shots reach it.
		pod.max_detach_dist = 30f;
		pod.chain_childs = new Transform[0];
		pod.detached_weapons = Gun(pod.gameObject, "detached").gameObject;
		pod.attached_weapons = Gun(pod.gameObject, "attached").gameObject;
		GameObject mines = SuperCannonKind(player, "weapon_mines", eSpecialWeaponType.SW_MINES, "Mines");
		WeaponMines dropper = Child(mines, "dropper").AddComponent<WeaponMines>();
		dropper.cannon_transform = dropper.transform;
		// The mines' pool lies on the shared weapons object, not under the plane, so the dropped mines stay where they fell:
		// for their fuse, hitting what comes within their radius.
		dropper.mine_bullet_mng = Bullets(Child(player.transform.parent.GetComponent<GlobalPlayerData>().safe_weapons, "mines"), "mine", PLAYER_LAYER, ENEMY_MASK, 0f, 5f);
		bullet mine = dropper.mine_bullet_mng.bullet_prefab.GetComponent<bullet>();
		mine.hit_radius = 5f;
		mine.explosion_timer = 5f;
	}

	// A weapon's part as a trigger zone (its collider, which the caller sizes) that burns what it touches on the enemy layers,
	// counted to its kind; it has its own body, so that what it touches is not taken for the plane's touch
	// (player_controller.OnTriggerEnter).
	static T DamageZone<T>(GameObject part, eSpecialWeaponType type) where T : Collider
	{
		part.AddComponent<Rigidbody>().isKinematic = true;
		T zone = part.AddComponent<T>();
		zone.isTrigger = true;
		trigger_damage burn = part.AddComponent<trigger_damage>();
		burn.damage = 20f;
		burn.damage_repeat_delay = -1f;
		burn.layer_mask = ENEMY_MASK;
		burn.special_weapon_type = type;
		return zone;
	}

	// A super cannon kind: its one upgrade holds its weapons (the children the caller adds), off until fired.
	static GameObject SuperCannonKind(GameObject player, string name, eSpecialWeaponType type, string item)
	{
		PlayerSpecialWeaponGeneric weapon = ShopWeapon<PlayerSpecialWeaponGeneric>(player, name, type, item, 100, 1);
		weapon.ammo = eSpecialWeaponType.SW_SUPER_CANNON;
		weapon.attack_time = 5f;
		weapon.special_weapon_gos = new GameObject[0];
		weapon.attack_2_weapon_gos = new GameObject[0];
		GameObject go = Off(Child(weapon.upgrade_info[0].gameObject, "weapon"));
		weapon.upgrade_info[0].weapon_gos = new GameObject[] { go };
		return go;
	}

	// A weapon the shop sells (an active one unless the caller says): not owned (upgrade -1) until bought, its upgrades
	// (three unless the caller says) named after it.
	static T ShopWeapon<T>(GameObject player, string name, eSpecialWeaponType type, string item, int price, int upgrades = 3) where T : PlayerSpecialWeapon
	{
		T weapon = Child(player, name).AddComponent<T>();
		weapon.weapon_type = type;
		weapon.gui_name = item;
		weapon.slot_type = eWeaponSlotType.WST_ACTIVE;
		weapon.max_upgrade = upgrades - 1;
		weapon.upgrade_info = new PlayerWeaponUpgradeInfo[upgrades];
		for (int i = 0; i < upgrades; i++)
			weapon.upgrade_info[i] = UpgradeInfo(Child(weapon.gameObject, "upgrade_" + i), item + " " + (i + 1), price * (i + 1));
		return weapon;
	}

	// A weapon's part, off until the weapon is fired.
	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	// A gun; in a mission it gets the player's bullets (ArmPlayer).
	static weapons Gun(GameObject parent, string name)
	{
		return Child(parent, name).AddComponent<weapons>();
	}

	// A chain of guns trailing a transform, firing while it is on.
	static WeaponChain GunChain(GameObject parent, string name, Transform linked, int guns)
	{
		WeaponChain chain = Child(parent, name).AddComponent<WeaponChain>();
		chain.linked_transform = linked;
		chain.shooting = true;
		chain.chain_childs = new Transform[guns];
		for (int i = 0; i < guns; i++)
			chain.chain_childs[i] = Gun(chain.gameObject, "gun_" + i).transform;
		return chain;
	}

	// A bomb (the plane's, shared, or an escort plane's): its upgrade's gun fires one bomb, then reloads.
	static PlayerSpecialWeaponBomb Bomb(GameObject parent, string name)
	{
		PlayerSpecialWeaponBomb bomb = Child(parent, name).AddComponent<PlayerSpecialWeaponBomb>();
		bomb.weapon_type = eSpecialWeaponType.SW_NONE;
		bomb.slot_type = eWeaponSlotType.WST_ACTIVE;
		bomb.special_weapon_gos = new GameObject[0];
		bomb.upgrade_info = new PlayerWeaponUpgradeInfo[] { UpgradeInfo(Child(bomb.gameObject, "bomb_0"), "Bomb", 0) };
		bomb.upgrade_info[0].gameObject.AddComponent<weapons>();
		bomb.bomb_weapons = bomb.upgrade_info[0].GetComponent<weapons>();
		return bomb;
	}

	// The plane's escort planes (its own kind, SW_Wingman_ in the plane's order): the left one's weapon_1 (its guns, with
	// the three upgrades the shop sells) and weapon_2 (its bomb, dropped with the player's), the right one flying beside;
	// formation 0 a chain and 1 a formation that move them.
	static PlayerSpecialWeaponSidePlanes SidePlanes(PlayerPlaneModel model)
	{
		GameObject go = Child(model.gameObject, "side_planes");
		// Made first, so it wakes first: it collects the left plane's upgrades before that plane's Awake switches them off.
		PlayerSpecialWeaponSidePlanes side_planes = go.AddComponent<PlayerSpecialWeaponSidePlanes>();
		// Its guns wake before the plane, whose Awake switches their upgrades off (they collect the upgrades first).
		GameObject left_go = Child(go, "side_plane_left");
		PlayerSpecialWeaponGeneric guns = Child(left_go, "guns").AddComponent<PlayerSpecialWeaponGeneric>();
		guns.weapon_type = eSpecialWeaponType.SW_NONE;
		guns.special_weapon_gos = new GameObject[0];
		guns.attack_2_weapon_gos = new GameObject[0];
		SidePlane left = left_go.AddComponent<SidePlane>();
		GameObject chain = Off(GunChain(left_go, "gun_chain", left.transform, 1).gameObject);
		guns.upgrade_info = new PlayerWeaponUpgradeInfo[3];
		for (int i = 0; i < 3; i++)
		{
			guns.upgrade_info[i] = UpgradeInfo(Child(guns.gameObject, "upgrade_" + i), "Escort " + (i + 1), 200 * (i + 1));
			guns.upgrade_info[i].weapon_gos = new GameObject[] { chain };
		}
		left.weapon_1 = guns;
		left.weapon_2 = Bomb(left.gameObject, "bomb");
		SidePlane right = Child(go, "side_plane_right").AddComponent<SidePlane>();
		side_planes.gui_name = "Escort";
		side_planes.weapon_type = eSpecialWeaponType.SW_Wingman_CORSAIR + ((int)model.plane_type - (int)PlayerPlaneType.PPT_CORSAIR);
		side_planes.slot_type = eWeaponSlotType.WST_SIDE_PLANES;
		side_planes.exclusive = false;
		side_planes.side_plane_left = left;
		side_planes.side_plane_right = right;
		side_planes.attack_2_weapon_gos = new GameObject[0];
		WeaponChain formation_chain = Child(go, "formation_chain").AddComponent<WeaponChain>();
		formation_chain.linked_transform = model.transform;
		formation_chain.use_side_planes = true;
		formation_chain.mirrored_cnt = 1;
		formation_chain.chain_childs = new Transform[] { Child(formation_chain.gameObject, "left").transform, Child(formation_chain.gameObject, "right").transform };
		WeaponChainFormation formation = Child(go, "formation_wide").AddComponent<WeaponChainFormation>();
		formation.linked_transform = model.transform;
		formation.use_side_planes = true;
		formation.mirrored_cnt = 1;
		formation.chain_childs = new Transform[] { Child(formation.gameObject, "left").transform, Child(formation.gameObject, "right").transform };
		formation.formation_small = new Transform[] { Child(formation.gameObject, "small_left").transform, Child(formation.gameObject, "small_right").transform };
		formation.formation_big = new Transform[] { Child(formation.gameObject, "big_left").transform, Child(formation.gameObject, "big_right").transform };
		side_planes.special_weapon_gos = new GameObject[] { Off(formation_chain.gameObject), Off(formation.gameObject) };
		return side_planes;
	}

	// The weapon shop's slots: active 1-4 (Select picks one; BuyAmmo buys its weapon's ammo: GuiShop shows it while the
	// selected slot's weapon fires for ammo, and BuyUpgrade while it does not), passive 0-3 and the escort planes; and an item
	// for each weapon it sells (Select picks it, again equips or unequips it; Buy buys its next upgrade).
	static void WeaponShopSlots(GameObject page, GuiShop shop)
	{
		for (int i = 1; i < ACTIVE_SLOTS; i++)
			ShopSlot(page, "ActiveWeaponSlot" + i, eWeaponSlotType.WST_ACTIVE, i);
		for (int i = 0; i < PASIVE_SLOTS; i++)
			ShopSlot(page, "PasiveWeaponSlot" + i, eWeaponSlotType.WST_PASIVE, i);
		ShopSlot(page, "SidePlanesSlot", eWeaponSlotType.WST_SIDE_PLANES, 0);
		shop.buy_ammo_button = MenuButton(page, "BuyAmmo", shop, "OnBuyItem");
		shop.buy_upgrade_button = MenuButton(page, "BuyUpgrade", shop, "OnBuyItem");
		ShieldItem(page);
		foreach (var item in new[] {
			("Timewarp", eSpecialWeaponType.SW_TIMEWARP), ("Rockets", eSpecialWeaponType.SW_ROCKETS_CORSAIR), ("Lightning", eSpecialWeaponType.SW_LIGHTING),
			("TailGunner", eSpecialWeaponType.SW_TAIL_GUNNER), ("Flamethrower", eSpecialWeaponType.SW_FLAMETHROWER), ("LaserArc", eSpecialWeaponType.SW_LASER_ARC),
			("Discharge", eSpecialWeaponType.SW_DISCHARGE), ("RType", eSpecialWeaponType.SW_RTYPE), ("Mines", eSpecialWeaponType.SW_MINES),
			("Chain", eSpecialWeaponType.SW_CHAIN_SYM), ("Sphere", eSpecialWeaponType.SW_SPHERE), ("Trail", eSpecialWeaponType.SW_TRAIL),
			("Life", eSpecialWeaponType.SW_LIFE) })
			WeaponItem(page, item.Item1, item.Item2);
	}

	static void ShopSlot(GameObject page, string name, eWeaponSlotType type, int ix)
	{
		GuiShopWeaponSlot slot = Child(page, name).AddComponent<GuiShopWeaponSlot>();
		slot.weapon_slot_type = type;
		slot.slot_ix = ix;
		slot.upgrade_label = MenuLabel(slot.gameObject, "Upgrade", "");
		slot.item_name_1 = MenuLabel(slot.gameObject, "Name", "");
		MenuButton(slot.gameObject, "Select", slot, "OnWeaponSlotEnter");
	}

	// The HUD's health, its weapon slots 1-4 (an icon with its ammo or upgrade; a tap fires it) and the main weapon's icon
	// (shown with two main weapons; a tap switches).
	static void HudWeaponSlots(GuiHud hud)
	{
		hud.health_label = ScreenLabel(hud.gameObject, "Health", "");
		hud.weapon_slot_sprites = new UISprite[ACTIVE_SLOTS];
		hud.weapon_slot_labels = new UILabel[ACTIVE_SLOTS];
		for (int i = 1; i < ACTIVE_SLOTS; i++)
		{
			hud.weapon_slot_sprites[i] = HudSlot(hud, "Slot" + i);
			hud.weapon_slot_labels[i] = ScreenLabel(hud.weapon_slot_sprites[i].gameObject, "Count", "");
		}
		hud.main_weapon_sprite = HudSlot(hud, "MainWeapon");
	}

	static UISprite HudSlot(GuiHud hud, string name)
	{
		UISprite sprite = ScreenWidget<UISprite>(hud.gameObject, name);
		sprite.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(hud, "OnWeaponSlotClick"));
		sprite.gameObject.SetActive(false);
		return sprite;
	}

	// The level's tail gunner view (TailGunnerController, kept through the levels once made): its camera, the cockpit and
	// cannon models it turns, the screen fade of its switch, and its cannon, whose shots (particles) damage what their
	// path crosses on the enemy layers (particle_damage_raycast).
	static void TailGunnerView()
	{
		GameObject go = new GameObject("TailGunner");
		TailGunnerController view = go.AddComponent<TailGunnerController>();
		view.camera_trans = Child(go, "camera").transform;
		view.camera_trans.gameObject.AddComponent<Camera>();
		view.cabine_model_root = Child(go, "cabine").transform;
		view.cannons_1_models_root = Child(view.cabine_model_root.gameObject, "cannons_1").transform;
		view.cannons_2_models_root = Child(view.cabine_model_root.gameObject, "cannons_2").transform;
		view.cross_hair_model_root = Child(view.cabine_model_root.gameObject, "cross_hair").transform;
		view.cabine_model_root.gameObject.SetActive(false);
		view.screen_fade = Child(go, "fade").AddComponent<EventScreenFade>();
		weapons cannon = Gun(go, "cannon");
		cannon.firerate = 8f;
		cannon.bullet_speed = 400f;
		cannon.bullet_particle = Child(go, "shots").AddComponent<ParticleEmitter>();
		cannon.bullet_particle.emit = false;
		cannon.bullet_particle.maxEnergy = 2f;
		particle_damage_raycast hits = cannon.bullet_particle.gameObject.AddComponent<particle_damage_raycast>();
		hits.damage = 2f;
		hits.collides_with = ENEMY_MASK;
		view.canon_trans = cannon.transform;
		view.canon2_trans = Gun(go, "cannon_2").transform;
	}
}
