/*
 * Moves the main camera forward along world Z at a set speed and fires level triggers in Z order
 * as the camera passes them. Static fields publish the camera pose and speed, so other scripts
 * read them and also change them. There are three per-frame modes: a sampled animation clip on the
 * camera's parent, a timed blend toward a target pose, and free forward movement. Each mode places
 * the camera from the position it had before player offsets and from s_forced_cam_pos and
 * s_forced_cam_rot. UpdateInternal moves the camera and fires triggers, UpdateCameraPosition then
 * copies the final pose into the statics and moves dependent objects, and OnPreCull adds shake
 * just before rendering. StartAnimation, StartPositionLerp and StartPositionRestoreLerp only set
 * up state, which UpdateInternal then plays out over the following frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
//------------------------------------------------------------------------------

[System.Serializable]
public class camera_movement : MonoBehaviour
{
	/// <summary>
	/// Forward speed in world units per second. Awake copies it into s_speed and s_default_speed,
	/// and also uses it to pull checkpoints back by 0.25 * speed, which is a quarter second of
	/// travel.
	/// </summary>
	public float speed = 1.0f;
	/// <summary>
	/// How far ahead in Z the water light is kept. UpdateCameraPosition also adds
	/// s_landscape_z_offset to this distance.
	/// </summary>
	public float water_light_dist_z = 200.0f;
	/// <summary>
	/// Scaled by the z component of the camera's flattened forward vector to place the shadow
	/// camera ahead when there is no directional light.
	/// </summary>
	public float shadow_camera_dist_z = 200.0f;
	/// <summary>
	/// Places the lights camera ahead in the same way. It is also the far distance of the frustum
	/// sphere fitted for Sunshine shadows.
	/// </summary>
	public float lights_camera_dist_z = 200.0f;
	
	/// <summary>
	/// When true, UpdateCameraFromAspectRatio applies no preset and only works out
	/// s_landscape_z_offset from camera_normal.
	/// </summary>
	public bool keep_current_camera = false;
	public CameraInfo camera_normal;
	public CameraInfo camera_mac;
	/// <summary>
	/// camera_mac is used for any screen type other than portrait and wide mobile. Awake always
	/// passes CST_WideMac in landscape, so camera_mac is the landscape preset here.
	/// </summary>
	public CameraInfo camera_widescreen;
	
	/// <summary>
	/// Kept 200 units ahead of the camera in Z by UpdateCameraPosition.
	/// </summary>
	public Transform rain_particel;
	
	/// <summary>
	/// Trigger transforms sorted by ascending Z, filled by OnResolveTriggers. Awake, UpdateInternal
	/// and the seek methods index it without a null check, so it must be filled before Awake runs.
	/// </summary>
	Transform[] trigger_list;
	
	public Transform water_light_trans = null;
	public GameObject mirror_obj = null;
	public Transform rain_boxes = null;
	
	public Transform shadow_camera_trans = null;
	public Camera shadow_camera_particle = null;
	public Transform lights_camera_trans = null;
	
	public Light dir_light = null;
	
	/// <summary>
	/// UpdateCameraPosition passes only element 0, for both the main and the particle shadow camera
	/// setups.
	/// </summary>
	public SunshineMath.ShadowCameraTemporalData[] cascadeTemporalData = new SunshineMath.ShadowCameraTemporalData[4];

	/// <summary>
	/// Gates trigger firing in UpdateInternal and in SeekTriggers. StartAnimation can turn it off
	/// for the length of a camera animation.
	/// </summary>
	bool m_triggers_enabled = true;
	
	SplineControllerEx m_spline_contr_ex = null;
	/// <summary>
	/// Index of the next trigger to fire. Every trigger below this index has already been fired or
	/// skipped.
	/// </summary>
	int m_trigger_ix = 0;
	Quaternion m_start_rot;
	/// <summary>
	/// Base field of view, recorded after a camera preset is applied. Restore blends and spline
	/// ends return to it.
	/// </summary>
	float m_camera_fov = 60.0f;
	Vector3 m_prev_camera_dir = Vector3.zero;
	Vector3 m_anim_local_position = Vector3.zero;
	Vector3 m_anim_local_rotation = Vector3.zero;
	float m_anim_fov = 0.0f;
	/// <summary>
	/// The blend countdown. A nonzero value means a blend is running. The blend coefficient,
	/// SmoothStep(timer / len), falls from 1 to 0, so the start pose has full weight on the first
	/// frame.
	/// </summary>
	float m_anim_lerp_timer = 0.0f;
	float m_anim_lerp_len = 0.0f;
	float m_anim_start_fov = 0.0f;
	Vector3 m_lerp_start_cam_pos = Vector3.zero;
	Quaternion m_lerp_start_cam_rot = Quaternion.identity;
	Vector3 m_lerp_end_cam_pos = Vector3.zero;
	/// <summary>
	/// Set once an animation has entered its closing blend. It makes UpdateInternal call
	/// UpdateAnimatedCameraLerpToNormal instead of UpdateAnimatedCamera.
	/// </summary>
	bool m_lerp_anim_end = false;
	/// <summary>
	/// Vertical gap between the shadow camera and the main camera, taken in Awake and kept by the
	/// fallback path in UpdateCameraPosition.
	/// </summary>
	float m_shadow_camera_dist_y = 0.0f;
	/// <summary>
	/// Set by StopAnimation. It ends the wait loops in StartAnimation and makes the closing blend
	/// start from m_anim_stop_end_pos.
	/// </summary>
	bool m_anim_stop = false;
	Vector3 m_anim_stop_end_pos = Vector3.zero;
	Camera m_camera = null;
	bool m_move_along_camera_dir = false;
	/// <summary>
	/// Euler-angle shake for the current frame. UpdateInternal clears it, AddShake adds to it, and
	/// OnPreCull applies it.
	/// </summary>
	Vector3 m_shake_frame_sum = Vector3.zero;
	
	float m_animation_time = 0.0f;
	/// <summary>
	/// Zero means no clip is playing, and IsPlayingAnimation returns false. Setting it to zero is
	/// how the update methods end an animation.
	/// </summary>
	float m_animation_stop_time = 0.0f;
	float m_animation_speed = 0.0f;
	/// <summary>
	/// Shared between overlapping StartAnimation coroutines. A new coroutine raises it when
	/// m_inside_camera_anim shows an older one is still running, and the older one clears it as it
	/// exits.
	/// </summary>
	bool m_cancel_prev_anim = false;
	bool m_inside_camera_anim = false;
	
	[System.NonSerialized]
	public static float s_default_speed = 0.0f;
	
	/// <summary>
	/// Target x and y for the camera outside clip animation. Its z is kept as an offset relative to
	/// the track and is 0 for the default pose, which StartPositionLerp and
	/// StartPositionRestoreLerp subtract.
	/// </summary>
	[System.NonSerialized]
	public static Vector3 s_forced_cam_pos = Vector3.zero;
	[System.NonSerialized]
	public static Quaternion s_forced_cam_rot = Quaternion.identity;
	
	[System.NonSerialized]
	public static float s_speed = 8.0f;
	[System.NonSerialized]
	public static Transform s_camera_transform = null;
	[System.NonSerialized]
	public static Camera s_camera = null;
	[System.NonSerialized]
	public static Vector3 s_camera_pos = Vector3.zero;
	[System.NonSerialized]
	public static Vector3 s_camera_pos_without_player_offset = Vector3.zero;
	/// <summary>
	/// Copied from the transform at the end of UpdateInternal and in UpdateCameraPosition. Blends
	/// capture it as their start rotation.
	/// </summary>
	[System.NonSerialized]
	public static Quaternion s_camera_rot_without_tailgunner_offset = Quaternion.identity;
	
	[System.NonSerialized]
	public static Vector3 s_prev_cam_pos = Vector3.zero;
	[System.NonSerialized]
	public static Quaternion s_prev_cam_rot = Quaternion.identity;
	/// <summary>
	/// Together with s_camera_pos_without_player_offset, this gives the per-frame movement returned
	/// by GetFramePositionDelta.
	/// </summary>
	[System.NonSerialized]
	public static Vector3 s_prev_cam_pos_without_offset = Vector3.zero;
	
	/// <summary>
	/// True while a clip or a blend drives the camera. While it is true, UpdateInternal skips the
	/// free forward movement.
	/// </summary>
	[System.NonSerialized]
	public static bool s_spline_cam = false;
	[System.NonSerialized]
	public static bool s_spline_end_to_default = false;
	
	/// <summary>
	/// Only y is written. It holds the smoothed yaw rate in degrees per second while an animation
	/// plays.
	/// </summary>
	[System.NonSerialized]
	public static Vector3 s_camera_rot_speed = Vector3.zero;
	
	[System.NonSerialized]
	public static camera_movement s_instance = null;
	
	/// <summary>
	/// How much further back in Z the landscape preset sits than camera_normal. In landscape it is
	/// the trigger look-ahead distance instead of the fixed 1 used in portrait, and it also pushes
	/// the water light further ahead.
	/// </summary>
	[System.NonSerialized]
	public static float s_landscape_z_offset = 0.0f;
	
	//------------------------------------------------------------------------------
	public virtual void Awake()
	{
		s_instance = this;
		s_camera_transform = transform;
		// The preset has to be applied before the start rotation and the statics below are read
		// from the transform.
		if(PlatformUtils.IsLandscape())
		{
			UpdateCameraFromAspectRatio( eCameraScreenType.CST_WideMac );
		}
		else
		{
			UpdateCameraFromAspectRatio( eCameraScreenType.CST_Portrait );
		}
		m_start_rot = s_camera_transform.rotation;
		m_prev_camera_dir = s_camera_transform.forward;
		s_camera_rot_speed = Vector3.zero;
		s_speed = speed;
		s_default_speed = speed;
		s_camera_pos = s_camera_transform.position;
		s_camera_pos_without_player_offset = s_camera_pos;
		s_camera_rot_without_tailgunner_offset = s_camera_transform.rotation;
		s_spline_cam = false;
		s_spline_end_to_default = false;
		
		// z is zeroed because s_forced_cam_pos.z is an offset, and the default pose has none.
		s_forced_cam_pos = s_camera_pos;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = m_start_rot;
		
		m_trigger_ix = 0;
		m_camera = gameObject.camera;
		s_camera = gameObject.camera;
		
		m_spline_contr_ex = GetComponent(typeof(SplineControllerEx)) as SplineControllerEx;
	
		// Triggers are resolved here only when the debug flag is set. Otherwise trigger_list must
		// already hold them.
		if (globals.s_debug_resolve_triggers_on_start)
			OnResolveTriggers(false);
		
		// Checkpoints are pulled back so they fire a quarter second of travel early. For example,
		// with speed 8 each checkpoint moves 2 units toward the start.
		for (int i = 0; i < trigger_list.Length; i++)
		{
			checkpoint cp = trigger_list[i].GetComponent(typeof(checkpoint)) as checkpoint;
			if (cp)
			{
				trigger_list[i].position = new Vector3(trigger_list[i].position.x, trigger_list[i].position.y, trigger_list[i].position.z - 0.25f * speed);
			}
		}
		
		// The mirror is hidden, and OnPreCull asks it to render its reflection each frame.
		if (mirror_obj && mirror_obj.renderer)
			mirror_obj.renderer.enabled = false;
		
		if (shadow_camera_trans)
		{
			// Forward is flattened onto the XZ plane and normalized, so the shadow camera moves
			// ahead by its z share only. A camera looking straight down flattens to zero,
			// Normalize leaves it zero, and the shadow camera then stays at the camera's Z.
			Vector3 forward = gameObject.transform.forward;
			forward.y = 0;
			forward.Normalize();
			float sz = s_camera_pos.z + forward.z * shadow_camera_dist_z;
			Vector3 shadow_pos = shadow_camera_trans.position;
			shadow_pos.z = sz;
			shadow_camera_trans.position = shadow_pos;
			m_shadow_camera_dist_y = shadow_camera_trans.position.y - s_camera_pos.y;
		}
		
		if (lights_camera_trans)
		{
			Vector3 forward = gameObject.transform.forward;
			forward.y = 0;
			forward.Normalize();
			float sz = s_camera_pos.z + forward.z * lights_camera_dist_z;
			Vector3 lights_pos = lights_camera_trans.position;
			lights_pos.z = sz;
			lights_camera_trans.position = lights_pos;
		}
		
		// Clears layers 27 and 5 from the culling mask and leaves every other bit as it was.
		m_camera.cullingMask = m_camera.cullingMask & ~((1 << 27) | (1 << 5));
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdateInternal()
	{
		// While paused, no pose, previous-frame value, shake sum or trigger changes.
		if (player_controller.s_paused)
			return;
		
		// Cleared every frame, so OnPreCull applies only the shake added since this point.
		m_shake_frame_sum = Vector3.zero;
		
		// The previous pose is saved before any movement so GetFramePositionDelta and other
		// readers can compare the two frames.
		s_prev_cam_pos = s_camera_transform.position;
		s_prev_cam_pos_without_offset = s_camera_pos_without_player_offset;
		s_prev_cam_rot = s_camera_transform.rotation;
		
		// Mode choice: a playing clip goes first, then an active blend, then free movement.
		if (IsPlayingAnimation())
		{
			s_spline_cam = true;
			if (m_lerp_anim_end)
			{
				UpdateAnimatedCameraLerpToNormal();
			}
			else
			{
				UpdateAnimatedCamera();
			}
		}
		else
		if (m_anim_lerp_timer != 0)
		{
			if(globals.s_gameplay_type == (int)eGameplayType.GT_TAIL_GUNNER)
			{
				float new_pos_z = s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed;
				Vector3 new_pos = s_camera_transform.position;
				new_pos.z = new_pos_z;
				s_camera_transform.position = new_pos;
			}
			else
			{
				float new_pos_z = s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed;
				Vector3 new_pos = s_camera_transform.position;
				new_pos.z = new_pos_z;
				s_camera_transform.position = new_pos;
			}
			
	        float forced_pos_y = s_forced_cam_pos.y;
	        Vector3 forced_pos_pos = s_camera_transform.position;
	        forced_pos_pos.y = forced_pos_y;
	        s_camera_transform.position = forced_pos_pos;
	
	        float forced_pos_x = s_forced_cam_pos.x;
	        Vector3 forced_pos_pos2 = s_camera_transform.position;
	        forced_pos_pos2.x = forced_pos_x;
	        s_camera_transform.position = forced_pos_pos2;
			
			s_camera_transform.rotation = s_forced_cam_rot;
			UpdatePositionLerp();
			s_spline_cam = true;
		}
		else
		{
			s_spline_cam = false;
		}
		
		if (s_spline_cam)
		{
		}
		else
		{
			// Free movement along the camera's flattened facing. For example, a flattened forward
			// of (0.6, 0, 0.8) with s_speed 10 and deltaTime 0.1 moves 0.6 in x and 0.8 in z. y
			// stays at the forced height.
			if (m_move_along_camera_dir)
			{
				Vector3 move_dir = s_camera_transform.forward;
				move_dir.y = 0;
				move_dir.Normalize();
				move_dir *= Time.deltaTime * s_speed;
				s_camera_transform.position = new Vector3(s_camera_pos_without_player_offset.x + move_dir.x, s_forced_cam_pos.y, s_camera_pos_without_player_offset.z + move_dir.z);
			}
			else
			if (globals.s_gameplay_type == (int)eGameplayType.GT_TAIL_GUNNER)
				s_camera_transform.position = new Vector3(s_forced_cam_pos.x, s_forced_cam_pos.y, s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed);
			else
				s_camera_transform.position = new Vector3(s_forced_cam_pos.x, s_forced_cam_pos.y, s_camera_pos_without_player_offset.z + Time.deltaTime * s_speed);
			// Rotation is reset to the forced one every free frame, which also removes last
			// frame's shake.
			s_camera_transform.rotation = s_forced_cam_rot;
		}
		
		// Only z goes into s_camera_pos here. Its x and y keep the values UpdateCameraPosition
		// last stored.
		s_camera_pos.z = s_camera_transform.position.z;
		s_camera_pos_without_player_offset = s_camera_transform.position;
		s_camera_rot_without_tailgunner_offset = s_camera_transform.rotation;
		
		// Fires every trigger whose Z is below the camera's Z plus the look-ahead, so several can
		// fire in one frame. For example, with the camera at 100 in portrait, triggers at 99.5 and
		// 100.9 fire and one at 101 waits. Inactive triggers are skipped, but the index still
		// moves past them, so they never fire later.
		while (m_triggers_enabled && m_trigger_ix < trigger_list.Length && trigger_list[m_trigger_ix].position.z < s_camera_pos.z + (PlatformUtils.IsLandscape() ? s_landscape_z_offset : 1))
		{
			if (trigger_list[m_trigger_ix].gameObject.activeInHierarchy)
				trigger_list[m_trigger_ix].gameObject.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
			m_trigger_ix++;
		}
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdateCameraPosition()
	{
		// Copies the whole transform pose into the statics, including any offsets applied after
		// UpdateInternal, and then places the follower objects from it.
		s_camera_pos = s_camera_transform.position;
		s_camera_pos_without_player_offset = s_camera_pos;
		s_camera_rot_without_tailgunner_offset = s_camera_transform.rotation;

		if (rain_particel)
		{
			float particle_new_pos_z = s_camera_pos.z + 200;
			Vector3 particle_new_pos = rain_particel.position;
			particle_new_pos.z = particle_new_pos_z;
			rain_particel.position = particle_new_pos;
		}
		
		if (water_light_trans)
			water_light_trans.position = new Vector3(s_camera_pos.x, water_light_trans.position.y, s_camera_pos.z + water_light_dist_z + s_landscape_z_offset);
		
		if (rain_boxes)
			rain_boxes.rotation = Quaternion.identity;
		
		if (shadow_camera_trans)
		{
			if (dir_light)
			{
				// With a directional light, Sunshine fits the shadow camera to a sphere around the
				// main camera's frustum, from the near plane out to lights_camera_dist_z. The
				// particle shadow camera gets a sphere for half that distance.
				SunshineMath.BoundingSphere bs = SunshineMath.FrustumBoundingSphereBinarySearch(s_camera, s_camera.nearClipPlane, lights_camera_dist_z, true, 0, 0.01f, 20);
				SunshineMath.SetupShadowCamera(dir_light, shadow_camera_trans.camera, s_camera, shadow_camera_trans.camera.nearClipPlane, shadow_camera_trans.camera.farClipPlane, 0, 0, 2048, ref bs, ref cascadeTemporalData[0]);
				
				if (shadow_camera_particle)
				{
					bs = SunshineMath.FrustumBoundingSphereBinarySearch(s_camera, s_camera.nearClipPlane, lights_camera_dist_z * 0.5f, true, 0, 0.01f, 20);
					SunshineMath.SetupShadowCamera(dir_light, shadow_camera_particle, s_camera, shadow_camera_particle.nearClipPlane, shadow_camera_particle.farClipPlane, 0, 0, 2048, ref bs, ref cascadeTemporalData[0]);
				}
			}
			else
			{
				// Without a light, the shadow camera simply follows: it stays ahead by
				// shadow_camera_dist_z along the flattened forward, at the vertical gap recorded
				// in Awake.
				Vector3 forward = gameObject.transform.forward;
				forward.y = 0;
				forward.Normalize();
				float sz = s_camera_pos.z + forward.z * shadow_camera_dist_z;
				Vector3 shadow_pos = shadow_camera_trans.position;
				shadow_pos.z = sz;
				shadow_camera_trans.position = shadow_pos;
				
				float sy = m_shadow_camera_dist_y + s_camera_pos.y;
				Vector3 shadow_trans_pos = shadow_camera_trans.position;
				shadow_trans_pos.y = sy;
				shadow_camera_trans.position = shadow_trans_pos;
			}
		}
		
		if (lights_camera_trans)
		{
			Vector3 forward = gameObject.transform.forward;
			forward.y = 0;
			forward.Normalize();
			float sz = s_camera_pos.z + forward.z * lights_camera_dist_z;
			Vector3 lights_pos = lights_camera_trans.position;
			lights_pos.z = sz;
			lights_camera_trans.position = lights_pos;
		}
	}
	
	//-----------------------------------------------------------------------------
	public virtual void SetDebugPos(float debug_pos)
	{
		// debug_pos is measured from the player's start camera Z. The player is moved by the same
		// amount, keeping its Z relative to the camera from GetRelPos.
		float new_pos_z = debug_pos + player_controller.cam_start_position.z;
		Vector3 new_pos = s_camera_transform.position;
		new_pos.z = new_pos_z;
		s_camera_transform.position = new_pos;
		
		float player_new_pos_z = s_camera_transform.position.z + player_controller.s_instance.GetRelPos().z;
		Vector3 player_new_pos = player_controller.s_player_transform.position;
		player_new_pos.z = player_new_pos_z;
		player_controller.s_player_transform.position = player_new_pos;
		
		// Stores the jumped position as the previous camera position.
		s_prev_cam_pos = s_camera_transform.position;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void StartPositionLerp(Vector3 _camera_position, Vector3 _camera_rotation, float _anim_fov, float _player_cam_offset_y, float _blend_time, bool _reset_z_pos, bool _move_along_camera_dir, float _airplane_roll_degrees)
	{
		// Sets up a blend of both the camera and player_controller's values from the current pose
		// to the given one, over _blend_time seconds. UpdateInternal then plays it through
		// UpdatePositionLerp.
		m_lerp_anim_end = false;
		
		m_move_along_camera_dir = _move_along_camera_dir;
		
		// A fov of 0 means blend back to the base field of view.
		m_anim_fov = _anim_fov == 0 ? m_camera_fov : _anim_fov;
		m_anim_lerp_timer = _blend_time;
		m_anim_lerp_len = _blend_time;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_rot_without_tailgunner_offset;
		
		player_controller.s_lerp_timer = _blend_time;
		player_controller.s_lerp_len = _blend_time;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		player_controller.s_lerp_roll_degrees = _airplane_roll_degrees;
		
		// The target z is the current Z plus the new offset, minus the offset already in effect
		// unless _reset_z_pos is set, so offsets replace each other instead of stacking. For
		// example, with the current Z at 500, a new z of 20 and a previous offset of 5, the target
		// is 515. y gets the same shift from cam_start_position.y as s_forced_cam_pos does below.
		m_lerp_end_cam_pos = _camera_position;
		m_lerp_end_cam_pos.y += player_controller.cam_start_position.y - 130;
		m_lerp_end_cam_pos.z += s_camera_pos_without_player_offset.z;
		if (!_reset_z_pos)
			m_lerp_end_cam_pos.z -= s_forced_cam_pos.z;
		
		// The full vector is kept, so its z becomes the offset in effect for the next call.
		s_forced_cam_pos = _camera_position;
		s_forced_cam_pos.y += player_controller.cam_start_position.y - 130;
		
		s_forced_cam_rot = Quaternion.Euler(_camera_rotation);
		
		// Zero keeps the player's starting camera offset as the end value.
		if (_player_cam_offset_y != 0)
			player_controller.s_lerp_end_player_cam_offset_y = _player_cam_offset_y;
		
		// The player's own blend starts only when a roll is requested.
		if (_airplane_roll_degrees != 0)
			player_controller.s_instance.StartPositionLerp();
	}
	
	//-----------------------------------------------------------------------------
	public virtual void StartPositionRestoreLerp(float _blend_time, float _position_z, float _airplane_roll_degrees)
	{
		// Blends back to the player's start camera pose while keeping pace with the track. The
		// target Z removes the forced offset and applies _position_z instead. For example, at Z
		// 800 with a forced offset of 20 and _position_z 0, the target is 780.
		m_move_along_camera_dir = false;
		m_lerp_anim_end = false;
		
		m_anim_fov = m_camera_fov;
		m_anim_lerp_timer = _blend_time;
		m_anim_lerp_len = _blend_time;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_rot_without_tailgunner_offset;
		m_lerp_end_cam_pos = player_controller.cam_start_position;
		m_lerp_end_cam_pos.z = s_camera_pos_without_player_offset.z + (_position_z - s_forced_cam_pos.z);
		
		player_controller.s_lerp_timer = _blend_time;
		player_controller.s_lerp_len = _blend_time;
		player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
		player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		player_controller.s_lerp_roll_degrees = _airplane_roll_degrees;
		
		s_forced_cam_pos = player_controller.cam_start_position;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = player_controller.cam_start_rotation;
		
		if (_airplane_roll_degrees != 0)
			player_controller.s_instance.StartPositionLerp();
	}
	
	//-----------------------------------------------------------------------------
	public virtual bool IsPlayingAnimation()
	{
		// A clip is playing only if the parent has an Animation with at least one clip and the
		// stop time is nonzero.
		if (!s_camera_transform.parent || !s_camera_transform.parent.animation || s_camera_transform.parent.animation.GetClipCount() == 0 || m_animation_stop_time == 0)
			return false;
		return true;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void StopAnimation(Transform _end_pos_trans)
	{
		// Freezes where the closing blend will start, using the current Z or, when given, the Z of
		// _end_pos_trans.
		m_anim_stop = true;
		m_anim_stop_end_pos = s_camera_pos_without_player_offset;
		if (_end_pos_trans)
			m_anim_stop_end_pos.z = _end_pos_trans.position.z;
	}
	
	//-----------------------------------------------------------------------------
	public virtual IEnumerator StartAnimation(EventCameraAnimation _cam_anim)
	{
		// A coroutine that plays a clip on the camera's parent. It blends in, waits out the clip,
		// blends back to the default pose, and optionally chains to another event or turns
		// triggers back on.
		m_anim_stop = false;
		m_cancel_prev_anim = m_inside_camera_anim;
		m_inside_camera_anim = true;
		
		player_controller.s_instance.ResetPlaneRotation();
		
		if (!_cam_anim.triggers_enabled)
			OnDisableTriggers();
		
		// The clip always goes in under the name anim_1, replacing any earlier one, because the
		// update methods look it up by that name.
		if (_cam_anim.animation_obj.GetClipCount() != 0)
			_cam_anim.animation_obj.RemoveClip("anim_1");
		_cam_anim.animation_obj.AddClip(_cam_anim.animation_clip, "anim_1");
		AnimationState anim_state = _cam_anim.animation_obj["anim_1"];
		anim_state.speed = _cam_anim.animation_speed;
		_cam_anim.animation_obj.wrapMode = _cam_anim.wrap_mode;
		anim_state.weight = 1;
		anim_state.time = _cam_anim.animation_start_time;
		
		player_controller.s_instance.SetBulletsSpeedRatio(_cam_anim.bullets_speed_ratio);
		
		m_animation_time = _cam_anim.animation_start_time;
		m_animation_speed = _cam_anim.animation_speed;
		// A stop time of 0 means the whole clip. Dividing by the clip speed converts clip time to
		// real seconds.
		m_animation_stop_time = _cam_anim.animation_stop_time == 0 ? anim_state.length : _cam_anim.animation_stop_time;
		float _anim_real_time_len = (m_animation_stop_time - _cam_anim.animation_start_time) / _cam_anim.animation_speed;
		// Both blend times are clamped so that start plus end plus one second fits into the clip's
		// real length. For example, a clip running 0 to 10 at speed 2 lasts 5 seconds, so with a
		// requested end of 2 and start of 3, the start becomes 2 and the end stays 2.
		float _blend_time_end = Mathf.Max(0, _cam_anim.blend_time_end);
		float _blend_time_start = Mathf.Clamp(_cam_anim.blend_time_start, 0, Mathf.Max(0, _anim_real_time_len - _blend_time_end - 1));
		_blend_time_end = Mathf.Clamp(_blend_time_end, 0, Mathf.Max(0, _anim_real_time_len - _blend_time_start - 1));
		
		m_lerp_anim_end = false;
		
		m_anim_local_position = _cam_anim.local_position;
		m_anim_local_rotation = _cam_anim.local_rotation;
		// A fov of 0 keeps the current field of view.
		m_anim_fov = _cam_anim.fov == 0 ? m_camera.fieldOfView : _cam_anim.fov;
		m_anim_lerp_timer = _blend_time_start;
		m_anim_lerp_len = _blend_time_start;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_rot_without_tailgunner_offset;
		
		// The original far plane is saved so it can be restored when the clip ends.
		float orig_far_clip_plane = m_camera.farClipPlane;
		if (_cam_anim.clip_far > 0.1f)
			m_camera.farClipPlane = _cam_anim.clip_far;
		
		// The player's camera offset is blended only when the event gives a nonzero one.
		if (_cam_anim.player_cam_offset_y != 0)
		{
			player_controller.s_lerp_timer = _blend_time_start;
			player_controller.s_lerp_len = _blend_time_start;
			player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
			player_controller.s_lerp_end_player_cam_offset_y = _cam_anim.player_cam_offset_y;
			player_controller.s_lerp_roll_degrees = _cam_anim.airplane_roll_degrees;
		}
		
		int frames_cnt = 0;
		
		// Looping and ping-pong clips wait until StopAnimation or a newer animation ends them.
		// Other clips wait their real length minus the closing blend, less 0.1 s. When a newer
		// coroutine raises the cancel flag, this one's frame count is already past 2, so it leaves
		// the loop. The newer one's own low count keeps it waiting.
		if (_cam_anim.wrap_mode == WrapMode.Loop || _cam_anim.wrap_mode == WrapMode.PingPong)
		{
			while (!m_anim_stop && (!m_cancel_prev_anim || frames_cnt <= 2))
			{
				frames_cnt++;
				yield return null;
			}
		}
		else
		{
			float anim_time_wait = Mathf.Max(0, _anim_real_time_len - _blend_time_end - 0.1f);
			while ((anim_time_wait > 0) && !m_anim_stop && (!m_cancel_prev_anim || frames_cnt <= 2))
			{
				anim_time_wait -= Time.deltaTime;
				frames_cnt++;
				yield return null;
			}
		}
		
		// A cancelled coroutine clears the flag and leaves all camera state to the newer one.
		if (m_cancel_prev_anim)
		{
			m_cancel_prev_anim = false;
			yield break;
		}
		
		// Closing blend. If the clip was stopped, it starts from the stop position, and it ends at
		// the default forced pose.
		m_lerp_anim_end = true;
		m_anim_lerp_timer = _blend_time_end;
		m_anim_lerp_len = _blend_time_end;
		m_anim_start_fov = m_camera.fieldOfView;
		m_lerp_start_cam_pos = m_anim_stop ? m_anim_stop_end_pos : s_camera_pos_without_player_offset;
		m_lerp_start_cam_rot = s_camera_rot_without_tailgunner_offset;
		
		s_forced_cam_pos = player_controller.cam_start_position;
		s_forced_cam_pos.z = 0;
		s_forced_cam_rot = player_controller.cam_start_rotation;
		
		if (_cam_anim.clip_far > 0.1f)
			m_camera.farClipPlane = orig_far_clip_plane;
		
		player_controller.s_lerp_timer = _blend_time_end;
		player_controller.s_lerp_len = _blend_time_end;
		player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
		player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		
		player_controller.s_instance.SetBulletsSpeedRatio(1.0f);
		
		bool reenable_triggers = !_cam_anim.triggers_enabled;
		
		// If the follow-up object holds an enabled EventCameraAnimation, m_inside_camera_anim is
		// cleared before the message is sent. A StartAnimation begun by that message then does not
		// raise the cancel flag, and this coroutine exits without touching triggers.
		if (_cam_anim.on_anim_end != null)
		{
			EventCameraAnimation event_anim_component = _cam_anim.on_anim_end.GetComponent(typeof(EventCameraAnimation)) as EventCameraAnimation;
			if (event_anim_component != null && event_anim_component.enabled)
			{
				m_inside_camera_anim = false;
				reenable_triggers = false;
				_cam_anim.on_anim_end.SendMessage("OnRunTrigger", null, SendMessageOptions.DontRequireReceiver);
				yield break;
			}
			else
			{
				_cam_anim.on_anim_end.SendMessage("OnRunTrigger", null, SendMessageOptions.DontRequireReceiver);
			}
			
			// After the message, the closing blend may start from the target a position event just
			// set, or from the stop position for a stop event.
			m_lerp_anim_end = true;
			if (_cam_anim.on_anim_end.GetComponent(typeof(EventCameraPosition)))
				m_lerp_start_cam_pos = m_lerp_end_cam_pos;
			if (_cam_anim.on_anim_end.GetComponent(typeof(EventCameraAnimationStop)))
				m_lerp_start_cam_pos = m_anim_stop_end_pos;
		}
		
		// Triggers turned off by this animation come back only after the closing blend has run
		// out, unless a newer animation cancels first.
		if (reenable_triggers)
		{
			float blend_time_wait = _blend_time_end;
			while ((blend_time_wait > 0) && !m_cancel_prev_anim)
			{
				blend_time_wait -= Time.deltaTime;
				yield return null;
			}
			if (m_cancel_prev_anim)
			{
				m_cancel_prev_anim = false;
				yield break;
			}
			OnEnableTriggers();
		}
		
		m_inside_camera_anim = false;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdateAnimatedCameraLerpToNormal()
	{
		// The clip keeps advancing during the closing blend. A non-looping clip is held at 0.1 s
		// before its stop time so it rests on its last pose.
		m_animation_time += Time.deltaTime * m_animation_speed;
		
		Animation anim_obj = s_camera_transform.parent.animation;
		AnimationState anim_st = anim_obj["anim_1"];
		anim_st.time = anim_obj.wrapMode == WrapMode.Loop || anim_obj.wrapMode == WrapMode.PingPong ? m_animation_time : Mathf.Min(m_animation_stop_time - 0.1f, m_animation_time);
		
		// The state is enabled only for Sample, which poses the transform once at the chosen time
		// without Unity playing the clip on its own.
		anim_st.enabled = true;
		anim_obj.Sample();
		anim_st.enabled = false;
		
		if (m_anim_lerp_timer != 0 && m_anim_lerp_len != 0)
		{
			// The blend's start point moves along the normal path at track speed, using the forced
			// x and y.
			m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
			m_lerp_start_cam_pos.y = s_forced_cam_pos.y;
			m_lerp_start_cam_pos.x = s_forced_cam_pos.x;
			
			// animated values
			Vector3 player_lerp_cam_pos = m_lerp_start_cam_pos;
			Quaternion player_lerp_cam_rot = s_forced_cam_rot;
			
			s_camera_transform.localPosition = m_anim_local_position;
			s_camera_transform.localEulerAngles = m_anim_local_rotation;
			
			m_anim_lerp_timer = Mathf.Max(0, m_anim_lerp_timer - Time.deltaTime);
			// The coefficient falls from 1 to 0. The camera begins fully on the clip pose and ends
			// fully on the normal path, and the field of view moves from its start value to the
			// base field of view.
			float anim_lerp_coef = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
			
			// OVERRIDES THE ANIMATION!!
			//---------------------------------------------------------
			s_camera_transform.position = Vector3.Lerp(player_lerp_cam_pos, s_camera_transform.position, anim_lerp_coef);
			s_camera_transform.rotation = Quaternion.Lerp(player_lerp_cam_rot, s_camera_transform.rotation, anim_lerp_coef);
			
			if (m_anim_fov != 0)
				m_camera.fieldOfView = Mathf.Lerp(m_camera_fov, m_anim_start_fov, anim_lerp_coef);
			//---------------------------------------------------------
			
			if (Time.deltaTime != 0)
			{
				// Signed yaw change, with its sign taken from the cross product's y, turned into
				// degrees per second and averaged with the last rate. For example, 2 degrees in
				// 0.02 s is 100, and with a last rate of 60 the result is 80.
				float new_ang = Vector3.Angle(s_camera_transform.forward, m_prev_camera_dir);
				if (Vector3.Cross(s_camera_transform.forward, m_prev_camera_dir).y < 0)
					new_ang = -new_ang;
				
				s_camera_rot_speed.y = (s_camera_rot_speed.y + new_ang / Time.deltaTime) * 0.5f;
			}
			m_prev_camera_dir = s_camera_transform.forward;
		}
		
		// Once the blend reaches zero, the stop time is cleared so IsPlayingAnimation turns false
		// and free movement takes over.
		if (m_anim_lerp_timer == 0 && IsPlayingAnimation())
			m_animation_stop_time = 0;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdatePositionLerp()
	{
		// Both blend ends advance with the track, so the camera keeps moving forward while it
		// changes pose. With a 2 s blend, after 1 s the timer ratio is 0.5 and SmoothStep gives
		// 0.5, which is halfway.
		if (m_anim_lerp_timer != 0 && m_anim_lerp_len != 0)
		{
			m_anim_lerp_timer = Mathf.Max(0, m_anim_lerp_timer - Time.deltaTime);
			float anim_lerp_coef = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
			
			m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
			m_lerp_end_cam_pos.z += Time.deltaTime * s_speed;
			
			s_camera_transform.position = Vector3.Lerp(m_lerp_end_cam_pos, m_lerp_start_cam_pos, anim_lerp_coef);
			// The current rotation was set to s_forced_cam_rot in UpdateInternal, so this blends
			// from the start rotation to the forced one.
			s_camera_transform.rotation = Quaternion.Lerp(s_camera_transform.rotation, m_lerp_start_cam_rot, anim_lerp_coef);
			
			if (m_anim_fov != 0)
				m_camera.fieldOfView = Mathf.Lerp(m_anim_fov, m_anim_start_fov, anim_lerp_coef);
		}
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdateAnimatedCamera()
	{
		// A frame with zero deltaTime changes nothing.
		if (Time.deltaTime == 0)
			return;
		
		m_animation_time += Time.deltaTime * m_animation_speed;
		// When a non-looping clip reaches its stop time, the stop time is cleared and no pose is
		// sampled, which ends the animation.
		bool stop_anim = s_camera_transform.parent.animation.wrapMode != WrapMode.Loop && s_camera_transform.parent.animation.wrapMode != WrapMode.PingPong && m_animation_time >= m_animation_stop_time;
		if (stop_anim)
			m_animation_stop_time = 0;
		else
		{
			Animation anim_obj = s_camera_transform.parent.animation;
			AnimationState anim_st = anim_obj["anim_1"];
			anim_st.time = m_animation_time;
			anim_st.enabled = true;
			anim_obj.Sample();
			anim_st.enabled = false;
			
			s_camera_transform.localPosition = m_anim_local_position;
			s_camera_transform.localEulerAngles = m_anim_local_rotation;
			
			if (m_anim_lerp_timer != 0 && m_anim_lerp_len != 0)
			{
				m_anim_lerp_timer = Mathf.Max(0, m_anim_lerp_timer - Time.deltaTime);
				float anim_lerp_coef = Mathf.SmoothStep(0, 1, m_anim_lerp_timer / m_anim_lerp_len);
				
				m_lerp_start_cam_pos.z += Time.deltaTime * s_speed;
				
				// Opening blend. The coefficient starts at 1, so the camera begins on the
				// pre-animation pose moving forward and fades into the clip pose.
				s_camera_transform.position = Vector3.Lerp(s_camera_transform.position, m_lerp_start_cam_pos, anim_lerp_coef);
				s_camera_transform.rotation = Quaternion.Lerp(s_camera_transform.rotation, m_lerp_start_cam_rot, anim_lerp_coef);
				
				if (m_anim_fov != 0)
					m_camera.fieldOfView = Mathf.Lerp(m_anim_fov, m_anim_start_fov, anim_lerp_coef);
			}
			
			if (Time.deltaTime != 0)
			{
				float new_ang = Vector3.Angle(s_camera_transform.forward, m_prev_camera_dir);
				if (Vector3.Cross(s_camera_transform.forward, m_prev_camera_dir).y < 0)
					new_ang = -new_ang;
				
				s_camera_rot_speed.y = (s_camera_rot_speed.y + new_ang / Time.deltaTime) * 0.5f;
			}
			m_prev_camera_dir = s_camera_transform.forward;
		}
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnSplineStart()
	{
	    // Hands the camera to the spline with a 4 s player blend. The field-of-view target is
	    // fixed at 47 in landscape and is the base field of view otherwise.
	    s_spline_cam = true;
	
	    player_controller.s_lerp_timer = 4.0f;
	    player_controller.s_lerp_len = 4.0f;
	    player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
	    player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
	    player_controller.s_lerp_start_cam_pos = s_camera_transform.position;
	    player_controller.s_lerp_start_cam_rot = s_camera_transform.rotation;
	    player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
	    player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_player_cam_offset_y;
	    player_controller.s_lerp_start_fov = camera.fieldOfView;
	    player_controller.s_lerp_end_fov = !PlatformUtils.IsLandscape() ? m_camera_fov : 47; // WIDESCREEN FOV MOD		
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnSplineFinished()
	{
	    // A 2 s player blend follows the spline's end. The default pose, offset and field-of-view
	    // targets are reset only when s_spline_end_to_default is set. Otherwise the earlier end
	    // targets stay in place.
	    s_spline_cam = false;
	
	    player_controller.s_lerp_timer = 2.0f;
	    player_controller.s_lerp_len = 2.0f;
	    player_controller.s_lerp_start_player_pos = player_controller.s_player_pos;
	    player_controller.s_lerp_start_player_rot = player_controller.s_player_transform.rotation;
	    player_controller.s_lerp_start_cam_pos = s_camera_transform.position;
	    player_controller.s_lerp_start_cam_rot = s_camera_transform.rotation;
	    player_controller.s_lerp_start_player_cam_offset_y = player_controller.s_player_cam_offset_y;
	
		if (s_spline_end_to_default)
		{
		    player_controller.s_lerp_end_player_cam_offset_y = player_controller.s_start_player_cam_offset_y;
		    s_camera_transform.rotation = player_controller.cam_start_rotation;
		    s_forced_cam_pos = player_controller.cam_start_position;
			s_forced_cam_pos.z = 0;
		    s_forced_cam_rot = player_controller.cam_start_rotation;
		    player_controller.s_lerp_start_fov = camera.fieldOfView;
		    player_controller.s_lerp_end_fov = m_camera_fov;
		}
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnSetWaterLight(GameObject _water_light)
	{
		// Passing null detaches the water light, and UpdateCameraPosition then skips it.
		water_light_trans = _water_light == null ? null : _water_light.transform;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnEnableTriggers()
	{
		m_triggers_enabled = true;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnDisableTriggers()
	{
		m_triggers_enabled = false;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnToggleTriggers()
	{
		m_triggers_enabled = !m_triggers_enabled;
	}
	
	//-----------------------------------------------------------------------------
	public virtual bool GetTriggersEnabled()
	{
		return m_triggers_enabled;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void StartCameraShake(ShakeInfo _shake_info)
	{
		 // Each call runs its own coroutine, and overlapping shakes add up in m_shake_frame_sum.
		 StartCoroutine_Auto(CameraShakeCR(_shake_info));
	}
	//-----------------------------------------------------------------------------
	IEnumerator CameraShakeCR(ShakeInfo _shake_info)
	{
		// Three phases: fade in from 0 to 1, sustain at 1, then fade out from 1 to 0.
		// total_shake_time runs across all three, so the sine waves continue without a jump. A
		// phase of length 0 is skipped, which also avoids dividing by zero.
		float total_shake_time = 0.0f;
		float fade_timer = 0.0f;
		
		while (fade_timer < _shake_info.fade_in_time)
		{
			AddShake(_shake_info, fade_timer / _shake_info.fade_in_time, total_shake_time);
			fade_timer += Time.deltaTime;
			total_shake_time += Time.deltaTime;
			
			yield return null;
		}
		
		fade_timer = 0.0f;
		
		while (fade_timer < _shake_info.sustain_time)
		{
			AddShake(_shake_info, 1.0f, total_shake_time);
			fade_timer += Time.deltaTime;
			total_shake_time += Time.deltaTime;
			
			yield return null;
		}
		
		fade_timer = 0.0f;
		
		while (fade_timer < _shake_info.fade_out_time)
		{
			AddShake(_shake_info, 1.0f - fade_timer / _shake_info.fade_out_time, total_shake_time);
			fade_timer += Time.deltaTime;
			total_shake_time += Time.deltaTime;
			
			yield return null;
		}
	}
	//-----------------------------------------------------------------------------
	void AddShake(ShakeInfo _shake_info, float _fade_value, float _shake_time)
	{
		// Adds a sine per axis, each scaled by its amplitude and the fade. For example, an x
		// amplitude of 2 at 5 Hz and t = 0.05 gives sin(π/2) = 1, which adds 2 degrees at full
		// fade.
		Vector3 freq = _shake_info.frequency * (2 * Mathf.PI * _shake_time);
		m_shake_frame_sum += _fade_value * Vector3.Scale(_shake_info.amplitude, new Vector3(Mathf.Sin(freq.x), Mathf.Sin(freq.y), Mathf.Sin(freq.z)));
	}
	//-----------------------------------------------------------------------------
	public static int TriggerComparer(Transform trA, Transform trB)
	{
		// Ascending Z: when A lies nearer than B, d is positive and the result is -1, so A sorts
		// first.
		float d = trB.position.z - trA.position.z;
		return d < 0 ? 1 : d > 0 ? -1 : 0;
	}
	
	//-----------------------------------------------------------------------------
	public static int OnResolveTriggers(bool _destroy_colliders)
	{
		// Collects layer-19 objects lying beyond the WorldClipper on the Cell-tagged object, sorts
		// them by Z and stores them in the MainCamera's camera_movement. It returns the count, or
		// 0 without changing trigger_list if any required object is missing.
		WorldClipper cell_script = null;
		camera_movement camera_script = null;
		
		VelvoNia.Helpers.Logger.LogInfo("OnResolveTriggers start");

		GameObject[] all_objects = (GameObject[])FindSceneObjectsOfType(typeof(GameObject));
		
		GameObject cell_object = GameObject.FindGameObjectWithTag("Cell");
		if (!cell_object)
		{
			Debug.Log("No world clipper in scene");
			return 0;
		}
		GameObject main_camera = GameObject.FindGameObjectWithTag("MainCamera");
		if (!main_camera)
		{
			Debug.Log("No MainCamera in scene");
			return 0;
		}
		
		cell_script = cell_object.GetComponent(typeof(WorldClipper)) as WorldClipper;
		camera_script = main_camera.GetComponent(typeof(camera_movement)) as camera_movement;
		if (!cell_script)
		{
			Debug.Log("No cell in scene resolved");
			return 0;
		}
		if (!camera_script)
		{
			Debug.Log("No MainCamera script");
			return 0;
		}
		List<Transform> all_triggers = new List<Transform>();
		foreach (GameObject current_object in all_objects)
		{
			if (current_object.layer == 19)
			{
				// check if trigger is ahead of the cell
				if (current_object.transform.position.z > cell_script.transform.position.z)
				{
					// Pinned attack splines and children of a TriggerAnimationLinker are left out.
					attack_spline atk_spline = current_object.GetComponent(typeof(attack_spline)) as attack_spline;
					if (atk_spline && atk_spline.pin_index != -1)
						continue;
					
					if (current_object.transform.parent && current_object.transform.parent.gameObject.GetComponent(typeof(TriggerAnimationLinker)))
						continue;
					
					all_triggers.Add(current_object.transform);
					// Delete Collider Components from all Triggers so that they don't interfere with Ship Collisions and we don't need them anyway.
					if (_destroy_colliders)
						DestroyImmediate(current_object.GetComponent(typeof(BoxCollider)));
				}
			}
		}
		all_triggers.Sort(TriggerComparer);
		camera_script.trigger_list = all_triggers.ToArray();
		all_triggers = null;
		VelvoNia.Helpers.Logger.LogInfo("OnResolveTriggers end");
		return camera_script.trigger_list.Length;
	}
	
	//-----------------------------------------------------------------------------
	public static Vector3 GetFramePositionDelta()
	{
		return s_camera_pos_without_player_offset - s_prev_cam_pos_without_offset;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void OnPreCull()
	{
		// Shake is added after all movement for the frame, just before culling. Sums with a
		// squared length of 0.01 or less, under 0.1 degrees, are ignored.
		if (!player_controller.s_paused && m_shake_frame_sum.sqrMagnitude > 0.01f)
		{
			s_camera_transform.eulerAngles += m_shake_frame_sum;
		}
		
		if (s_camera)
			Shader.SetGlobalMatrix("_Camera2World", s_camera.cameraToWorldMatrix);
		
		if (mirror_obj && mirror_obj.activeInHierarchy)
			mirror_obj.SendMessage("OnRenderReflection");
	}
	
	//-----------------------------------------------------------------------------
	//-----------------------------------------------------------------------------
	public virtual void SeekTrigger(Transform _trigger_trans)
	{
		// If the transform is not in the list, the index stays the same. Otherwise the given
		// trigger and every trigger after it will fire again.
		for (int i = 0; i < trigger_list.Length; i++)
		{
			if (trigger_list[i] == _trigger_trans)
			{
				m_trigger_ix = i;
				break;
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	//-----------------------------------------------------------------------------
	//-----------------------------------------------------------------------------
	public virtual void SeekTriggers(bool _in_pause_menu, int _level_part)
	{
		if (!m_triggers_enabled)
			return;
		
		// In the pause menu, outside tail-gunner play, a jump of more than 5 ahead or more than
		// 0.5 back counts as a seek. A backward jump rescans from index 0. Triggers now behind the
		// camera are skipped without firing.
		if (_in_pause_menu)
		{
			if (globals.s_gameplay_type != (int)eGameplayType.GT_TAIL_GUNNER)
			{
				bool hard_seek = false;
				if (s_camera_transform.position.z - s_camera_pos.z > 5)
					hard_seek = true;
				else
				if (s_camera_pos.z - s_camera_transform.position.z > 0.5f)
				{
					hard_seek = true;
					m_trigger_ix = 0;
				}
					
				if (hard_seek)
				{
					while (m_trigger_ix < trigger_list.Length && trigger_list[m_trigger_ix].position.z < s_camera_transform.position.z + (PlatformUtils.IsLandscape() ? s_landscape_z_offset : 1))
						m_trigger_ix++;
					s_camera_pos.z = s_camera_transform.position.z;
					s_camera_pos_without_player_offset.z = s_camera_pos.z;
				}
			}
		}
		else
		{
			// Otherwise, sets up the level part: triggers that belong to other parts are
			// deactivated, the Z range of the part is found, and play is fast-forwarded to the
			// part's start marker.
			m_trigger_ix = 0;
			_level_part = Mathf.Clamp(_level_part, 1, 100);
			float level_min_z = s_camera_transform.position.z;
			float level_max_z = level_min_z + 1000;
			GameObject current_trigger_obj = null;
			Transform current_trigger_trans = null;
			string level_part_name = "level_part_" + _level_part;
			bool is_level_part_not_first = _level_part > 1;
			Transform level_part_boss_trans = null;
			if (Achievements.HasPlayingEventFlag(EventFlag.EF_BOSS_ONLY))
				level_part_name = "level_part_boss";
			string level_part_start = level_part_name + "_start";
			string level_part_end = level_part_name + "_end";
			for (int i = 0; i < trigger_list.Length; i++)
			{
				current_trigger_obj = trigger_list[i].gameObject;
				current_trigger_trans = trigger_list[i];
				// Names containing level_part_ must match the chosen part exactly.
				if (current_trigger_obj.name.IndexOf("level_part_") != -1)
				{
					if (!NameHasLevelPart(current_trigger_obj.name, level_part_name))
						current_trigger_obj.SetActive(false);
				}
				// Before the start marker of a part after the first, every trigger not in this
				// part is deactivated, whatever its name.
				if (is_level_part_not_first)
				{
					if (current_trigger_obj.name.IndexOf(level_part_start) != -1)
					{
						level_min_z = current_trigger_obj.transform.position.z;
						is_level_part_not_first = false;
					}
					else
					if (!NameHasLevelPart(current_trigger_obj.name, level_part_name))
						current_trigger_obj.SetActive(false);
				}
				else
				if (level_part_boss_trans)
				{
					if (!NameHasLevelPart(current_trigger_obj.name, level_part_name) && current_trigger_trans.parent != level_part_boss_trans)
						current_trigger_obj.SetActive(false);
				}
				else
				if (current_trigger_obj.name.IndexOf(level_part_end) != -1)
					level_part_boss_trans = current_trigger_trans;
			}
			// The range ends at the end marker, or 3000 past the start when there is none. The
			// length passed to BonusManager is at least 1.
			if (level_part_boss_trans)
				level_max_z = level_part_boss_trans.position.z;
			else
				level_max_z = level_min_z + 3000;
			if (BonusManager.s_instance != null && globals.IsArcade())
				BonusManager.s_instance.Init(level_max_z, Mathf.Max(level_max_z - level_min_z, 1));
			if (_level_part > 1)
			{
				// Fires every trigger of this part up to and including its start marker, and moves
				// the camera to the marker's Z. If no start marker exists, the index wraps back to
				// 0.
				while (m_trigger_ix < trigger_list.Length)
				{
					current_trigger_obj = trigger_list[m_trigger_ix].gameObject;
					if (NameHasLevelPart(current_trigger_obj.name, level_part_name))
					{
						if (current_trigger_obj.name.IndexOf(level_part_start) != -1)
						{
							float start_z = current_trigger_obj.transform.position.z;
							Vector3 camera_pos = s_camera_transform.position;
							camera_pos.z = start_z;
							s_camera_transform.position = camera_pos;
							s_camera_pos_without_player_offset.z = s_camera_transform.position.z;
							current_trigger_obj.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
							m_trigger_ix++;
							break;
						}
						
						current_trigger_obj.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
					}
					m_trigger_ix++;
				}
				
				if (m_trigger_ix >= trigger_list.Length)
					m_trigger_ix = 0;
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	// True when the name holds the part name not followed by a further digit.
	private static bool NameHasLevelPart(string _name, string _part_name)
	{
		// For example, with the part name level_part_1, the name enemy_level_part_1_start matches
		// because _ follows, while level_part_12 does not because 2 follows.
		int ix = _name.IndexOf(_part_name);
		while (ix != -1)
		{
			int end = ix + _part_name.Length;
			if (end >= _name.Length || !char.IsDigit(_name[end]))
				return true;
			ix = _name.IndexOf(_part_name, ix + 1);
		}
		return false;
	}
	
	//-----------------------------------------------------------------------------
	public virtual void UpdateCameraFromAspectRatio( eCameraScreenType _camera_screen_type )
	{
		if( keep_current_camera )
		{
			// Only the look-ahead distance is derived here. The camera keeps its current settings.
			s_landscape_z_offset = camera_normal.pos.z - s_camera_transform.position.z;
		}
		else if (_camera_screen_type == eCameraScreenType.CST_Portrait)
		{
			camera_normal.ApplyToCamera(camera);
			s_landscape_z_offset = 0;
		}
		else if (_camera_screen_type == eCameraScreenType.CST_WideMobile)
		{
			camera_widescreen.ApplyToCamera(camera);
			s_landscape_z_offset = camera_normal.pos.z - camera_widescreen.pos.z;
		}
		else
		{
			// The default landscape preset sits 53 units behind camera_normal in Z, so
			// s_landscape_z_offset works out to 53.
			if (camera_mac.use_default)
			{
				CameraInfo cam_mac_temp = new CameraInfo();
				cam_mac_temp.pos = new Vector3(0, 163, camera_normal.pos.z - 53);
				cam_mac_temp.rotation_x = 48;
				cam_mac_temp.FieldOfView = 35;
				cam_mac_temp.clip_near = 20;
				cam_mac_temp.clip_far = camera_mac.clip_far;
				cam_mac_temp.ApplyToCamera(camera);
				s_landscape_z_offset = camera_normal.pos.z - cam_mac_temp.pos.z;
			}
			else
			{
				camera_mac.ApplyToCamera(camera);
				s_landscape_z_offset = camera_normal.pos.z - camera_mac.pos.z;
			}
		}
		
		// The base field of view is taken from whichever preset is now applied, and later blends
		// return to it.
		m_camera_fov = camera.fieldOfView;

	}
}
