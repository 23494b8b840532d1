using System;
using UnityEngine;

/// <summary>
/// Settings for attackers that fly in front of the moving camera: where they start, how long the
/// lerp in and the stay take, and where they leave to. Distances are along z from the camera.
/// </summary>
[Serializable]
public class FollowCamera : MonoBehaviour
{
	public float follow_camera_start_dist = 200.0f;
	public float follow_camera_start_dist_x = 0;
	public float follow_camera_start_dist_y = 0;
	public float follow_camera_dist = 0;
	public float follow_camera_end_dist = -100.0f;
	public float follow_camera_end_dist_x = 0;
	public float follow_camera_end_dist_y = 0;
	public float follow_lerp_time = 2.0f;
	public float follow_camera_stay_time = 10.0f;
	public Vector3 wide_start_offset = Vector3.zero;
	public Vector3 wide_end_offset = Vector3.zero;

	Vector3 m_attack_offset = Vector3.zero;

	public virtual void SetAttackOffset(Vector3 _attack_offset) { m_attack_offset = _attack_offset; }
	public virtual Vector3 GetAttackOffset() { return m_attack_offset; }
}
