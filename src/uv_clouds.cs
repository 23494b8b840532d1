/*
 * Drives global shader state for the scene's weather and lighting effects, in the editor as well
 * as in play. Enabling runs UpdateShaderKeywords, which clears a fixed set of global keywords and
 * then turns back on those whose flags are set. The same step toggles linked effect objects and
 * pushes fog LOD and texture globals, and OnDisable clears the keywords again. UpdateByQuality
 * copies quality flags in and reruns that step. Every frame Update advances a wrapped cloud UV
 * offset and publishes cloud, fog and camera-axis globals.
 */
using System;
using UnityEngine;
using Boo.Lang;

[Serializable]
[ExecuteInEditMode()]
public class uv_clouds : MonoBehaviour
{
    public bool use_specular = true;
    public bool use_clouds = true;
    public bool use_street_refraction;
    public bool use_street_reflection;
    public bool use_thunder_lightning;

    public bool use_rain_splashes;
    public bool use_rain_falling;

    public bool use_fog;

    public GlobalFog global_fog;
    public bool use_global_fog;

    public bool doodle;

    public bool use_unity_lightmaps;

    public Camera camera_cloud;
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;
    public Color clouds_shadow_color = new Color(0.5f, 0.5f, 0.5f);
    public Texture clouds_texture;
    public float clouds_uv_tiling = 1f;
    public Color sun_color = new Color(0.5f, 0.5f, 0.5f);

    public Texture fog_texture;
    public float fog_height;
    public Color fog_color = new Color(0.5f, 0.5f, 0.5f);

    public Shader[] fog_shaders;

    public Shader freeze_shader;
    public Texture freeze_texture;
    public Texture freeze_bump;

    public float specular_overbright;

    public Texture2D hatch_0_texture;
    public Texture2D hatch_1_texture;
    public Texture2D hatch_fader_texture;

    public GameObject[] reflection_objects;

    public GameObject[] rain_splashes_objects;
    public GameObject[] rain_falling_objects;

    /// <summary>
    /// Accumulated cloud scroll offset; Update keeps each component in the range 0 to 1.
    /// </summary>
    private Vector2 m_uv = Vector2.zero;

    [NonSerialized]
    public static uv_clouds s_instance = null;

    /// <summary>
    /// Static access point; if several instances wake, the last Awake wins, and ClearStaticData
    /// sets it back to null.
    /// </summary>
    public virtual void Awake()
    {
        s_instance = this;
    }

    public static void ClearStaticData()
    {
        s_instance = null;
    }

    public virtual void OnEnable()
    {
        UpdateShaderKeywords();

        // Resets the global overbright to zero on every enable; the specular_overbright field is
        // not read here.
        Shader.SetGlobalFloat("_SpecularOverbrightGlobal", 0);
    }

    public virtual void OnDisable()
    {
        DisableAllKeywords();
    }

    /// <summary>
    /// Clears every keyword that UpdateShaderKeywords can enable except LANVORA_SHADOWS_ON.
    /// </summary>
    public virtual void DisableAllKeywords()
    {
        Shader.DisableKeyword("LANVORA_CLOUDS_ON");
        Shader.DisableKeyword("LANVORA_SPECULAR_ON");
        Shader.DisableKeyword("LANVORA_STREET_REFRACTION_ON");
        Shader.DisableKeyword("LANVORA_STREET_REFLECTION_ON");
        Shader.DisableKeyword("LANVORA_LIGHTNING_ON");
        Shader.DisableKeyword("LANVORA_DOODLE_ON");
        Shader.DisableKeyword("LANVORA_FOG_ON");
        Shader.DisableKeyword("LANVORA_UNITY_LM_ON");
    }

    public virtual void UpdateShaderKeywords()
    {
        // Clearing first means a flag that was switched off does not leave its keyword enabled
        // from an earlier call.
        DisableAllKeywords();

        if (use_specular)
            Shader.EnableKeyword("LANVORA_SPECULAR_ON");
        if (use_clouds)
            Shader.EnableKeyword("LANVORA_CLOUDS_ON");
        if (use_street_refraction)
            Shader.EnableKeyword("LANVORA_STREET_REFRACTION_ON");

        // Each reflection object and its children are switched on or off to match the flag; the
        // two rain groups below work the same way.
        for (int i = 0; i < reflection_objects.Length; i++)
            reflection_objects[i].SetActiveRecursively(use_street_reflection);

        for (int i = 0; i < rain_splashes_objects.Length; i++)
            rain_splashes_objects[i].SetActiveRecursively(use_rain_splashes);

        for (int i = 0; i < rain_falling_objects.Length; i++)
            rain_falling_objects[i].SetActiveRecursively(use_rain_falling);

        if (use_street_reflection)
            Shader.EnableKeyword("LANVORA_STREET_REFLECTION_ON");

        if (use_thunder_lightning)
            Shader.EnableKeyword("LANVORA_LIGHTNING_ON");

        if (use_fog)
            Shader.EnableKeyword("LANVORA_FOG_ON");

        // Unity's object test skips this when no fog component is assigned or it has been
        // destroyed.
        if (global_fog)
            global_fog.enabled = use_global_fog;

        // A shader's maximumLOD makes Unity ignore subshaders above it, so fog off (400) drops any
        // subshader with a LOD between 401 and 500.
        for (int i = 0; i < fog_shaders.Length; i++)
            fog_shaders[i].maximumLOD = use_fog ? 500 : 400;

        // The dissolve textures are only published when a freeze shader is assigned, though that
        // shader itself is not used here.
        if (freeze_shader)
        {
            Shader.SetGlobalTexture("_DissolveTex", freeze_texture);
            Shader.SetGlobalTexture("_DissolveBumpMap", freeze_bump);
        }

        // && binds tighter than ||: before the main menu has initialized, the inspector doodle
        // flag decides; afterwards, globals.s_doodle_skin decides.
        if (doodle && !gui_main_menu.s_initialized || globals.s_doodle_skin && gui_main_menu.s_initialized)
            Shader.EnableKeyword("LANVORA_DOODLE_ON");

        // All three hatch textures must be assigned; if any one is missing, none of them is
        // published.
        if (hatch_0_texture && hatch_1_texture && hatch_fader_texture)
        {
            Shader.SetGlobalTexture("_Hatch0Global", hatch_0_texture);
            Shader.SetGlobalTexture("_Hatch1Global", hatch_1_texture);
            Shader.SetGlobalTexture("_HatchFaderGlobal", hatch_fader_texture);
        }

        if (use_unity_lightmaps)
            Shader.EnableKeyword("LANVORA_UNITY_LM_ON");

        // Enabled on every call and left out of DisableAllKeywords, so it stays on after
        // OnDisable.
        Shader.EnableKeyword("LANVORA_SHADOWS_ON");
    }

