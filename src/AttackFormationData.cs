/*
 * Serializable plain data: a position, rotation, lerp factor, camera-follow flag and time, with no
 * behavior.
 */
using System;
using UnityEngine;

[Serializable]
public class AttackFormationData
{
	public Vector3 position;
	public Quaternion rotation;
	public float smooth_lerp;
	public bool follow_camera;
	public float formation_time;
}
