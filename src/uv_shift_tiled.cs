/*
 * Plays a sprite-sheet animation by stepping an offset through a grid of u_tiles by v_tiles
 * frames, on a material or a UITexture's uv rect. Start derives tile sizes and the length of one
 * frame from anim_time, whose sign selects reverse order. Update counts down a frame timer, then
 * advances and wraps the frame and recomputes the offset. It applies the offset every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class uv_shift_tiled : MonoBehaviour
{
    public float anim_time = 1;
    public int u_tiles = 1;
    public int v_tiles = 1;
    public float u_offset;
    public float v_offset;
    public int max_frame;
    public bool use_shared_material = true;
    public bool use_ui_texture;
    public bool ignore_time_scale;

    private float m_u_pos;
    private float m_v_pos;
    private float m_u_tile_shift;
    private float m_v_tile_shift;
    private float m_frame_time;
    private int m_frame = 0;
    private float m_one_frame_time;
    private bool m_reversed;

    private Material m_material;
    private UITexture m_ui_texture;

    public virtual void Start()
    {
        // Tile step sizes: 4 columns give 0.25 per column.
        m_u_tile_shift = 1f / u_tiles;
        m_v_tile_shift = 1f / v_tiles;
        m_reversed = anim_time < 0 ? true : false;
        // anim_time -2 on a 4 by 2 sheet is reversed, with 2/8 = 0.25 s per frame.
        m_one_frame_time = Mathf.Abs(anim_time) / (u_tiles * v_tiles);
        m_frame_time = m_one_frame_time;
        m_frame = 0;
        // Zero means the whole sheet: 4 by 2 gives a last frame of 7.
        if (max_frame == 0)
            max_frame = u_tiles * v_tiles - 1;

        if (use_ui_texture)
        {
            // Without a UITexture on the object, it deactivates itself.
            m_ui_texture = GetComponent(typeof(UITexture)) as UITexture;
            if (!m_ui_texture)
                gameObject.SetActive(false);
        }
        else
            m_material = use_shared_material ? renderer.sharedMaterial : renderer.material;
    }

    public virtual void Update()
    {
        // Unscaled time keeps animating while the game is paused; otherwise a time scale of zero
        // skips the frame, leaving the offset untouched.
        if (ignore_time_scale)
            m_frame_time -= Time.unscaledDeltaTime;
        else
        {
            if (Time.timeScale == 0)
                return;
            m_frame_time -= Time.deltaTime;
        }
        // Adding one frame time back, rather than resetting, carries leftover time over; at most
        // one frame advances per Update.
        if (m_frame_time <= 0)
        {
            m_frame_time += m_one_frame_time;
            m_frame++;
            if (m_frame > max_frame)
                m_frame = 0;
            if (m_reversed)
            {
                // Integer division picks the row. Reversed with max_frame 7, frame 5 maps to index
                // 2 on 4 columns: u offset 0.5, row 0, v offset 1.
                m_u_pos = u_offset + (max_frame - m_frame) % u_tiles * m_u_tile_shift;
                m_v_pos = v_offset + 1f - (max_frame - m_frame) / u_tiles * m_v_tile_shift;
            }
            else
            {
                // On 4 by 2 tiles, frame 5 gives u 1 times 0.25 = 0.25 and row 1, so v = 1 - 0.5 =
                // 0.5, plus the offsets. Until the first frame time elapses, both positions stay
                // at zero.
                m_u_pos = u_offset + m_frame % u_tiles * m_u_tile_shift;
                m_v_pos = v_offset + 1f - m_frame / u_tiles * m_v_tile_shift;
            }
        }
        // Only x and y of the uv rect change, so its size still selects one tile.
        if (m_ui_texture)
        {
            Rect t_uv_rect = m_ui_texture.uvRect;
            t_uv_rect.x = m_u_pos;
            t_uv_rect.y = m_v_pos;
            m_ui_texture.uvRect = t_uv_rect;
        }
        else
            m_material.mainTextureOffset = new Vector2(m_u_pos, m_v_pos);
    }
}