    /// <summary>
    /// Copies eight flags from the quality info; use_global_fog, doodle and use_unity_lightmaps are
    /// left as they are.
    /// </summary>
    public virtual void UpdateByQuality(QualityInfo _quality_info)
    {
        bool need_update_keywords = false;

        if (use_specular != _quality_info.use_specular)
        {
            use_specular = _quality_info.use_specular;
            need_update_keywords = true;
        }

        if (use_clouds != _quality_info.use_clouds)
        {
            use_clouds = _quality_info.use_clouds;
            need_update_keywords = true;
        }

        if (use_street_refraction != _quality_info.use_street_refraction)
        {
            use_street_refraction = _quality_info.use_street_refraction;
            need_update_keywords = true;
        }

        if (use_street_reflection != _quality_info.use_street_reflection)
        {
            use_street_reflection = _quality_info.use_street_reflection;
            need_update_keywords = true;
        }

        if (use_rain_splashes != _quality_info.use_rain_splashes)
        {
            use_rain_splashes = _quality_info.use_rain_splashes;
            need_update_keywords = true;
        }

        if (use_rain_falling != _quality_info.use_rain_falling)
        {
            use_rain_falling = _quality_info.use_rain_falling;
            need_update_keywords = true;
        }

        if (use_thunder_lightning != _quality_info.use_thunder_lightning)
        {
            use_thunder_lightning = _quality_info.use_thunder_lightning;
            need_update_keywords = true;
        }

        if (use_fog != _quality_info.use_fog)
        {
            use_fog = _quality_info.use_fog;
            need_update_keywords = true;
        }

        // Runs whether or not any flag changed, so each call reapplies the keywords and object
        // activation.
        UpdateShaderKeywords();
    }

    public virtual void Update()
    {
        if (use_clouds && camera_cloud)
        {
            // Mathf.Repeat wraps into [0,1): at x 0.99, deltaTime 0.04 and u_shift 0.5 the sum is
            // 1.01, stored as 0.01.
            m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1);
            m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1);

            // The camera's view transform comes first; its view-space position is then scaled by
            // 0.001 times the tiling and shifted by the scroll offset. With tiling 1, a point 500
            // units to the camera's right gets u 0.5 plus m_uv.x.
            Matrix4x4 t_cloud_matrix = Matrix4x4.TRS(new Vector3(m_uv.x, m_uv.y, 0), Quaternion.identity, clouds_uv_tiling * new Vector3(0.001f, 0.001f, 0.001f)) * camera_cloud.worldToCameraMatrix;
            Shader.SetGlobalMatrix("_CloudProjectionMatrix", t_cloud_matrix);
            Shader.SetGlobalColor("_CloudShadowColorGlogal", clouds_shadow_color);
            Shader.SetGlobalColor("_SunColorGlobal", sun_color);

            Shader.SetGlobalTexture("_CloudTex", clouds_texture);

            // The same scroll offset is published as a wind position, with z and w fixed at 1.
            Shader.SetGlobalVector("_VertexWindPos", new Vector4(m_uv.x, m_uv.y, 1, 1));
        }

        // Fog globals are only pushed while a fog texture is assigned; otherwise the last values
        // published stay in place.
        if (fog_texture)
        {
            Shader.SetGlobalTexture("_FogTexGlobal", fog_texture);
            Shader.SetGlobalFloat("_FogHeightGlobal", fog_height);
            Shader.SetGlobalColor("_FogColorGlobal", fog_color);
        }

        // Prefers the camera_movement transform, falls back to the main camera, and skips the axes
        // when neither exists.
        Transform t_camera = camera_movement.s_camera_transform ? camera_movement.s_camera_transform : Camera.main ? Camera.main.transform : null;
        if (t_camera)
        {
            Shader.SetGlobalVector("_LanvoraCameraRight", t_camera.right);
            Shader.SetGlobalVector("_LanvoraCameraUp", t_camera.up);
        }
    }
}
