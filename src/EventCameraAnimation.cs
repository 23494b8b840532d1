using System;
using UnityEngine;

/// <summary>
/// Plays a camera animation clip on the camera's animated parent (camera_movement.StartAnimation
/// reads these settings); on_anim_end is run with OnRunTrigger when it ends.
/// </summary>
[Serializable]
public class EventCameraAnimation : EventBase
{
	public Animation animation_obj;
	public AnimationClip animation_clip;
	public float animation_speed = 1.0f;
	public float animation_start_time = 0;
	/// <summary>0 plays to the clip's end.</summary>
	public float animation_stop_time = 0;
	public float blend_time_start = 1.0f;
	public float blend_time_end = 1.0f;
	public float bullets_speed_ratio = 1.0f;
	/// <summary>Far clip plane while playing; 0.1 or less keeps the camera's.</summary>
	public float clip_far = 0;
	/// <summary>0 keeps the camera's field of view.</summary>
	public float fov = 0;
	public Vector3 local_position = Vector3.zero;
	public Vector3 local_rotation = Vector3.zero;
	public GameObject on_anim_end;
	public float player_cam_offset_y = 0;
	public float airplane_roll_degrees = 0;
	public bool triggers_enabled = true;
	public WrapMode wrap_mode = WrapMode.Once;

	public override void OnRunEvent()
	{
		if (!enabled || !camera_movement.s_instance)
			return;
		if (!animation_obj && camera_movement.s_camera_transform && camera_movement.s_camera_transform.parent)
			animation_obj = camera_movement.s_camera_transform.parent.animation;
		if (animation_obj && animation_clip)
			camera_movement.s_instance.StartCoroutine(camera_movement.s_instance.StartAnimation(this));
	}
}
