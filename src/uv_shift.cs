/*
 * Scrolls the main texture offset of the renderer's shared material, continuing from the offset
 * the material had at Start. Because the material is shared, every renderer using it scrolls too;
 * GetUVPos returns the current wrapped offset.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;

    private Vector2 m_uv = Vector2.zero;

    private Renderer m_renderer;

    // Use this for initialization
    public virtual void  Start()
    {
        m_renderer = renderer;
        m_uv = m_renderer.sharedMaterial.mainTextureOffset;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Wraps into [0,1): 0.98 plus 0.016 s times 0.5 gives 0.988.
        m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1);
        m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1);

        m_renderer.sharedMaterial.mainTextureOffset = m_uv;
    }

    public virtual Vector2 GetUVPos()
    {
        return m_uv;
    }
}
