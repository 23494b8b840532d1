/*
 * Shifts this object's local position by an offset that grows with its parent's speed and decays
 * back toward zero, within per-axis limits. Each LateUpdate does the following in turn: smooth the
 * parent's frame-to-frame velocity, project it onto the parent's forward and right axes, weight it
 * per axis, add it into the offset, damp the offset and clamp it.
 */
using System;
using UnityEngine;

[Serializable]
public class SpeedPositionOffset : MonoBehaviour
{

	public float offset_dumping;

	public Vector3 axis_weight;

	public Vector3 offset_min;

	public Vector3 offset_max;

	private Vector3 m_prev_pos;

	private Vector3 m_offset;

	private Vector3 m_movement_speed;

	private Transform m_parent_transform;

	private Transform m_transform;

	public SpeedPositionOffset()
	{
		offset_dumping = 1f;
		axis_weight = new Vector3(0f, 0f, 1f);
		offset_min = new Vector3(0f, 0f, 0f);
		offset_max = new Vector3(0f, 0f, 50f);
		m_prev_pos = Vector3.zero;
		m_offset = Vector3.zero;
		m_movement_speed = Vector3.zero;
	}

	public virtual void Start()
	{
		m_transform = transform;
		// With no parent the object measures its own movement.
		m_parent_transform = (!m_transform.parent ? m_transform : m_transform.parent);
		m_prev_pos = m_parent_transform.position;
	}

	public virtual void LateUpdate()
	{
		if (Time.deltaTime != 0f)
		{
			// Exponential smoothing: 80% new sample, 20% previous. Frames with zero deltaTime skip
			// it to avoid dividing by zero.
			m_movement_speed = m_movement_speed * 0.2f + 0.8f * (m_parent_transform.position - m_prev_pos) / Time.deltaTime;
		}
		m_prev_pos = m_parent_transform.position;
		Vector3 axis_speed = Vector3.zero;
		if (axis_weight.z != 0f)
		{
			axis_speed.z = Vector3.Dot(m_parent_transform.forward, m_movement_speed);
			// Moving backward gives no z offset; only forward speed pushes it. y is never
			// computed, so the y offset only decays.
			if (!(axis_speed.z >= 0f))
			{
				axis_speed.z = 0f;
			}
		}
		if (axis_weight.x != 0f)
		{
			axis_speed.x = Vector3.Dot(m_parent_transform.right, m_movement_speed);
		}
		axis_speed.Scale(axis_weight);
		m_offset += axis_speed * Time.deltaTime;
		// Exponential decay per frame: with damping 1 and a deltaTime of 0.02, the offset loses 2%
		// each frame.
		m_offset -= offset_dumping * m_offset * Time.deltaTime;
		m_offset.x = Mathf.Clamp(m_offset.x, offset_min.x, offset_max.x);
		m_offset.y = Mathf.Clamp(m_offset.y, offset_min.y, offset_max.y);
		m_offset.z = Mathf.Clamp(m_offset.z, offset_min.z, offset_max.z);
		m_transform.localPosition = m_offset;
	}

	public virtual void Main()
	{
	}
}
