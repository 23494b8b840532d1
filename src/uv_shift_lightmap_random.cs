/*
 * Scrolls the shared material's _LightMap offset by adding per-frame steps, wrapped into the range
 * 0 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_lightmap_random : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;

    private float m_u_shift;
    private float m_v_shift;

    private Vector2 m_uv_pos = new Vector2(0.0f, 0.0f);

    // Update is called once per frame
    public virtual void Update()
    {       
        // Accumulating deltaTime lets the shift speeds change at runtime without making the offset
        // jump.
        m_uv_pos.x = Mathf.Repeat(m_uv_pos.x + Time.deltaTime * u_shift, 1);
        m_uv_pos.y = Mathf.Repeat(m_uv_pos.y + Time.deltaTime * v_shift, 1);
        renderer.sharedMaterial.SetTextureOffset("_LightMap", m_uv_pos);
    }
}
