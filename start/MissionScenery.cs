// The mission's scenery, as a mission's scene holds it ("Scenery", with AnimationSceneRoot): water, clouds and lights with
// their scrollers, the movers and a spline, the lightmap scripts, the render settings with the quality manager, light, wind
// and shadows, the coronas, the scene's animations and deactivated parts; the camera's image effects (bloom, doodle); the
// in-game settings (gui_settings) and the music's track list (MusicList on "Music"), so the settings' music volume and the
// pause reach the mission's music. Each part holds only the children and references its code looks up, with plain values;
// its art is a blank placeholder.
using UnityEngine;

public static partial class Levels
{
	// The quality entries QualityManager picks from by the settings' quality (gui_settings.ApplyQualitySettings): low is
	// the lowest Android class, without clouds, shadows or bloom; normal has them.
	static QualityInfo[] QualityList()
	{
		QualityInfo low = new QualityInfo();
		low.platform_type = QualityPlatform.Android_1;
		low.use_clouds = false;
		low.use_bloom = false;
		low.disable_objects = new GameObject[0];
		QualityInfo normal = new QualityInfo();
		normal.platform_type = QualityPlatform.Android_4;
		normal.use_dynamic_shadows = true;
		normal.disable_objects = new GameObject[0];
		return new QualityInfo[] { low, normal };
	}

