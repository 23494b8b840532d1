/*
 * Steers a ship that rides a fixed camera_distance ahead of the camera along z and sits at height
 * position_y. Every frame it sets camera_movement.s_speed to maxSpeed. Horizontal drag, measured
 * from where the touch began, builds up side_step, which is clamped to plus or minus
 * max_side_angle. That value serves both as the sideways offset of the target and as the yaw in
 * degrees. Releasing the touch resets side_step to zero so the ship eases back to facing +z. When
 * ship_collider is assigned, the ship is kept inside the middle 90% of the view horizontally.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControllerSkyCombatRel : PlayerControllerBoatBase
{
	private float last_x_touch;
	private float side_step;

	public float max_side_angle = 45f;
	public int maxSpeed = 100;
	public Collider ship_collider;

	private Vector3 forward_direction = Vector3.forward; 

    private bool initialized = false;
	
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

            m_transform.position = camera_movement.s_camera_transform.position + new Vector3(0.0f, position_y, 0.0f);
            m_initialized = true;
        }

		camera_movement.s_speed =  maxSpeed;

		// last_x_touch is taken only when a touch begins, so the drag is always measured from the
		// starting point.
		if(PlatformUtils.GetTouchBegan())
			last_x_touch = PlatformUtils.GetBeganTouchPos().x;

		m_transform.position = new Vector3(m_transform.position.x, position_y, m_transform.position.z);
		
		// Replaces the z just written with the camera's z plus camera_distance, so the ship moves
		// forward with the camera.
		m_transform.position = new Vector3(m_transform.position.x, position_y, camera_movement.s_camera_transform.position.z+camera_distance);

		if (PlatformUtils.GetTouchFingerId() != -1)
		{
			m_screen_pos = PlatformUtils.GetMovingTouchPos();

            {
				bool can_move = true;

                // The offset is added every frame, so holding a finger 10 px right of its start
                // adds 10 per frame and reaches a limit of 45 in five frames.
                side_step += m_screen_pos.x - last_x_touch;
                side_step = Mathf.Clamp(side_step, -max_side_angle, max_side_angle);

				if(can_move)
				{
					// The target lies side_step world units along x from the current position.
					Vector3 wanted_pos = m_transform.position + new Vector3(side_step, 0, 0);

					m_smooth_touch_pos = Vector3.SmoothDamp(new Vector3(m_transform.position.x, position_y, m_transform.position.z), 
					                                        new Vector3(wanted_pos.x, position_y, wanted_pos.z), ref m_screen_speed_smooth, 
					                                        0.5f, 
					                                        0.1f * Screen.height * maxSpeed, Time.unscaledDeltaTime);
					
					m_transform.position = m_smooth_touch_pos;
				}
            }
		}
		else
			side_step = 0;

		// Eases the yaw toward side_step degrees from +z; with side_step 0 (no touch) the ship
		// turns back to +z.
		m_transform.forward = Vector3.Slerp(m_transform.forward, Quaternion.Euler(0, side_step, 0) * Vector3.forward, m_rot_speed * Time.unscaledDeltaTime);

		if(ship_collider)
		{
			// Viewport x runs from 0 at the left edge to 1 at the right; converting back with the
			// same viewport depth moves the ship sideways only.
			Vector3 pos_in_camera_coordinates = camera_movement.s_camera.WorldToViewportPoint(m_transform.position);
			float clampped_value =  pos_in_camera_coordinates.x;
			clampped_value = Mathf.Clamp(clampped_value, 0.05f, 0.95f);

			if(clampped_value != pos_in_camera_coordinates.x)
			{
				pos_in_camera_coordinates.x = clampped_value;
				m_transform.position = camera_movement.s_camera.ViewportToWorldPoint(pos_in_camera_coordinates);
			}
		}

		// Stores the final screen position in the public m_smooth_screen_pos after all clamping.
		m_smooth_screen_pos = camera_movement.s_camera.WorldToScreenPoint(m_transform.position);

		if(aim_to_top && canon_trans)
		{
			canon_trans.eulerAngles = new Vector3(canon_trans.eulerAngles.x, 		  0.0f + player_controller.s_perspective_correction_euler_angle_y, canon_trans.eulerAngles.z);
		}
	}
}
