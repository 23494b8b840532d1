// The mission level's scene parts that the code's readers look up beside the wave and the gameplay parts:
// - in the campaign's missions after the first, the camera's animations on the way (EventCameraAnimation, played on the
//   camera's animated parent "camera_rig" by camera_movement.StartAnimation), each swinging the camera out to the right
//   and back while the level's wave flies on that side, so the guns stay on it: the first ends in a camera position event
//   (EventCameraPosition) that blends the camera back to its view, the second is cut short by a stop trigger on the way
//   (EventCameraAnimationStop), its end event too, before the wave swings back across the middle;
// - there too, a wave that flies in formation with the camera (FollowCamera and AttackFormation on its attack_spline):
//   two planes, each lerped from ahead of the camera into its slot beside the player's way, then leaving behind it;
// - a bunker on the left of the way: its hit mesh points (ObjectReference) to the destroyable that takes the hits DecalSet
//   hands on, whose shadow projector fades when it is destroyed (ProjectorColor);
// - further on the left, off the tank's road (its flame would touch the cable), at the player's height, a balloon the guns
//   do not hit: its cable's trigger relays the player flying into it (ReflectOnPlayerTriggerEnter) to the balloon, which
//   hurts the player and is destroyed;
// - the boss's bullets draw a lightning bolt from the gun that fired them (bullet.lighting_bolt, LightingBoltSimple).
using UnityEngine;

public static partial class Levels
{
	static void MissionEvents(BulletsManager boss_bullets, ExplosionBase boom)
	{
		// The first mission's flight (and survival's rounds) stay as they were: the camera flies straight on, and only the
		// level's wave comes.
		if (Missions.GetMissionIx(Missions.s_mission_id) > 0 && !Missions.IsSurvivalMission(Missions.s_mission_id))
		{
			CameraAnimations();
			FormationWave();
		}
		Bunker(boom);
		Balloon(boom);
		GameObject bolt = Child(boss_bullets.bullet_prefab, "bolt");
		bolt.AddComponent<LineRenderer>();
		boss_bullets.bullet_prefab.GetComponent<bullet>().lighting_bolt = bolt.AddComponent<LightingBoltSimple>();
	}

	static void CameraAnimations()
	{
		GameObject cam = GameObject.Find("Main Camera");
		GameObject rig = new GameObject("camera_rig");
		rig.AddComponent<Animation>().playAutomatically = false;
		cam.transform.parent = rig.transform;

		EventCameraAnimation first = CameraAnimation("camera_anim_1", 75f, 3f, 8f);
		EventCameraPosition back = new GameObject("camera_anim_1_end").AddComponent<EventCameraPosition>();
		back.camera_position = new Vector3(0f, 130f, 0f);
		back.camera_rotation = new Vector3(55f, 0f, 0f);
		first.on_anim_end = back.gameObject;

		EventCameraAnimation second = CameraAnimation("camera_anim_2", 140f, 6f, 8f);
		EventCameraAnimationStop stop = LevelTrigger("camera_anim_2_stop", 165f).AddComponent<EventCameraAnimationStop>();
		stop.end_pos_trans = stop.transform;
		second.on_anim_end = stop.gameObject;
	}

