/*
 * Steers the player toward the touch point on the plane y = position_y, but only up to 30 degrees
 * off its current heading, and then hands the camera to the base class's smooth follow. Unlike the
 * arena controller it does not check a finger id. It reads GetMovingTouchPos on every unpaused
 * update and sets already_touched, so the screen indicator switches to the touch-direction mode on
 * the first update. Setup runs once, and nothing in this class resets m_initialized.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControllerCameraFromBack : PlayerControllerBoatBase
{
    public int maxSpeed = 100;
	
    /// <summary>
    /// Registers itself without deactivating any previously registered controller.
    /// </summary>
    public virtual void OnEnable()
    {
        m_transform = this.transform;
        PlayerControllerBoatBase.s_instance = this;
		if(screenPointTexture) NGUITools.SetActive(screenPointTexture.gameObject, showLastTouchPoint);
    }

    public override void UpdateInternal()
	{
		if(Time.timeScale == 0 || player_controller.s_paused) return;
        if(!m_initialized)
        {
            Vector3 pos = player_controller.s_instance.transform.position;
            pos.y = position_y;
            player_controller.s_instance.transform.position = pos;

			player_controller.s_instance.GetActivePlaneModel().gameObject.SetActive(false);
            player_controller.s_instance.SetInvulnerable(false);

			player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();

            m_initialized = true;
        }

        Vector2 pos2 = PlatformUtils.GetMovingTouchPos();
        already_touched = true;

		Ray ray = camera_movement.s_camera.ScreenPointToRay(pos2);
		Plane plane = new Plane();
		plane.distance = position_y;
		plane.normal = -Vector3.up;
		float distance_to_plane = 0f;
		if(plane.Raycast(ray, out distance_to_plane))
		{
			Vector3 touch_pos = ray.GetPoint(distance_to_plane);

            // Vector3.Angle is unsigned (0 to 180), so the side has to come from the cross product
            // below.
            float angle = Vector3.Angle(m_transform.forward, touch_pos - m_transform.position);
            Debug.Log(angle+" "+touch_pos +" "+m_transform.position);
            if(angle > 30)
            {
                Vector3 cross = Vector3.Cross(m_transform.forward, touch_pos - m_transform.position);
                // In Unity's left-handed axes, forward crossed with a point to the right gives
                // positive y, so a positive y turns right (+30) and a negative y turns left (-30).
                if(cross.y < 0)
                    angle = -30;
                else
                    angle = 30;

                // Keeps the target's distance but sets its bearing to exactly 30 degrees off the
                // heading, e.g. a touch 100 units away at 70 degrees right becomes a point 100
                // units away at 30 degrees right.
                touch_pos = m_transform.position + Quaternion.Euler(0, angle, 0) * (m_transform.forward * (touch_pos - m_transform.position).magnitude);
            }

			m_smooth_touch_pos = Vector3.SmoothDamp(new Vector3(m_transform.position.x, position_y, m_transform.position.z), 
			                                        new Vector3(touch_pos.x, position_y, touch_pos.z), ref m_screen_speed_smooth, 
			                                        0.5f, 
			                                        0.1f * Screen.height * maxSpeed, Time.unscaledDeltaTime);

            // Uses the clamped target, so the turn is also limited to the 30-degree cone.
            Vector3 first_d = touch_pos - m_transform.position;
            if(first_d.sqrMagnitude > 0.001f)
            {
                first_d.y = 0;
                first_d.Normalize();

                m_transform.forward = Vector3.Slerp(m_transform.forward, first_d, m_rot_speed * Time.unscaledDeltaTime);
            }

			// The smoothed position was computed from the position before this frame's rotation.
			m_transform.position = m_smooth_touch_pos;
		}
		
		if(aim_to_top && canon_trans)
		{
			canon_trans.eulerAngles = new Vector3(canon_trans.eulerAngles.x, 		  0.0f + player_controller.s_perspective_correction_euler_angle_y, canon_trans.eulerAngles.z);
		}

		// Runs after moving, so the camera follows this frame's position and heading.
		UpdateCameraSmoothFollow();
    }
}
