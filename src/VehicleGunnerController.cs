/*
 * Drives a tail-gunner view that turns the moving touch or mouse position into a clamped screen
 * point and draws the crosshair there. It aims the cannon root at whatever a camera ray through
 * that point hits, and puts the bullet emitter where a camera-to-cannon ray meets the player
 * plane. Start computes a per-platform finger offset, and the first unpaused Update calls
 * PrepareScene once to pick the mode and size the crosshair. TailGunnerActivate switches the
 * global gameplay type, the plane model's visibility and which cannon shoots; with toggle set, its
 * flag gates LateUpdate. The camera is kept 350 units behind the cannon in z and tilted by
 * smoothed touch offsets.
 */
using UnityEngine;


public class VehicleGunnerController : MonoBehaviour
{
	public Transform canon_root;
	public Transform bullet_particler;
	public Transform canon_trans;
	public Transform canon2_trans;
	public GUITexture crosshair_texture;
	public bool animated_camera;
	public Transform camera_trans;
	public Transform cannons_1_models_root;
	public Transform cannons_2_models_root;
	public Transform cross_hair_model_root;
	public Texture selection_texture;
	public Vector3 camera_rot = new Vector3(25.0f, 25.0f, 0.0f);
	public bool plane_visible;
	public bool toggle;
	
	private Vector3 	m_euler_rot;
	private Vector3 	touch_pos = Vector3.zero;
	/// <summary>
	/// Pixels added to the touch y so the crosshair sits above the finger; it stays 0 on
	/// standalone.
	/// </summary>
	private float m_finger_touch_offset_y;
	private Vector3 m_cam_rotation = Vector3.zero;
	private Vector3 m_prev_model_dir = Vector3.forward;
	private Transform m_transform;
	private Camera m_camera;
	private int m_weapon_ix;

	/// <summary>
	/// Shared flag, reset in Start and copied from plane_visible in UpdateGameType; when true,
	/// LateUpdate doubles the touch range around the centre.
	/// </summary>
	public static bool s_plane_visible = false;
	public static int s_tail_gunner_plane_ix = 1;
	public static int s_ground_layer_mask = (1<<26);
	public static int s_raycast_layer_mask = ((1<<0) | (1<<9) | (1<<16) | (1<<17) | (1<<20));
	
	/// <summary>
	/// Makes PrepareScene run exactly once, on the first frame with time running and the game
	/// unpaused.
	/// </summary>
	private bool first_frame = true;
	private float m_start_delay=0.5f;
	private bool m_is_active;
	
