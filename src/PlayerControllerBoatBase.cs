/*
 * Holds the state and helpers shared by the touch-driven player controllers. This includes the
 * static s_instance that points at the active controller and the plane height position_y. It also
 * holds the smoothing state that subclasses pass by reference to SmoothDamp, and the camera
 * offsets and damping rates. Subclasses set m_transform in OnEnable, override the empty
 * UpdateInternal, and may call UpdateCameraSmoothFollow once they have moved the object.
 * ActivateBomb fires weapons_torpedo only when one is assigned.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControllerBoatBase : MonoBehaviour
{
	public Transform	canon_trans;

	public float		position_y;
	public bool			aim_to_top = true;

	public weapons	weapons_torpedo;
	public bool		affectingCamera = true;

	protected Vector3	m_smooth_touch_pos = Vector3.zero;
	protected Vector2	m_screen_pos = Vector2.zero;

    /// <summary>
    /// Static, so one controller at a time is registered; each subclass's OnEnable overwrites it.
    /// </summary>
    static public PlayerControllerBoatBase s_instance;

    protected bool      m_initialized = false;
	protected Transform m_transform;

	[System.NonSerialized] public Vector3 m_smooth_screen_pos = Vector3.zero;

	/// <summary>
	/// SmoothDamp velocity; it must persist across frames, and resetting it makes the next movement
	/// start from rest.
	/// </summary>
	[System.NonSerialized] public Vector3 m_screen_speed_smooth = Vector3.zero;

	public int camera_distance = 150;
	public int camera_height = 100;
	public float camera_heightDamping = 2.0f;
	public float camera_rotationDamping = 2.0f;

	public UITexture screenPointTexture;
	public bool		showLastTouchPoint = false;

	protected bool already_touched = false;

    public float	m_rot_speed = 4.0f;

	[System.NonSerialized] public bool rewrite_player_plane = false;
	
    public virtual void OnDisable()
    {
		if(screenPointTexture)
			NGUITools.SetActive(screenPointTexture.gameObject, false);
    }

	public virtual void UpdateInternal()
	{
	}

	public virtual void ActivateBomb()
	{
		if(weapons_torpedo)
			weapons_torpedo.OnCannonFire();
	}

	/// <summary>
	/// Needs m_transform set and must run after the object has moved this frame, since the camera
	/// is placed relative to its current position.
	/// </summary>
	protected virtual void UpdateCameraSmoothFollow()
	{
		if(screenPointTexture)
		{
			Vector2 pos = camera_movement.s_camera.WorldToScreenPoint(m_transform.position);
			Vector2 pos2;
			// Before any touch the indicator direction is -up; afterwards it is the unit direction
			// from the object's screen position to the last touch, and the indicator's position is
			// set to that direction times 0.5.
			if(!already_touched)
			   	pos2 = -Vector2.up.normalized;
			else
				pos2 = (m_screen_pos-pos).normalized;

			screenPointTexture.transform.position = pos2*0.5f;
		}
		
		float wantedRotationAngle = m_transform.eulerAngles.y;
		float wantedHeight = m_transform.position.y + camera_height;
		// Damp the rotation around the y-axis
		float currentRotationAngle = camera_movement.s_camera_transform.eulerAngles.y;
		float currentHeight = camera_movement.s_camera_transform.position.y;
		
		// Uses scaled deltaTime: damping 2 at 0.02 s closes 4% of the remaining angle or height
		// gap each frame.
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, camera_rotationDamping * Time.deltaTime);
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, camera_heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		camera_movement.s_camera_transform.position = m_transform.position;
		// Steps back camera_distance along the damped yaw, e.g. yaw 0 and distance 150 places the
		// camera 150 units toward -z from the target.
		camera_movement.s_camera_transform.position -= currentRotation * Vector3.forward * camera_distance;
		
		// Set the height of the camera
		camera_movement.s_camera_transform.position = new Vector3(camera_movement.s_camera_transform.position.x,
		                                          currentHeight,
		                                          camera_movement.s_camera_transform.position.z);
		
		// Always look at the target
		camera_movement.s_camera_transform.LookAt(m_transform);
	}
}
