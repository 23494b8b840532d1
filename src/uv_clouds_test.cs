/*
 * Renders a shadow map from this object's camera into a square render texture with a replacement
 * shader, then hands that texture and a matching projection to renderers. uv_clouds_test_root
 * calls RenderShadow from a root object's OnWillRenderObject, and calls UpdateInternal on every
 * linked renderer. RenderShadow recreates the texture when the size changes and blocks re-entry
 * while rendering, and OnDisable releases the texture.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_clouds_test : MonoBehaviour
{
    public int shadow_texture_size = 256;
    public Shader replacement_shader;

    private RenderTexture m_shadow_texture = null;

    private int m_old_shadow_texture_size;

    private bool m_inside = false;

    [NonSerialized]
    public static Matrix4x4 s_uv_shift_matrix = Matrix4x4.TRS(new Vector3(0.5f, 0.5f, 0.5f), Quaternion.identity, new Vector3(0.5f, 0.5f, 0.5f));

    private bool m_was_rendered_in_frame;

    // Use this for initialization
	public virtual void  Start () {}
	
	public virtual void  RenderShadow ()
    {
        if (m_was_rendered_in_frame)
            return;

        // RenderWithShader renders objects, which fires their OnWillRenderObject and can call back
        // in here; the flag stops that recursion.
        if (m_inside)
        {
            print("RenderShadow() is rendering wrong layer");
            return;
        }

        m_inside = true;
        // The texture is (re)built when missing or when shadow_texture_size changed; the old one
        // is destroyed first, the new one gets a 16-bit depth buffer, and DontSave keeps it out of
        // saved scenes.
        if (!m_shadow_texture || m_old_shadow_texture_size != shadow_texture_size)
        {
            if (m_shadow_texture)
                DestroyImmediate(m_shadow_texture);
            m_shadow_texture = new RenderTexture(shadow_texture_size, shadow_texture_size, 16);
            m_shadow_texture.name = "__LightmapShadow" + GetInstanceID();
            m_shadow_texture.isPowerOfTwo = true;
            m_shadow_texture.hideFlags = HideFlags.DontSave;
            m_old_shadow_texture_size = shadow_texture_size;

            camera.targetTexture = m_shadow_texture;
        }

        camera.RenderWithShader(replacement_shader, String.Empty);

        m_inside = false;
    }

    public virtual void  UpdateInternal (Renderer _renderer)
    {
        if (!m_shadow_texture)
            return;
        // The chain maps world position to the camera view, then to clip space, then to 0..1
        // texture coordinates; renderer.material gives this renderer its own material instance.
        _renderer.material.SetMatrix("_LightmapProjectionMatrix", s_uv_shift_matrix * camera.projectionMatrix * camera.worldToCameraMatrix);
        if (_renderer.material.HasProperty("_ShadowRenderTextureMy"))
            _renderer.material.SetTexture("_ShadowRenderTextureMy", m_shadow_texture);
    }

    public virtual void  OnDisable()
    {
        if (m_shadow_texture)
        {
            DestroyImmediate(m_shadow_texture);
            m_shadow_texture = null;
            camera.targetTexture = null;
        }
    }

    /// <summary>
    /// Clears the per-frame flag checked at the top of RenderShadow.
    /// </summary>
    public virtual void LateUpdate()
    {
        m_was_rendered_in_frame = false;
    }
}
