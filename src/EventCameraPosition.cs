using System;
using UnityEngine;

/// <summary>Blends the camera to a position and rotation relative to its travel (camera_movement.StartPositionLerp).</summary>
[Serializable]
public class EventCameraPosition : EventBase
{
	public Vector3 camera_position = Vector3.zero;
	public Vector3 camera_rotation = Vector3.zero;
	/// <summary>0 keeps the default field of view.</summary>
	public float fov = 0;
	public float player_cam_offset_y = 0;
	public float blend_time = 1.0f;
	public bool reset_z_pos = false;
	public bool move_along_camera_dir = false;
	public float airplane_roll_degrees = 0;

	public override void OnRunEvent()
	{
		if (enabled && camera_movement.s_instance)
			camera_movement.s_instance.StartPositionLerp(camera_position, camera_rotation, fov, player_cam_offset_y, blend_time, reset_z_pos, move_along_camera_dir, airplane_roll_degrees);
	}
}
