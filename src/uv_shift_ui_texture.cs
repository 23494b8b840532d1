/*
 * Scrolls the x and y of a UITexture's uv rect on the same object, keeping its width and height;
 * without a UITexture, Start deactivates the object.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_ui_texture : MonoBehaviour
{
    public float u_shift = 0.5f;
    public float v_shift = 0.5f;

    private Vector2 m_uv = Vector2.zero;

    private UITexture m_ui_texture;

    // Use this for initialization
    public virtual void Start()
    {
        m_ui_texture = GetComponent(typeof(UITexture)) as UITexture;
        if (!m_ui_texture)
            gameObject.SetActive(false);
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Each component wraps into [0,1): 0.99 plus 0.02 gives 0.01.
        m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime * u_shift, 1);
        m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime * v_shift, 1);

        // Rect is a struct, so the copy is edited and then assigned back.
        Rect t_uv_rect = m_ui_texture.uvRect;
        t_uv_rect.x = m_uv.x;
        t_uv_rect.y = m_uv.y;
        m_ui_texture.uvRect = t_uv_rect;
    }

    public virtual Vector2 GetUVPos()
    {
        return m_uv;
    }
}
