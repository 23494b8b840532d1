/*
 * Moves world points along the camera's line of sight onto the surface stored in
 * player_controller.s_player_plane. A point whose sight ray misses that surface keeps its original
 * value. DamageProjectRaycast projects both endpoints of a DamageProjectorInfo and then runs a
 * physics raycast between them. DamageProjectLine only projects, and DamageProjectPoint does the
 * same for a single point.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageProjectorInfo {
	/// <summary>
	/// start_pos and end_pos are both input and output: the projected points overwrite them.
	/// line_length and raycast_hit are filled only by DamageProjectRaycast.
	/// </summary>
	public Vector3 start_pos;
	public Vector3 end_pos;
    public float line_length;
	public RaycastHit raycast_hit;
}

[Serializable]
public class DamageProjector : MonoBehaviour {
	/// <summary>
	/// A shared scratch ray, reused by every call; each method sets its origin and direction before
	/// casting.
	/// </summary>
	[NonSerialized]
	static Ray s_dp_ray;
	
	
	public static bool DamageProjectRaycast(DamageProjectorInfo _dp_info, LayerMask _collision_mask) {
		Vector3 ray_first = _dp_info.start_pos - camera_movement.s_camera_pos;
		ray_first.Normalize();
		
		s_dp_ray.origin = camera_movement.s_camera_pos;
		s_dp_ray.direction = ray_first;
		
		float ray_hit_dist;
		if (player_controller.s_player_plane.Raycast(s_dp_ray, out ray_hit_dist)) _dp_info.start_pos = s_dp_ray.GetPoint(ray_hit_dist);
		
		ray_first = _dp_info.end_pos - camera_movement.s_camera_pos;
		ray_first.Normalize();
		
		s_dp_ray.origin = camera_movement.s_camera_pos;
		s_dp_ray.direction = ray_first;
		
		if (player_controller.s_player_plane.Raycast(s_dp_ray, out ray_hit_dist)) _dp_info.end_pos = s_dp_ray.GetPoint(ray_hit_dist);
		
		Vector3 ray_move_dir = _dp_info.end_pos - _dp_info.start_pos;
        // The length is taken before normalising and caps the physics ray, so equal endpoints give
        // a zero-length test.
        _dp_info.line_length = ray_move_dir.magnitude;
		ray_move_dir.Normalize();
		
		// The LayerMask is cast to its int bitmask for Physics.Raycast.
		return Physics.Raycast(_dp_info.start_pos, ray_move_dir, out _dp_info.raycast_hit, _dp_info.line_length, (int)_collision_mask);
	}
	
	public static void DamageProjectLine(DamageProjectorInfo _dp_info) {
		Vector3 ray_first = _dp_info.start_pos - camera_movement.s_camera_pos;
		ray_first.Normalize();
		
		s_dp_ray.origin = camera_movement.s_camera_pos;
		s_dp_ray.direction = ray_first;
		
		float ray_hit_dist;
		if (player_controller.s_player_plane.Raycast(s_dp_ray, out ray_hit_dist)) _dp_info.start_pos = s_dp_ray.GetPoint(ray_hit_dist);
		
		ray_first = _dp_info.end_pos - camera_movement.s_camera_pos;
		ray_first.Normalize();
		
		s_dp_ray.origin = camera_movement.s_camera_pos;
		s_dp_ray.direction = ray_first;
		
		if (player_controller.s_player_plane.Raycast(s_dp_ray, out ray_hit_dist)) _dp_info.end_pos = s_dp_ray.GetPoint(ray_hit_dist);
	}
	/// <summary>
	/// Returns the projected point, or _pos unchanged when the sight ray misses the surface.
	/// </summary>
	public static Vector3 DamageProjectPoint(Vector3 _pos) {
		s_dp_ray.origin = camera_movement.s_camera_pos;
		s_dp_ray.direction = _pos - camera_movement.s_camera_pos;
		s_dp_ray.direction.Normalize();
		
		float ray_hit_dist;
		if (player_controller.s_player_plane.Raycast(s_dp_ray, out ray_hit_dist)) _pos = s_dp_ray.GetPoint(ray_hit_dist);
		
		return _pos;
	}
	
	public virtual void Main() {}
}
