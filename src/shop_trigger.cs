/*
 * Moves this object along z relative to the camera through a state machine driven by Update. From
 * state -1 it is placed clip distance ahead of the camera, eases in to camera_distance ahead
 * (state 0), holds there for stay_time_2 seconds (state 1), then eases back out and deactivates
 * itself (states 2 and 3). OnPlayerTriggerEnter pauses the game, restores player health and opens
 * the shop, moving to state 3 so it cannot open twice; OnGameStartShowShop starts directly in that
 * retreat. Survival spawning is off during the approach and hold and is switched back on when they
 * end.
 */
using System;

[Serializable]
public class shop_trigger : UnityEngine.MonoBehaviour
{
    public float camera_distance = 150f;
    public float camera_clip_dist = 200f;
    public float stay_time_2 = 3f;
    private UnityEngine.Transform m_transform;
    private float m_lerp_start_position;
    private int m_state = -1;
    private float m_lerp = 1f;

    public virtual void Awake()
    {
        m_transform = transform;
        // In landscape both distances grow by the same offset, so the gap between them stays the
        // same.
        if (PlatformUtils.IsLandscape())
        {
            camera_distance += camera_movement.s_landscape_z_offset;
            camera_clip_dist += camera_movement.s_landscape_z_offset;
        }
    }

    public virtual void Update()
    {
        // Nothing advances while paused or at zero frame time, so after the shop pauses the game
        // the retreat waits until time runs again.
        if (UnityEngine.Time.deltaTime == 0 || player_controller.s_paused) return;
        // The state blocks are separate ifs, so a state set in one block runs its next block in
        // the same frame.
        if (m_state == -1)
        {
            m_transform.position = new UnityEngine.Vector3(player_controller.cam_start_position.x, player_controller.s_player_height, camera_movement.s_camera_pos.z + camera_clip_dist);
            m_lerp_start_position = m_transform.position.z;
            m_state = 0;
            m_lerp = 1f;
            if (globals.IsSurvival() && GameplaySurvival.s_instance != null) GameplaySurvival.s_instance.SetSpawningEnabled(false);
        }
        if (m_state == 0)
        {
            if (m_lerp > 0)
            {
                // m_lerp runs from 1 down to 0, easing z from the start position to
                // camera_distance ahead of the moving camera; at 0.75 per second that takes about
                // 1.33 seconds.
                float _z = UnityEngine.Mathf.Lerp(camera_movement.s_camera_pos.z + camera_distance, m_lerp_start_position, UnityEngine.Mathf.SmoothStep(0f, 1f, m_lerp));
                UnityEngine.Vector3 _position = m_transform.position;
                _position.z = _z;
                m_transform.position = _position;
                m_lerp -= UnityEngine.Time.deltaTime * 0.75f;
            }
            else
            {
                m_lerp = stay_time_2;
                m_state = 1;
            }
        }
        if (m_state == 1)
        {
            if (m_lerp > 0)
            {
                m_lerp -= UnityEngine.Time.deltaTime;
                // While holding, z tracks the camera so the object keeps a fixed lead.
                float _z = camera_movement.s_camera_pos.z + camera_distance;
                UnityEngine.Vector3 _position = m_transform.position;
                _position.z = _z;
                m_transform.position = _position;
            }
            else
            {
                m_lerp = 1f;
                m_lerp_start_position = m_transform.position.z;
                m_state = 2;
                if (globals.IsSurvival() && GameplaySurvival.s_instance != null) GameplaySurvival.s_instance.SetSpawningEnabled(true);
                // In survival the shop opens on its own once the hold ends.
                if (globals.IsSurvival()) OnPlayerTriggerEnter();
            }
        }
        if (m_state == 2 || m_state == 3)
        {
            if (m_lerp > 0)
            {
                // Eases from where the hold or the shop left it back out to clip distance; at 0.35
                // per second this takes about 2.9 seconds.
                float _z = UnityEngine.Mathf.Lerp(camera_movement.s_camera_pos.z + camera_clip_dist, m_lerp_start_position, UnityEngine.Mathf.SmoothStep(0f, 1f, m_lerp));
                UnityEngine.Vector3 _position = m_transform.position;
                _position.z = _z;
                m_transform.position = _position;
                m_lerp -= UnityEngine.Time.deltaTime * 0.35f;
            }
            else
            {
                // Resetting to -1 means the next activation starts the approach over.
                m_state = -1;
                gameObject.SetActive(false);
            }
        }
    }

    public virtual void OnPlayerTriggerEnter()
    {
        // The state guard blocks a second open once the post-shop retreat in state 3 has begun.
        if (GuiShop.GetInstance() != null && m_state <= 2)
        {
            // A time scale of zero freezes physics and timed motion while the shop is shown.
            UnityEngine.Time.timeScale = 0;
            player_controller.s_paused = true;
            player_controller.PauseMusicAndSounds();
            PlatformUtils.TouchInternalReset();
            m_lerp_start_position = m_transform.position.z;
            m_state = 3;
            m_lerp = 1f;
            player_controller.s_instance.SetFullHealth();
            if (globals.IsSurvival() && GameplaySurvival.s_instance != null) GameplaySurvival.s_instance.SetSpawningEnabled(true);
            GuiShop.GetInstance().gameObject.SetActive(true);
            GuiShop.GetInstance().OnShowShop();
        }
    }

    public virtual void OnGameStartShowShop()
    {
        if (GuiShop.GetInstance() != null)
        {
            // Starts at the hold distance in state 3, skipping approach and hold and only
            // retreating.
            m_transform.position = new UnityEngine.Vector3(player_controller.cam_start_position.x, player_controller.s_player_height, camera_movement.s_camera_pos.z + camera_distance);
            m_lerp_start_position = m_transform.position.z;
            m_state = 3;
            m_lerp = 1f;
        }
    }
}
