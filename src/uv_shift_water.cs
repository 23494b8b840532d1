/*
 * Animates two independent UV offsets packed into one Vector4, xy for the first pair and zw for
 * the second, and writes it each frame to _BumpDirection on the renderer's shared material.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_water : MonoBehaviour
{
    public float u1_shift = 0.5f;
    public float v1_shift = 0.5f;

    public float u2_shift = 0.5f;
    public float v2_shift = 0.5f;

    private Vector4 m_uv = Vector4.zero;

    private Renderer m_renderer;

    // Use this for initialization
    public virtual void Start()
    {
        m_renderer = renderer;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Each component wraps into [0,1), so the values stay small however long the game runs.
        m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u1_shift, 1);
        m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v1_shift, 1);
        m_uv.z = Mathf.Repeat(m_uv.z + Time.deltaTime * u2_shift, 1);
        m_uv.w = Mathf.Repeat(m_uv.w + Time.deltaTime * v2_shift, 1);

        m_renderer.sharedMaterial.SetVector("_BumpDirection", m_uv);
    }
}
