/*
 * Moves the player with momentum by pushing it away from the touch point. Speed grows while the
 * new push agrees with the current motion, and it falls on sharp turns or when no touch is held.
 * Inertia is the last frame's displacement scaled by speed/maxSpeed. Each frame, the push and the
 * inertia are averaged into a heading, the speed is adjusted and the object is eased toward a
 * point speed units along that heading. After that only the yaw is kept and the base class's
 * smooth-follow camera is updated. OnEnable sets rewrite_player_plane and seeds last_pos.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControllerSmashBandits : PlayerControllerBoatBase
{
	private Vector3 direction = Vector3.zero;
	private float speed;

	public int maxSpeed = 100;
	public float maxAngle = 45;
	public float motorTorque = 1;

	private Vector3 last_pos;

	public virtual void OnEnable()
    {
		rewrite_player_plane = true;

        m_transform = this.transform;
        PlayerControllerBoatBase.s_instance = this;
		// Seeding last_pos makes the first frame's inertia zero.
		last_pos = m_transform.position;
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

		bool recieving_input = false;

		Vector3 last_dir = m_transform.forward;
		// Example: speed 50, maxSpeed 100 and a last move of (2,0,0) give an inertia of (1,0,0).
		Vector3 inertia = (m_transform.position-last_pos)*speed/maxSpeed;

		if (PlatformUtils.GetTouchFingerId() != -1)
		{
			already_touched = true;
			recieving_input = true;
			m_screen_pos = PlatformUtils.GetMovingTouchPos();
			
			Ray ray = camera_movement.s_camera.ScreenPointToRay(m_screen_pos);
			Plane plane = new Plane();
			plane.distance = position_y;
			plane.normal = -Vector3.up;
			float distance_to_plane = 0f;
			if(plane.Raycast(ray, out distance_to_plane))
			{
				Vector3 touch_pos = ray.GetPoint(distance_to_plane);
				
				// Points from the touch toward the ship, so a touch behind the ship pushes it
				// forward.
				direction = (m_transform.position - touch_pos).normalized * motorTorque;
				// The facing target takes the unblended push, while the movement direction below
				// is blended with inertia.
				last_dir = direction ;

				// Averaging with inertia bends the heading toward the current motion instead of
				// snapping to the push.
				direction = ((direction  + inertia)/2.0f).normalized;
			}
		}

		float angle = 0;
		// Below a squared length of 0.1 (about 0.32 units) the angle counts as 0, so a ship at
		// rest gets full acceleration.
		if(inertia.sqrMagnitude > 0.1f)
			angle = Vector3.Angle(inertia, direction);
		else
			angle = 0;

		angle = Mathf.Min(maxAngle, angle);
		// The ratio is 1 at 0 degrees and 0 at maxAngle or beyond: with maxAngle 45, an angle of
		// 22.5 gives 0.5 and leaves speed unchanged, an angle of 0 adds 2 per frame, and an angle
		// of 45 takes 2 away.
		float speed_change_ratio = (maxAngle-angle)/maxAngle;

		if(recieving_input)
			speed +=  (speed_change_ratio-0.5f)*4;
		else
			speed -= 1.5f;

		speed = Mathf.Clamp(speed, 0, maxSpeed);

        VelvoNia.Helpers.Logger.LogInfo(speed+" ratio "+speed_change_ratio+" angle "+angle+" inertia "+inertia+" inertia.magnitude "+inertia.magnitude+" m_transform.forward "+m_transform.forward);

		// The target lies speed units along the blended unit direction.
		Vector3 wanted_pos = m_transform.position +  direction*speed;
		
		m_smooth_touch_pos = Vector3.SmoothDamp(new Vector3(m_transform.position.x, position_y, m_transform.position.z), 
		                                        new Vector3(wanted_pos.x, position_y, wanted_pos.z), ref m_screen_speed_smooth, 
		                                        0.5f, 
		                                        0.1f * Screen.height * maxSpeed, Time.unscaledDeltaTime);
		// Captured before the new position is applied, so next frame's inertia is this frame's
		// move.
		last_pos = m_transform.position;
		m_transform.forward = Vector3.Slerp(m_transform.forward, last_dir, m_rot_speed * Time.unscaledDeltaTime);

		m_transform.position = m_smooth_touch_pos;
		// Keeps only the yaw, so the body stays level whatever tilt the blend toward last_dir
		// produced.
		Vector3 rot = new Vector3(0, m_transform.rotation.eulerAngles.y, 0);

		Quaternion q = m_transform.rotation;
		q.eulerAngles = rot;

		m_transform.rotation = q;
		
		if(aim_to_top && canon_trans)
		{
			canon_trans.eulerAngles = new Vector3(canon_trans.eulerAngles.x, 		  0.0f + player_controller.s_perspective_correction_euler_angle_y, canon_trans.eulerAngles.z);
		}

		m_smooth_screen_pos = camera_movement.s_camera.WorldToScreenPoint(m_transform.position);

		UpdateCameraSmoothFollow();
	}
}
