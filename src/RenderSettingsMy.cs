/*
 * Pushes scene rendering settings into global shader state for the current quality level.
 * UpdateByQuality stores a QualityInfo and calls UpdateShaderKeywords, which first resets every
 * keyword and global through DisableAllKeywords and then enables the keywords, object groups and
 * shader LOD limit that the quality allows. Update streams per-frame globals: the scrolling cloud
 * projection, the snow projection, fog values, camera axes and the BRDF texture. Update does
 * nothing until a QualityInfo has been set. The static s_instance holds the most recently awakened
 * component and is read by the static helpers.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using VelvoNia.Objects;

/// <summary>
/// Because of ExecuteInEditMode, Awake and Update also drive shader globals in the editor, not only
/// in play mode.
/// </summary>
[Serializable]
[ExecuteInEditMode()]
public class RenderSettingsMy : MonoBehaviour
{
	/// <summary>
	/// When set and the main menu has not initialized, UpdateShaderKeywords enables the doodle
	/// keyword.
	/// </summary>
	public bool doodle;
	public eLightmapType lightmap_type = eLightmapType.LT_STANDART_UNITY;
	public bool vehicles_lights_enabled;
	public Camera camera_cloud;
	/// <summary>
	/// Cloud UV scroll speed in texture units per second; u_shift here and v_shift below feed an
	/// offset that wraps into [0,1).
	/// </summary>
	public float u_shift = 0.5f;
	public float v_shift = 0.5f;
	public Color clouds_shadow_color = new Color(0.5F,0.5F,0.5F,1.0F);
	public Texture clouds_texture;
	/// <summary>
	/// Multiplies the fixed 0.001 world-to-UV scale, so a value of 1.0 spreads one texture repeat
	/// over 1000 world units.
	/// </summary>
	public float clouds_uv_tiling = 1.0f;
	
	public Color sun_color = new Color(0.5F,0.5F,0.5F,1.0F);
	
	public Texture fog_texture;
	public float fog_height;
	public Color fog_color = new Color(0.5F,0.5F,0.5F,1.0F);
	public Vector2 fog_shadow_offset = Vector2.zero;
	/// <summary>
	/// The maximumLOD of each of these shaders is set to 500 when fog is on and to 450 when it is
	/// off.
	/// </summary>
	public Shader[] fog_shaders;
	
	public Texture snow_texture;
	public float snow_uv_tiling = 1.0f;
	public float snow_uv_angle;
	
	public Shader freeze_shader;
	public Texture freeze_texture;
	public Texture freeze_bump;

	public Texture brdf_global_texture;
	public float specular_overbright;

	public Texture2D	hatch_0_texture;
	public Texture2D	hatch_1_texture;
	public Texture2D	hatch_fader_texture;
	
	public GameObject[] reflection_objects;
	public GameObject[] snow_objects;
	public GameObject[] rain_splashes_objects;
	public GameObject[] rain_falling_objects;
	public GameObject[] dynamic_shadows_objects;
	public GameObject[] thunder_lightning_objects;
	public GameObject[] dynamic_clouds;
	public GameObject[] dynamic_fog;
	public GameObject dir_light_realtime;
	public GameObject dir_light_lightmapping;
	public GameObject dir_light_2_realtime;
	public GameObject dir_light_2_lightmapping;

	/// <summary>
	/// Active only at scene LOD 0; the lod_0_1_objects group below stays active at LOD 0 and 1.
	/// </summary>
	public GameObject[] lod_0_objects;
	public GameObject[] lod_0_1_objects;

	/// <summary>
	/// Accumulated cloud UV offset; Update advances and wraps it every frame, even when clouds are
	/// off.
	/// </summary>
	private Vector2 m_uv = Vector2.zero;
	private QualityInfo m_quality_info;
	/// <summary>
	/// Remembers the BRDF texture last sent to shaders, so _BRDFTex is set only when
	/// brdf_global_texture changes.
	/// </summary>
	private Texture m_last_brdf_global_texture;

	[NonSerialized] 
	public static RenderSettingsMy s_instance;

	/// <summary>
	/// The last component to wake becomes s_instance. When both secondary lights exist, the
	/// realtime light is enabled and marked as already lightmapped, and the lightmapping light is
	/// disabled.
	/// </summary>
	public virtual void Awake()
	{
		s_instance = this;
		if (dir_light_2_realtime != null && dir_light_2_lightmapping != null)
		{
			dir_light_2_realtime.light.alreadyLightmapped = true;
			dir_light_2_realtime.SetActive(true);
			dir_light_2_lightmapping.SetActive(false);
		}
	}

	/// <summary>
	/// Forgets the instance. On a full unload, rather than a level reload, it also resets keywords
	/// and globals so no effect stays enabled.
	/// </summary>
	public static void ClearStaticData(bool _level_reload)
	{
		s_instance = null;
		
		if (!_level_reload)
			DisableAllKeywords();
	}

	/// <summary>
	/// Resets every LANVORA keyword, turns full wind off and clears the specular, shadow and ground
	/// reflection globals. UpdateShaderKeywords calls it first, so keywords from a previous quality
	/// level do not carry over.
	/// </summary>
	public static void DisableAllKeywords()
	{
		Shader.DisableKeyword("LANVORA_CLOUDS_ON");
		Shader.DisableKeyword("LANVORA_SPECULAR_ON");
		Shader.DisableKeyword("LANVORA_STREET_REFRACTION_ON");
		Shader.DisableKeyword("LANVORA_STREET_REFLECTION_ON");
		Shader.DisableKeyword("LANVORA_LIGHTNING_ON");
		Shader.DisableKeyword("LANVORA_DOODLE_ON");
		Shader.DisableKeyword("LANVORA_FOG_ON");
		Shader.DisableKeyword("LANVORA_SHADOWS_ON");
		Shader.DisableKeyword("LANVORA_SNOW_ON");
		Shader.DisableKeyword("LANVORA_DISTORTION_ON");

		WindZonesManager.s_full_wind_enabled = false;
		
		Shader.SetGlobalFloat("_SpecularOverbrightGlobal", 0);
		Shader.SetGlobalTexture("_ShadowTextureGlobalLANVORA", null);
		Shader.SetGlobalTexture("_GroundReflectionTex", null);
	}

	/// <summary>
	/// Returns null when no instance is registered.
	/// </summary>
	public static Shader GetFreezeShader()
	{
		return s_instance ? s_instance.freeze_shader : null;
	}
	
	public virtual QualityInfo GetQualityInfo()
	{
		return m_quality_info;
	}

	/// <summary>
	/// Rebuilds all quality-dependent state from m_quality_info; with no QualityInfo, only the
	/// reset runs. The rain, reflection, lightning, shadow and fog_shaders arrays must be assigned,
	/// even if empty, because they are iterated without a null check. Null entries are skipped.
	/// </summary>
	public virtual void UpdateShaderKeywords()
	{
        DisableAllKeywords();

        if (m_quality_info == null)
			return;

		if (m_quality_info.use_specular)
			Shader.EnableKeyword("LANVORA_SPECULAR_ON");
		
		if (m_quality_info.use_clouds)
			Shader.EnableKeyword("LANVORA_CLOUDS_ON");
		
		if (m_quality_info.use_street_refraction)
			Shader.EnableKeyword("LANVORA_STREET_REFRACTION_ON");
		
		for (int i = 0; i < rain_splashes_objects.Length; ++i)
			if (rain_splashes_objects[i])
				rain_splashes_objects[i].SetActive(m_quality_info.use_rain_splashes);
		
		for (int i = 0; i < rain_falling_objects.Length; ++i)
			if (rain_falling_objects[i])
				rain_falling_objects[i].SetActive(m_quality_info.use_rain_falling);
		
		for (int i = 0; i < reflection_objects.Length; ++i)
			if (reflection_objects[i])
				reflection_objects[i].SetActive(m_quality_info.use_street_reflection);
		
		for (int i = 0; i < thunder_lightning_objects.Length; ++i)
			if (thunder_lightning_objects[i])
				thunder_lightning_objects[i].SetActive(m_quality_info.use_thunder_lightning);

		if (m_quality_info.use_street_reflection)
			Shader.EnableKeyword("LANVORA_STREET_REFLECTION_ON");
		
		if (m_quality_info.use_thunder_lightning)
			Shader.EnableKeyword("LANVORA_LIGHTNING_ON");
		
		if (m_quality_info.use_fog)
			Shader.EnableKeyword("LANVORA_FOG_ON");
		
		if (m_quality_info.use_dynamic_shadows)
			Shader.EnableKeyword("LANVORA_SHADOWS_ON");

		if (m_quality_info.use_snow)
			Shader.EnableKeyword("LANVORA_SNOW_ON");

		// Takes the larger screen side, rounds it down to a multiple of 32 and clamps it to
		// 512–2048. For example, 1920 stays 1920, 1334 becomes 1312, and 480 rises to 512.
		int size = Mathf.Max(Screen.height, Screen.width);
		size = Mathf.Clamp(size - size % 32, 512, 2048);

		for (int i = 0; i < dynamic_shadows_objects.Length; ++i)
		{
			if (dynamic_shadows_objects[i])
			{
				dynamic_shadows_objects[i].SetActive(m_quality_info.use_dynamic_shadows);

				// DontRequireReceiver lets children without a SetShadowMapSize handler be skipped
				// without error.
				if (m_quality_info.use_dynamic_shadows)
					dynamic_shadows_objects[i].BroadcastMessage ("SetShadowMapSize", size, SendMessageOptions.DontRequireReceiver);
			}
		}

		if (dynamic_clouds != null)
		{
			for (int i = 0; i < dynamic_clouds.Length; ++i)
				if (dynamic_clouds[i])
					dynamic_clouds[i].SetActive(m_quality_info.use_clouds);
		}

		if (dynamic_fog != null)
		{
			for (int i = 0; i < dynamic_fog.Length; ++i)
				if (dynamic_fog[i])
					dynamic_fog[i].SetActive(m_quality_info.use_fog);
		}

		for (int i = 0; i < fog_shaders.Length; ++i)
			if (fog_shaders[i])
				fog_shaders[i].maximumLOD = !m_quality_info.use_fog ? 450 : 500;

		if (freeze_shader)
		{
			Shader.SetGlobalTexture("_DissolveTex", freeze_texture);
			Shader.SetGlobalTexture("_DissolveBumpMap", freeze_bump);
		}

		// The component's doodle flag decides before the main menu initializes; after that, the
		// globals skin flag decides.
		if ((doodle && !gui_main_menu.s_initialized) || (globals.s_doodle_skin && gui_main_menu.s_initialized))
			Shader.EnableKeyword("LANVORA_DOODLE_ON");

		// The hatch globals are set only when all three textures are assigned; otherwise any
		// earlier values remain.
		if (hatch_0_texture && hatch_1_texture && hatch_fader_texture)
		{
			Shader.SetGlobalTexture("_Hatch0Global", hatch_0_texture);
			Shader.SetGlobalTexture("_Hatch1Global", hatch_1_texture);
			Shader.SetGlobalTexture("_HatchFaderGlobal", hatch_fader_texture);
		}

		Debug.Log ("QualitySettings.maximumLODLevel " + QualitySettings.maximumLODLevel);
		Debug.Log ("QualitySettings.masterTextureLimit " + QualitySettings.masterTextureLimit);

		// The default shader LOD is 1000, or 500 when masterTextureLimit lowers texture
		// resolution. A nonzero shader_lod_n from the QualityInfo overrides both.
		int	shader_lod = 1000;
		if (QualitySettings.masterTextureLimit == 0)
		{
			WindZonesManager.s_full_wind_enabled = false;
		}
		else
		{
			WindZonesManager.s_full_wind_enabled = false;
			shader_lod = 500;
		}


		WindZonesManager.s_full_wind_enabled = true;

		if (m_quality_info.shader_lod_n != 0)
			shader_lod = m_quality_info.shader_lod_n;

		if (IsGLES3())
		{
			DistortionMobileLanvora.s_flamethrower_enabled = false;
			Shader.DisableKeyword("LANVORA_DISTORTION_ON");
		}
		else
		{
			DistortionMobileLanvora.s_flamethrower_enabled = false;
			Shader.DisableKeyword("LANVORA_DISTORTION_ON");
		}

		// Runs only in play mode and only when a main camera exists.
		if (Application.isPlaying) // camera render culling mask
			if (Camera.main != null)
				if (DistortionMobileLanvora.s_flamethrower_enabled)
					Camera.main.cullingMask = Camera.main.cullingMask & ~(1 << 1); // remove distortion layer
				else
					Camera.main.cullingMask = Camera.main.cullingMask | (1 << 1); // add distortion layer

		//		after all do shader_lod limiting
		shader_lod = System.Math.Max(450, shader_lod);

		// The LOD has already been floored at 450, and soft vegetation is on only from 470 up. For
		// example, shader_lod_n 460 gives a global LOD of 460 with soft vegetation off.
		QualitySettings.softVegetation = shader_lod >= 470;
		Shader.globalMaximumLOD = shader_lod;

		ActivateObjectsLODs(m_quality_info.scene_lod);
	}

	/// <summary>
	/// Entry point for quality changes: stores the info first, because UpdateShaderKeywords reads
	/// it from the field.
	/// </summary>
	public virtual void UpdateByQuality(QualityInfo _quality_info)
	{
		m_quality_info = _quality_info;
		UpdateShaderKeywords();
	}

	public virtual void Update()
	{
		if (m_quality_info == null)
            return;

        if (m_quality_info.use_clouds && camera_cloud)
		{
			// Each step adds deltaTime times the shift and wraps. For example, with a shift of
			// 0.5, the offset goes from 0.98 to 0.03 after 0.1 s.
			m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1.0f);
			m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1.0f);

			// Projects world positions through camera_cloud's view matrix, scales them by 0.001
			// times the tiling, then shifts them by the scrolling offset to get cloud UVs.
			Matrix4x4 projection_matrix = 
				Matrix4x4.TRS(new Vector3(m_uv.x, m_uv.y, 0.0f), Quaternion.identity, 
				              clouds_uv_tiling * new Vector3(0.001f,0.001f,0.001f)) * camera_cloud.worldToCameraMatrix
					;

			Shader.SetGlobalMatrix("_CloudProjectionMatrix", projection_matrix);

			// Rotates 90° about X to lay the snow plane flat, then by snow_uv_angle about Z,
			// scales by snow_uv_tiling, and maps through a fixed orthographic box of ±100.
			Matrix4x4 projection_matrix_snow = Matrix4x4.Ortho(-100, 100, 100, -100, 1, 100) *
				Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, snow_uv_angle) * Quaternion.Euler(90, 0, 0), 
			              snow_uv_tiling * Vector3.one)
				;

			Shader.SetGlobalMatrix("_SnowProjectionMatrix", projection_matrix_snow);
			
			Shader.SetGlobalTexture("_SnowTexGlobal", snow_texture);
			Shader.SetGlobalColor("_CloudShadowColorGlogal", clouds_shadow_color);
			Shader.SetGlobalColor("_SunColorGlobal", sun_color);
			Shader.SetGlobalTexture("_CloudTex", clouds_texture);
		}
		else
		{
			// With clouds off, the offset still advances and the projection is still set when a
			// cloud camera exists, but the shadow colour is white instead of clouds_shadow_color.
			m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1.0f);
			m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1.0f);

			if (camera_cloud)
			{
				Matrix4x4 projection_matrix = 
					Matrix4x4.TRS(new Vector3(m_uv.x, m_uv.y, 0.0f), Quaternion.identity, 
					              clouds_uv_tiling * new Vector3(0.001f,0.001f,0.001f)) * camera_cloud.worldToCameraMatrix
						;

				Shader.SetGlobalMatrix("_CloudProjectionMatrix", projection_matrix);
			}

			Shader.SetGlobalColor("_CloudShadowColorGlogal", new Color(1,1,1,1));
			Shader.SetGlobalTexture("_CloudTex", clouds_texture);
		}
		
		if (m_quality_info.use_fog && fog_texture)
		{
			Shader.SetGlobalTexture("_FogTexGlobal", fog_texture);
			Shader.SetGlobalFloat("_FogHeightGlobal", fog_height);
			Shader.SetGlobalColor("_FogColorGlobal", fog_color);
			Shader.SetGlobalVector("_FoxUVOffsetGlobal", fog_shadow_offset);
		}
		
		// Prefers camera_movement's transform, falls back to the main camera, and skips the camera
		// globals when neither exists.
		Transform cam_transform = camera_movement.s_camera_transform ? 
		camera_movement.s_camera_transform 
			: (Camera.main ? Camera.main.transform : null);
		
		if (cam_transform)
		{
			Shader.SetGlobalVector("_LanvoraCameraRight", cam_transform.right);
			Shader.SetGlobalVector("_LanvoraCameraUp", cam_transform.up);
		}

		if (m_last_brdf_global_texture != brdf_global_texture)
		{
			m_last_brdf_global_texture = brdf_global_texture;
			Shader.SetGlobalTexture("_BRDFTex", brdf_global_texture);
		}
	}

	/// <summary>
	/// Does nothing unless debug mode is on and an instance exists. After the QualityInfo draws its
	/// own GUI, keywords are rebuilt so changes apply at once.
	/// </summary>
	public static void OnGuiQualitySettings()
	{
		if (!globals.s_debug || !s_instance)
			return;

		s_instance.GetQualityInfo().OnGuiQualitySettings();
		s_instance.UpdateShaderKeywords();
	}
	
	/// <summary>
	/// Returns the boxed flag when an instance exists; otherwise it returns s_instance itself cast
	/// to object.
	/// </summary>
	public static object VehiclesLightsEnabled()
	{
		return s_instance ? s_instance.vehicles_lights_enabled : (object)s_instance;
	}

	/// <summary>
	/// For example, _lod 0 enables both groups, _lod 1 disables lod_0_objects and enables
	/// lod_0_1_objects, and _lod 2 or more disables both. Null arrays and null entries are skipped.
	/// </summary>
	public virtual void ActivateObjectsLODs(int _lod)
	{
		int	i;
		if (lod_0_objects != null)
			if (_lod == 0)
			{
				for (i = 0 ; i < lod_0_objects.Length ; ++i)
					if (lod_0_objects[i])
						lod_0_objects[i].SetActive(true);
			}
			else
			{
				for (i = 0 ; i < lod_0_objects.Length ; ++i)
					if (lod_0_objects[i])
						lod_0_objects[i].SetActive(false);
			}

		if (lod_0_1_objects != null)
			if (_lod < 2)
			{
				for (i = 0 ; i < lod_0_1_objects.Length ; ++i)
					if (lod_0_1_objects[i])
						lod_0_1_objects[i].SetActive(true);
			}
			else
			{
				for (i = 0 ; i < lod_0_1_objects.Length ; ++i)
					if (lod_0_1_objects[i])
						lod_0_1_objects[i].SetActive(false);
			}
	}

	public static bool IsGLES3()
	{
		return false;
	}
}