	// A trigger at z playing a clip of `time` seconds on the camera's parent: it flies on at the camera's height and speed
	// (20) from where the camera is, swinging out to x `swing` and back (the player, kept on the screen, swings with it).
	static EventCameraAnimation CameraAnimation(string name, float z, float time, float swing)
	{
		EventCameraAnimation anim = LevelTrigger(name, z).AddComponent<EventCameraAnimation>();
		AnimationClip clip = new AnimationClip(name, time);
		clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(time / 2, swing), new Keyframe(time, 0f)));
		clip.SetCurve("", typeof(Transform), "localPosition.y", AnimationCurve.Linear(0f, 130f, time, 130f));
		clip.SetCurve("", typeof(Transform), "localPosition.z", AnimationCurve.Linear(0f, z, time, z + 20f * time));
		anim.animation_clip = clip;
		anim.local_rotation = new Vector3(55f, 0f, 0f);
		anim.blend_time_start = anim.blend_time_end = 0.5f;
		return anim;
	}

	// Two planes of their own pool, each lerped from 200 ahead of the camera into its slot (x -20 and 20, at the player's
	// height, 60 ahead of it), staying 4 s and leaving 100 behind the camera.
	static void FormationWave()
	{
		EnemyInfo enemy = EnemyPlane(GameObject.Find("enemy_bullets").GetComponent<BulletsManager>(), Explosion("explosion_formation"));
		enemy.name = "formation_plane";
		enemy.enemy_cnt = 2;
		GameObject go = new GameObject("formation_attack");
		go.layer = TRIGGER_LAYER;
		go.transform.position = new Vector3(0f, 0f, 60f);
		attack_spline wave = go.AddComponent<attack_spline>();
		wave.attacker = enemy.child_obj.GetComponent<SplineControllerEx>();
		wave.attacker_count = 2;
		wave.spawn_delay = 0.5f;
		wave.anim_clip = new AnimationClip("formation_hover", 1f);
		wave.childs_attacks = new attack_spline[0];
		FollowCamera follow = go.AddComponent<FollowCamera>();
		follow.follow_camera_stay_time = 4f;
		AttackFormation formation = go.AddComponent<AttackFormation>();
		Child(go, "slot_0").transform.localPosition = new Vector3(-20f, 0f, 0f);
		Child(go, "slot_1").transform.localPosition = new Vector3(20f, 0f, 0f);
		formation.formation_list = new AttackFormationData[] { new AttackFormationData { position = new Vector3(0f, -130f, 100f), rotation = Quaternion.identity, formation_time = 2f } };
		wave.m_attack_formation = formation;
	}

	// The bunker's mesh takes the hits (on the ground targets' layer); the destroyable it points to, off until hit, holds
	// its shadow. Destroyed, it stays (its collider off) while the shadow fades to black and goes. The mesh spans the lanes a
	// player steering left from the middle flies through, short of the tank's road: a hit hands damage on only where the
	// decal fits on the face, and the guns need about ten such hits before the player reaches it.
	static void Bunker(ExplosionBase boom)
	{
		GameObject mesh = new GameObject("bunker_mesh");
		mesh.layer = GROUND_LAYER;
		mesh.transform.position = new Vector3(-22f, 0f, 110f);
		mesh.AddComponent<BoxCollider>().size = new Vector3(12f, 12f, 12f);
		destroyable bunker = GroundTarget(null, "bunker", mesh.transform.position, boom);
		bunker.deactivate_on_destroy = false;
		bunker.deactivate_on_destroy_collider = true;
		// Inside the mesh, so the mesh takes the hits.
		bunker.GetComponent<SphereCollider>().radius = 4f;
		mesh.AddComponent<ObjectReference>().object_reference = bunker.gameObject;
		Projector shadow = Child(bunker.gameObject, "shadow").AddComponent<Projector>();
		shadow.material = new Material(Shader.Find("Projector/Multiply"));
		shadow.material.color = Color.white;
		shadow.gameObject.AddComponent<ProjectorColor>().auto_deactivate = true;
		Off(bunker.gameObject);
	}

	// On no layer the guns hit; the player's collider meets the cable's trigger from the shop's trigger on (MissionShop).
	static void Balloon(ExplosionBase boom)
	{
		GameObject go = new GameObject("barrage_balloon");
		go.transform.position = new Vector3(-18f, 0f, 200f);
		destroyable balloon = Destroyable(go, boom);
		balloon.health = 1f;
		balloon.take_player_health = 20f;
		balloon.collision_take_health = 100f;
		GameObject cable = Child(go, "cable");
		cable.transform.localPosition = Vector3.zero;
		cable.AddComponent<SphereCollider>().isTrigger = true;
		cable.GetComponent<SphereCollider>().radius = 4f;
		cable.AddComponent<ReflectOnPlayerTriggerEnter>().receiver_parent = true;
	}
}