	public virtual void Start()
	{
		m_transform = transform;
		m_camera = camera_trans.camera;
		
		if(PlatformUtils.IsiPad())
		{
			// Scales a 64-pixel offset by screen height, e.g. an iPad 1536 pixels high gets 128;
			// Android uses 10% of the height and other non-standalone platforms use the shorter
			// side.
			m_finger_touch_offset_y = 64.0f * PlatformUtils.GetScreenHeight()/768.0f;
		}
		else
		if(PlatformUtils.IsIPhone())
		{
			m_finger_touch_offset_y = 64.0f * PlatformUtils.GetScreenHeight()/480.0f;
		}
		else
		if(PlatformUtils.IsAndroid())
		{
			m_finger_touch_offset_y = PlatformUtils.GetScreenHeight()*0.1f;
		}
		else
		if(!PlatformUtils.IsStandalone())
		{
			m_finger_touch_offset_y = 64.0f * Mathf.Min(PlatformUtils.GetScreenWidth(), PlatformUtils.GetScreenHeight())/768.0f;
		}
		
		s_plane_visible = false;
	}
	public virtual void PrepareScene()
	{
		if(toggle)
		{
		}
		else
		{
			if(s_plane_visible)
				player_controller.s_instance.EnableShooting(false);
			else
				player_controller.s_instance.ActivatePlaneModelForTailGunner(false);
			
			TailGunnerActivate(true);
		}
		
		// The crosshair is 64 pixels at a shorter side of 768 and scales linearly, e.g. 1080 gives
		// 90; the width is then copied from the height so it stays square.
		float crosshair_size = 64.0f * Mathf.Min(PlatformUtils.GetScreenWidth(), PlatformUtils.GetScreenHeight())/768.0f;
		Rect inset = crosshair_texture.pixelInset;
		inset.height =  crosshair_size;
		crosshair_texture.pixelInset = inset;
		inset = crosshair_texture.pixelInset;
		inset.width = crosshair_texture.pixelInset.height;
		crosshair_texture.pixelInset = inset;
		
		// With the position at zero, the inset's x and y act as plain pixel coordinates from the
		// bottom-left corner.
		crosshair_texture.transform.position = Vector3.zero;
		
		if(animated_camera)
		{
			camera_movement.s_camera_transform.animation.Play();
			camera_movement.s_speed = 0;
		}
	}
	/// <summary>
	/// true selects tail-gunner play with the plane model hidden and only the first cannon
	/// shooting; false restores airplane play with the model shown and both cannons stopped.
	/// </summary>
	public virtual void TailGunnerActivate(bool _activate)
	{
		if(_activate)
		{
			globals.s_gameplay_type = (int)eGameplayType.GT_TAIL_GUNNER;
			
			player_controller.s_instance.ActivatePlaneModelForTailGunner(false);
			
			canon_trans.SendMessage("OnEnableShooting");
			canon2_trans.SendMessage("OnDisableShooting");
		}
		else
		{
			globals.s_gameplay_type = (int)eGameplayType.GT_AIRPLANE;
			
			player_controller.s_instance.ActivatePlaneModelForTailGunner(true);
			
			canon_trans.SendMessage("OnDisableShooting");
			canon2_trans.SendMessage("OnDisableShooting");
		}
		m_is_active = _activate;
	}
	/// <summary>
	/// Unless toggle is set, keeps this object only when the selected plane model index equals
	/// s_tail_gunner_plane_ix; otherwise its GameObject is deactivated.
	/// </summary>
	public virtual void UpdateGameType()
	{
		if(toggle)
			return;
		
		if(player_controller.s_plane_model_ix==s_tail_gunner_plane_ix)
		{
			globals.s_gameplay_type = (int)eGameplayType.GT_TAIL_GUNNER;
			s_plane_visible = plane_visible;
		}
		else
			gameObject.SetActive(false);
	}
	
	public virtual void Update()
	{
		if(Time.timeScale!=0 && first_frame && !player_controller.s_paused)
		{
			first_frame=false;
			PrepareScene();
		}
	}
	
