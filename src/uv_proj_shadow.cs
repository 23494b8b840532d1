/*
 * Each late update with a camera assigned, fits that camera's viewport to the screen orientation
 * and builds a world-to-texture projection. It publishes the color, texture and matrix as shadow
 * globals. When use_clouds is set, it also writes the same values into the cloud globals that
 * uv_clouds sets in Update; LateUpdate runs after all Updates, so these values are the ones in
 * place for rendering that frame.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode()]
public class uv_proj_shadow : MonoBehaviour
{
    public bool use_clouds = true;

    public Camera camera_cloud;
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;
    public Color clouds_shadow_color = new Color(0.5f, 0.5f, 0.5f);
    public Texture clouds_texture;
    public float clouds_shadow = 0.5f;
    public float clouds_uv_tiling = 1f;
    public float specular_overbright;

    private Vector2 m_uv = Vector2.zero;

    private Matrix4x4 texMatrix = Matrix4x4.identity;	// This just adds a 0.5 offset so the projected texture is centered correctly

    // Update is called once per frame
    public virtual void  LateUpdate()
    {
        if (!camera_cloud)
            return;
        
        // Keeps the viewport square in pixels: a landscape 1920 by 1080 screen gives a width of
        // 0.5625 at full height.
        if (PlatformUtils.IsLandscape())
            camera_cloud.rect = new Rect(0, 0, Screen.height * 1f / Screen.width, 1);
        else
            camera_cloud.rect = new Rect(0, 0, 1, Screen.width * 1f / Screen.height);

        // Scale 0.5 and offset 0.5 map clip-space -1..1 to texture coordinates 0..1.
        texMatrix = Matrix4x4.identity;
        texMatrix[0, 0] = 0.5f;
        texMatrix[1, 1] = 0.5f;
        texMatrix[2, 2] = 0.5f;
        texMatrix[0, 3] = 0.5f;
        texMatrix[1, 3] = 0.5f;
        texMatrix[2, 3] = 0.5f;
        Matrix4x4 t_cloud_matrix = texMatrix * camera_cloud.projectionMatrix * camera_cloud.worldToCameraMatrix;

        Shader.SetGlobalColor("_ShadowColorGlobalLANVORA", clouds_shadow_color);
        Shader.SetGlobalTexture("_ShadowTextureGlobalLANVORA", clouds_texture);
        Shader.SetGlobalMatrix("_ShadowMatrixGlobalLANVORA", t_cloud_matrix);

        // Unlike uv_proj_lights, the shadow globals above are published even when use_clouds is
        // off.
        if (use_clouds)
        {
            Shader.SetGlobalColor("_CloudShadowColorGlogal", clouds_shadow_color);
            Shader.SetGlobalTexture("_CloudTex", clouds_texture);
            Shader.SetGlobalMatrix("_CloudProjectionMatrix", t_cloud_matrix);
        }
    }
}
