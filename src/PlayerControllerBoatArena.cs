/*
 * Drives a touch-steered player object in an arena. Each UpdateInternal call, unless time is
 * frozen or the game is paused, pins the object to height position_y. It then turns it toward the
 * point where the current touch meets that horizontal plane and eases it there. Last, it places
 * the camera at a fixed offset that looks at the object. OnEnable registers the object as the
 * shared s_instance and must run first, because UpdateInternal uses the m_transform it sets;
 * OnDisable clears m_initialized so the one-time setup runs again after re-enabling.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControllerBoatArena : PlayerControllerBoatBase
{
    public float			maxSpeed = 1;
    public bool				ableToMove = true;
	
    public virtual void OnEnable()
    {
		// Turns off the previously registered controller's GameObject so one controller remains
		// active; the check against this stops re-enabling from switching itself off.
		if(PlayerControllerBoatBase.s_instance && PlayerControllerBoatBase.s_instance != this) NGUITools.SetActive(PlayerControllerBoatBase.s_instance.gameObject, false);
        m_transform = this.transform;
        PlayerControllerBoatBase.s_instance = this;
		if(screenPointTexture) NGUITools.SetActive(screenPointTexture.gameObject, showLastTouchPoint);
    }
	
    /// <summary>
    /// Only resets m_initialized; the base version, which hides screenPointTexture, is not called
    /// from here.
    /// </summary>
    public override void OnDisable()
    {
        m_initialized = false;
    }

    public override void UpdateInternal()
    {
		// Later steps use unscaledDeltaTime, so this check is what holds the object still while
		// timeScale is zero.
		if(Time.timeScale == 0 || player_controller.s_paused) return;
        // One-time setup: moves the player onto the boat's height, hides its active plane model,
        // turns off its weapons and starts the boat at the camera position raised by position_y.
        if(!m_initialized)
        {
            Vector3 pos = player_controller.s_instance.transform.position;
            pos.y = position_y;
            player_controller.s_instance.transform.position = pos;

			player_controller.s_instance.GetActivePlaneModel().gameObject.SetActive(false);
            player_controller.s_instance.SetInvulnerable(false);

			player_controller.s_instance.GetActivePlaneModel().DeactivateAllWeapons();

            m_transform.position = camera_movement.s_camera_transform.position + new Vector3(0.0f, position_y, 0.0f);
            m_initialized = true;
        }

        // Re-applies the height every frame so the object never leaves the plane.
        m_transform.position = new Vector3(m_transform.position.x, position_y, m_transform.position.z);

		if (PlatformUtils.GetTouchFingerId() != -1)
		{
			Vector2 pos = PlatformUtils.GetMovingTouchPos();

            VelvoNia.Helpers.Logger.LogInfo(pos+"");

			Ray ray = camera_movement.s_camera.ScreenPointToRay(pos);
			// A plane with normal -up and distance position_y holds the points where -y +
			// position_y = 0, that is y == position_y, so the ray hit is the touch projected onto
			// the boat's own height.
			Plane plane = new Plane();
			plane.distance = position_y;
			plane.normal = -Vector3.up;
			float distance_to_plane = 0f;
			if(plane.Raycast(ray, out distance_to_plane))
			{
				Vector3 touch_pos = ray.GetPoint(distance_to_plane);

                Vector3 first_d = touch_pos - m_transform.position;
                // Skips turning when the touch is within about 0.03 units (the square root of
                // 0.001), where normalizing would give an unstable direction.
                if(first_d.sqrMagnitude > 0.001f)
                {
                    first_d.y = 0;
                    first_d.Normalize();

                    // The blend fraction scales with frame time: m_rot_speed 4 at 0.016 s per
                    // frame turns about 6.4% of the remaining angle each frame.
                    m_transform.forward = Vector3.Slerp(m_transform.forward, first_d, m_rot_speed * Time.unscaledDeltaTime);
                }

                if(ableToMove)
                {
					// Eases toward the touch over about 0.5 s, keeping velocity in
					// m_screen_speed_smooth between frames; the speed cap depends on screen size,
					// e.g. a height of 1080 with maxSpeed 1 gives 108 units per second.
					m_smooth_touch_pos = Vector3.SmoothDamp(new Vector3(m_transform.position.x, position_y, m_transform.position.z), 
					                                        new Vector3(touch_pos.x, position_y, touch_pos.z), ref m_screen_speed_smooth, 
					                                        0.5f, 
					                                        0.1f * Screen.height * maxSpeed, Time.unscaledDeltaTime);
					
					m_transform.position = m_smooth_touch_pos;
                }
			}

			if(aim_to_top && canon_trans)
			{
					// Holds the cannon's yaw at the perspective-correction angle whatever the
					// hull's heading.
					canon_trans.eulerAngles = new Vector3(canon_trans.eulerAngles.x, 		  0.0f + player_controller.s_perspective_correction_euler_angle_y, canon_trans.eulerAngles.z);
			}
		}

        player_controller.s_player_pos.y = position_y;
        m_smooth_screen_pos = camera_movement.s_camera.WorldToScreenPoint(m_transform.position);

		// Rigid camera: camera_height above and camera_distance back along world -z (100 and 150
		// by default), with no damping.
		camera_movement.s_camera_transform.position = m_transform.position 
			+ new Vector3(0, camera_height, -camera_distance);
		camera_movement.s_camera_transform.LookAt(m_transform);
    }
}