	static void BuildMissionScenery()
	{
		GameObject root = new GameObject("Scenery");
		AnimationSceneRoot scene = root.AddComponent<AnimationSceneRoot>();
		scene.scene_root = root.transform;
		GameObject tree = SceneryMesh(root, "tree", new Vector3(-40f, 0f, 100f));
		scene.trees_objects = new GameObject[] { tree };
		scene.static_batching_objects = new GameObject[] { SceneryMesh(root, "houses", new Vector3(40f, 0f, 150f)) };

		// Clouds, water and lights: their scrollers and projections; the clouds' projection camera (not a rendering one).
		Camera clouds_camera = Child(root, "clouds_camera").AddComponent<Camera>();
		clouds_camera.enabled = false;
		GameObject clouds = SceneryMesh(root, "clouds", new Vector3(0f, 80f, 300f));
		clouds.AddComponent<uv_shift>();
		uv_shift_vector clouds_2 = clouds.AddComponent<uv_shift_vector>();
		clouds_2.vector_name = "_CloudsUV";
		clouds.AddComponent<uv_shift_custom>().texture_name = "_DetailTex";
		Child(root, "clouds_ui").AddComponent<UITexture>().gameObject.AddComponent<uv_shift_ui_texture>();
		uv_clouds cloud_shadows = Child(root, "cloud_shadows").AddComponent<uv_clouds>();
		cloud_shadows.camera_cloud = clouds_camera;
		cloud_shadows.reflection_objects = cloud_shadows.rain_splashes_objects = cloud_shadows.rain_falling_objects = new GameObject[0];
		cloud_shadows.fog_shaders = new Shader[0];
		cloud_shadows.gameObject.AddComponent<uv_proj_shadow>().camera_cloud = clouds_camera;
		GameObject water = SceneryMesh(root, "water", new Vector3(0f, -20f, 300f));
		water.AddComponent<uv_shift_water>();
		water.AddComponent<mesh_waves>();
		GameObject water_projector = SceneryMesh(root, "water_projector", new Vector3(0f, -20f, 300f));
		Projector projector = water_projector.AddComponent<Projector>();
		projector.material = SceneryMaterial("water_projector");
		water_projector.AddComponent<WaterProjector>();
		water.AddComponent<WaterProjectorObject>().projector = projector;
		SceneryMesh(root, "water_reflection", new Vector3(0f, -20f, 300f)).AddComponent<uv_shift_reflective>();
		GameObject sun = Child(root, "sun");
		sun.AddComponent<Light>().type = LightType.Directional;
		sun.AddComponent<SetupLight>();
		sun.AddComponent<uv_proj_lights>().camera_cloud = clouds_camera;
		uv_shift_tiled fire = SceneryMesh(root, "fire", new Vector3(30f, 0f, 200f)).AddComponent<uv_shift_tiled>();
		fire.u_tiles = 4;
		fire.v_tiles = 2;
		SceneryMesh(root, "lightmap", new Vector3(0f, -10f, 100f)).AddComponent<uv_shift_lightmap>();
		SceneryMesh(root, "lightmap_random", new Vector3(0f, -10f, 200f)).AddComponent<uv_shift_lightmap_random>();

		// The shadows: a shadow camera with its replacement shader, rendering the shadow map for the ground under it, and the
		// dynamic shadows' camera, which the render settings turn on with the quality's shadows.
		GameObject shadow_camera = Child(root, "shadow_camera");
		shadow_camera.AddComponent<Camera>();
		Shader shadow_shader = Shader.Find("Hidden/ShadowReplacement");
		shadow_camera.AddComponent<uv_clouds_test>().replacement_shader = shadow_shader;
		GameObject ground = SceneryMesh(root, "ground", new Vector3(0f, -20f, 200f));
		uv_clouds_test_root ground_shadow = ground.AddComponent<uv_clouds_test_root>();
		ground_shadow.shadow_renderer = shadow_camera.GetComponent<uv_clouds_test>();
		ground_shadow.is_root = true;
		GameObject dynamic_shadows = Child(root, "dynamic_shadows_camera");
		dynamic_shadows.AddComponent<Camera>();
		dynamic_shadows.AddComponent<CameraReplacementShader>().replacement_shader = shadow_shader;
		Child(dynamic_shadows, "shadows").AddComponent<DynamicShadowsRenderer>();

		// The movers: a windmill's sails turning (and their occlusion following the turn), a balloon rising with its shadow on
		// the ground and a basket swinging behind, a crane's hook and a gate moving to their places, a tower set to its height, a
		// flag and a bridge turning, a searchlight stretched towards the camera, a ship's route.
		GameObject windmill = SceneryMesh(root, "windmill", new Vector3(-30f, 0f, 120f));
		windmill.AddComponent<rotator>().rot_speed = 0.5f;
		DynamicAmbientOcclusion occlusion = SceneryMesh(windmill, "occlusion", windmill.transform.position).AddComponent<DynamicAmbientOcclusion>();
		occlusion.lightmap_textures = new Texture[15];
		for (int i = 0; i < occlusion.lightmap_textures.Length; i++)
			occlusion.lightmap_textures[i] = ScreenArt("occlusion_" + i);
		GameObject balloon = SceneryMesh(root, "balloon", new Vector3(20f, 10f, 80f));
		balloon.AddComponent<position_shift>().pos_shift = new Vector3(0f, 1f, 2f);
		Child(balloon, "basket").AddComponent<SpeedPositionOffset>();
		Shadow balloon_shadow = balloon.AddComponent<Shadow>();
		balloon_shadow.shadow = Child(root, "balloon_shadow").transform;
		balloon_shadow.shadow_pos = new Vector3(0f, -20f, 0f);
		PositionLerp crane = Child(root, "crane").AddComponent<PositionLerp>();
		crane.transform.position = new Vector3(-20f, 30f, 160f);
		crane.animated_object = SceneryMesh(root, "crane_hook", new Vector3(-20f, 0f, 160f)).transform;
		crane.anim_length = 60f;
		PositionLerpCr gate = Child(root, "gate").AddComponent<PositionLerpCr>();
		gate.transform.position = new Vector3(10f, 0f, 180f);
		gate.animated_object = SceneryMesh(root, "gate_door", new Vector3(0f, 0f, 180f)).transform;
		gate.anim_length = 30f;
		gate.on_awake = true;
		SceneryMesh(root, "tower", new Vector3(50f, 0f, 250f)).AddComponent<PositionRotationSet>().set_pos = new Vector3(0f, 5f, 0f);
		RotationCurve flag = Child(root, "flag").AddComponent<RotationCurve>();
		flag.animated_object = flag.transform;
		RotationSlerp bridge = Child(root, "bridge").AddComponent<RotationSlerp>();
		bridge.transform.rotation = Quaternion.Euler(0f, 0f, 80f);
		bridge.animated_object = SceneryMesh(root, "bridge_deck", new Vector3(0f, -15f, 350f)).transform;
		bridge.anim_length = 30f;
		SceneryMesh(root, "searchlight", new Vector3(-50f, 0f, 300f)).AddComponent<ScaleToTarget>().target = GameObject.Find("Main Camera").transform;
		GameObject route = Child(root, "ship_route");
		for (int i = 0; i < 3; i++)
			Child(route, i.ToString()).transform.position = new Vector3(60f, -20f, 100f * i);
		route.AddComponent<Spline>();

		// Lightmaps: the dual lightmap materials, a fire's crossfading lightmap, a street light lighting the ground.
		DualLightmapMaterialPair pair = new DualLightmapMaterialPair();
		pair.normal_material = SceneryMaterial("houses");
		pair.dual_lm_material = SceneryMaterial("houses_dual_lm");
		Child(root, "dual_lightmaps").AddComponent<DualLightmapMaterials>().materials_list = new DualLightmapMaterialPair[] { pair };
		GameObject fire_light = Child(root, "fire_light");
		Child(fire_light, "flames");
		fire_light.AddComponent<DualLightmapCrossfade>().materials_list = new Material[] { SceneryMaterial("fire_lit") };
		DualLightmapVertexLight street_light = Child(root, "street_light").AddComponent<DualLightmapVertexLight>();
		street_light.renderers_list = new Renderer[] { ground.GetComponent<Renderer>() };
		street_light.cross_fade_speed = 1f;

		// The render settings (the shader keywords and globals of the quality QualityManager applies) with the wind, the fire
		// and the coronas of the lamps.
		RenderSettingsMy render = Child(root, "RenderSettings").AddComponent<RenderSettingsMy>();
		render.camera_cloud = clouds_camera;
		render.reflection_objects = render.rain_splashes_objects = render.rain_falling_objects = render.thunder_lightning_objects = new GameObject[0];
		render.dynamic_shadows_objects = new GameObject[] { dynamic_shadows };
		render.dynamic_clouds = new GameObject[] { clouds };
		render.fog_shaders = new Shader[0];
		render.gameObject.AddComponent<QualityManager>().quality_list = QualityList();
		Child(root, "wind").AddComponent<WindZonesManager>().materials_list = new WindZoneMaterialData[0];
		Child(root, "wind_zone").AddComponent<WindZoneMy>();
		BurningMaterial burning = Child(root, "burning_house").AddComponent<BurningMaterial>();
		burning.fire_radius = 5f;
		burning.burning_materials = new Material[] { pair.normal_material };
		GameObject coronas = Child(root, "coronas");
		coronas.AddComponent<ParticleEmitter>().emit = false;
		CoronaParticler particler = coronas.AddComponent<CoronaParticler>();
		particler.corona_colors = new Color[] { Color.white };
		particler.corona_sizes = new float[] { 2f };
		SceneryMesh(root, "lamp", new Vector3(10f, 5f, 140f)).AddComponent<CoronaActivator>();

		// A ground vehicle's colliders kept at the player's height (CameraColliderPlane), the scene's animations (one deactivating
		// its root until its event, one playing at the start), the night lights off when they are on, a deactivated part, the
		// shared resources kept through the levels, the localized and mip-mapped textures and a rope.
		GameObject vehicle = Child(root, "ground_vehicle");
		CameraColliderPlane vehicle_collider = Child(vehicle, "camera_collider").AddComponent<CameraColliderPlane>();
		vehicle_collider.collider_root = Child(vehicle, "colliders").transform;
		GameObject intro = new GameObject("intro_animation");
		intro.AddComponent<AnimSpeedSet>().animation_list = new Animation[] { SceneryAnimation(intro, "plane_flyby") };
		GameObject flag_anim = Child(root, "flag_animation");
		SceneryAnimation(flag_anim, "wave");
		flag_anim.AddComponent<AnimSpeedSet2>().animation_list = new Animation[0];
		GameObject night = Child(root, "night");
		night.AddComponent<EnableDeactivateObjects>().deactivate_objects = new GameObject[] { Child(root, "night_lights") };
		Child(root, "debris").AddComponent<DeactivateOnAwake>();
		new GameObject("SharedResources").AddComponent<PreloadSharedResources>();
		Child(root, "billboard").AddComponent<TextureLocalize>().texture_localize_list = new TextureLocalizeInfo[] { new TextureLocalizeInfo { m_material = SceneryMaterial("billboard"), m_orig_texture = ScreenArt("billboard") } };
		Child(root, "terrain_textures").AddComponent<TextureMipMap>().mip_map_bias = new MipMapBiasInfo[] { new MipMapBiasInfo { m_texture = ScreenArt("terrain"), m_mip_map_bias = -0.5f } };
		GameObject rope = Child(root, "rope");
		rope.AddComponent<LineRenderer>();
		for (int i = 0; i < 3; i++)
			Child(rope, "joint_" + i).transform.position = new Vector3(-10f, 20f - 5f * i, 220f);
		rope.AddComponent<RopeLineStatic>();

		// The camera's image effects.
		GameObject cam = GameObject.Find("Main Camera");
		cam.AddComponent<MobileBloomLanvora>();
		cam.AddComponent<MobileDoodleLanvora>().render_texture = new RenderTexture(256, 256, 0);

		// The settings in the mission, and the music's track list: the track it plays is scaled by the music volume and is
		// the one the pause stops.
		new GameObject("gui_settings").AddComponent<gui_settings>().in_game = true;
		AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
		music.clip = AudioClip.Create("music_mission", 44100 * 120, 1, 44100, false);
		music.loop = true;
		MusicList tracks = music.gameObject.AddComponent<MusicList>();
		tracks.music_list = new AudioSource[] { music };
		tracks.save_state_name = "arcade";
	}

	// A blank material in place of the art.
	static Material SceneryMaterial(string name)
	{
		Material material = new Material(Shader.Find("Diffuse"));
		material.name = name;
		return material;
	}

	// A part drawn with a blank mesh (a quad) and material.
	static GameObject SceneryMesh(GameObject parent, string name, Vector3 position)
	{
		GameObject go = Child(parent, name);
		go.transform.position = position;
		Mesh mesh = new Mesh();
		mesh.vertices = new Vector3[] { new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, -1f), new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, 1f) };
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = SceneryMaterial(name);
		return go;
	}

	static Animation SceneryAnimation(GameObject parent, string clip_name)
	{
		Animation anim = Child(parent, clip_name).AddComponent<Animation>();
		anim.clip = new AnimationClip(clip_name, 2f);
		anim.AddClip(anim.clip, clip_name);
		return anim;
	}
}
