/*
 * Every late update, while use_clouds is set and a projector camera is assigned, fits that
 * camera's viewport to the screen orientation. It then publishes the lights texture and a
 * world-to-texture projection matrix as shader globals, in the editor too.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode()]
public class uv_proj_lights : MonoBehaviour
{
    public bool use_specular = true;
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
        if (use_clouds && camera_cloud)
        {
            // The viewport covers a square region of pixels: at 1920 by 1080 landscape, the width
            // fraction is 1080/1920 = 0.5625 at full height.
            if (PlatformUtils.IsLandscape())
                camera_cloud.rect = new Rect(0, 0, Screen.height * 1f / Screen.width, 1);
            else
                camera_cloud.rect = new Rect(0, 0, 1, Screen.width * 1f / Screen.height);

            Shader.SetGlobalTexture("_ProjLightsTexLANVORA", clouds_texture);
            // Rebuilt each call as scale 0.5 plus offset 0.5 on x, y and z, which maps clip-space
            // -1..1 to 0..1.
            texMatrix = Matrix4x4.identity;
            texMatrix[0, 0] = 0.5f;
            texMatrix[1, 1] = 0.5f;
            texMatrix[2, 2] = 0.5f;
            texMatrix[0, 3] = 0.5f;
            texMatrix[1, 3] = 0.5f;
            texMatrix[2, 3] = 0.5f;
            // Matrices apply right to left: world to camera view, then projection to clip space,
            // then to texture space.
            Matrix4x4 t_cloud_matrix = texMatrix * camera_cloud.projectionMatrix * camera_cloud.worldToCameraMatrix;
            Shader.SetGlobalMatrix("_LightsProjectionMatrixLANVORA", t_cloud_matrix);
        }
    }
}
