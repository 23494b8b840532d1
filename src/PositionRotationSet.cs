/*
 * Every LateUpdate, forces chosen axes of this object's world position and Euler rotation to fixed
 * values, after Update code has run for the frame.
 */
using UnityEngine;

[System.Serializable]
public class PositionRotationSet : MonoBehaviour
{
	public Vector3		set_pos = Vector3.zero;
	public Vector3		set_rot = Vector3.zero;
	
	private Transform	m_transform;
	
	public virtual void Start()
	{
		m_transform = transform;
	}

	public virtual void LateUpdate()
	{
		// A zero component means leave that axis alone, so no axis can be pinned to 0; set_pos (0,
		// 5, 0) keeps x and z and forces y to 5.
		if(set_pos.x != 0) { Vector3 position = m_transform.position; position.x = set_pos.x; m_transform.position = position; }
		if(set_pos.y != 0) { Vector3 position = m_transform.position; position.y = set_pos.y; m_transform.position = position; }
		if(set_pos.z != 0) { Vector3 position = m_transform.position; position.z = set_pos.z; m_transform.position = position; }
		if(set_rot.x != 0) { Vector3 euler_angles = m_transform.eulerAngles; euler_angles.x = set_rot.x; m_transform.eulerAngles = euler_angles; }
		if(set_rot.y != 0) { Vector3 euler_angles = m_transform.eulerAngles; euler_angles.y = set_rot.y; m_transform.eulerAngles = euler_angles; }
		if(set_rot.z != 0) { Vector3 euler_angles = m_transform.eulerAngles; euler_angles.z = set_rot.z; m_transform.eulerAngles = euler_angles; }
	}
}