	public virtual void LateUpdate()
	{
		if(Time.timeScale==0 || player_controller.s_paused)
			return;
		
		if(toggle)
		{
			// The right mouse button flips gunner mode; while it is off, the rest of the frame is
			// skipped.
			if(Input.GetMouseButtonDown(1))
				TailGunnerActivate(!m_is_active);
			
			if(!m_is_active)
				return;
		}

		if(PlatformUtils.IsStandalone())
			PlatformUtils.UpdateMovingTouch();
		
		if(PlatformUtils.GetTouchBegan())
		{
		}
		
		if(s_plane_visible)
		{
			// With w = max - min, x becomes (x - w/2)*2 + w/2, e.g. min 0, max 1000, x 600 gives
			// 700, and y is doubled; the clamp below then saturates the outer half of the
			// movement.
			touch_pos.x = (PlatformUtils.GetMovingTouchPos().x-(player_controller.s_max_touch_pos_x-player_controller.s_min_touch_pos_x)*0.5f)*2+(player_controller.s_max_touch_pos_x-player_controller.s_min_touch_pos_x)*0.5f;
			touch_pos.y = (PlatformUtils.GetMovingTouchPos().y)*2;
		}
		else
			touch_pos = PlatformUtils.GetMovingTouchPos();
		
		// The offset is added before clamping, so the crosshair never leaves the allowed range.
		touch_pos.y+=m_finger_touch_offset_y;
		
		touch_pos.x = Mathf.Clamp(touch_pos.x, player_controller.s_min_touch_pos_x, player_controller.s_max_touch_pos_x);
		touch_pos.y = Mathf.Clamp(touch_pos.y, 0, player_controller.s_max_touch_pos_y);
		
		// pixelInset is a struct, so each edit is copied out, changed and reassigned; this centres
		// the crosshair on touch_pos.
		Rect inset = crosshair_texture.pixelInset;
		inset.x = touch_pos.x-crosshair_texture.pixelInset.width*0.5f;
		crosshair_texture.pixelInset = inset;
		inset = crosshair_texture.pixelInset;
		inset.y = touch_pos.y-crosshair_texture.pixelInset.height*0.5f;
		crosshair_texture.pixelInset = inset;
		
		if(!camera_movement.s_instance.IsPlayingAnimation())
		{
			// Skipped while a camera animation plays, so the animation is not overridden.
			float tg = canon_root.position.z - 350.0f;
			{
				Vector3 pos = camera_movement.s_camera_transform.position;
				pos.z = tg;
				camera_movement.s_camera_transform.position = pos;
			}
		}		
		
		RaycastHit rayHit = new RaycastHit();
		Ray ray = camera_movement.s_camera_transform.camera.ScreenPointToRay(touch_pos);

		// On a hit within 1500 units, the cannon looks at the hit point raised by 0.1; with no hit
		// it keeps its last rotation.
		if(Physics.Raycast(ray, out rayHit, 1500, s_raycast_layer_mask))
		{
			canon_root.transform.rotation = Quaternion.LookRotation((rayHit.point+new Vector3(0.0f,0.1f,0.0f)-canon_root.transform.position).normalized, Vector3.up);
		}
		
		// The ray is reused to run from the camera through the cannon root, and the emitter goes
		// where it crosses the player plane with yaw-only rotation.
		ray.origin = camera_movement.s_camera_transform.position;

		Vector3 canon_dir = (canon_root.transform.position - ray.origin);
		canon_dir.Normalize();
		ray.direction = canon_dir;
		
		float distance = 0;
		
		if(player_controller.s_player_plane.Raycast(ray, out distance))
		{
			bullet_particler.position = ray.GetPoint(distance);
			bullet_particler.rotation = Quaternion.Euler(0,canon_root.transform.eulerAngles.y,0);
		}
		
		
		// Gives the offset from screen centre, -1 to 1 inside the screen, eased at 5 per second;
		// e.g. width 1000 and x 750 gives 0.5, and y is inverted so touches above centre give a
		// negative value.
		m_euler_rot.y = Mathf.Lerp(m_euler_rot.y, ((touch_pos.x-((float)Screen.width*0.5f))/((float)Screen.width*0.5f)) , Time.deltaTime*5.0f);
		m_euler_rot.x = Mathf.Lerp(m_euler_rot.x, ((((float)Screen.height*0.5f)-touch_pos.y)/((float)Screen.height*0.5f)) , Time.deltaTime*5.0f);
		
		m_euler_rot.z = 0;
		
		// Speed runs from 2 to 27 by the folded angle, e.g. y 90 gives 14.5; the angle wraps
		// within 0-360.
		float rotation_speed = 2 + 25*Mathf.Abs(m_cam_rotation.y<=180.0f?m_cam_rotation.y:m_cam_rotation.y-360.0f)/180.0f;
		
		m_cam_rotation.y = Mathf.Repeat(m_cam_rotation.y + Time.deltaTime*rotation_speed, 360);
		
		// The position is stored before rotating; Rotate is relative, so each angle is scaled by
		// camera_rot, e.g. 0.5 times 25 is 12.5 degrees added to the current rotation.
		camera_movement.s_camera_pos = camera_movement.s_camera_transform.position;
		
		camera_movement.s_camera_transform.Rotate(Vector3.right, m_euler_rot.x*camera_rot.x);
		camera_movement.s_camera_transform.Rotate(Vector3.up, m_euler_rot.y*camera_rot.y);
	}
}
