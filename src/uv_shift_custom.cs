/*
 * Scrolls a named texture's offset on a material, the assigned one or else the renderer's shared
 * material, starting from zero rather than the material's existing offset.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_custom : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;
    public string texture_name = "_MainTex";
    public Material shared_material;

    private Vector2 m_uv = Vector2.zero;

    private Renderer m_renderer;

    // Use this for initialization
    public virtual void Start()
    {
        // An assigned material takes precedence; the renderer is only read when none is set.
        if (!shared_material)
            shared_material = renderer.sharedMaterial;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Each component wraps into [0,1), so the offset never grows without limit.
        m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1);
        m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1);

        shared_material.SetTextureOffset(texture_name, m_uv);
    }

    public virtual Vector2 GetUVPos()
    {
        return m_uv;
    }
}
