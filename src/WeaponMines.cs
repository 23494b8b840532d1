/*
 * Drops a mine from cannon_transform each time the player has moved more than emit_distance since
 * the last drop; enabling resets the reference point to the current position.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponMines : MonoBehaviour
{
	public Transform				cannon_transform;
	public BulletsManager			mine_bullet_mng;
	public float					emit_distance = 10f;
	
	// PRIVATE MEMBERS
	private Vector3					m_player_prev_rel_pos = Vector3.zero;
	
	public virtual void Start()
	{
	}
	
	public virtual void OnEnable()
	{
		InitWeapon();
	}
	
	public virtual void InitWeapon()
	{
		m_player_prev_rel_pos = player_controller.s_player_pos;
	}
	
	public virtual void LateUpdate()
	{
		if (Time.timeScale == 0)
			return;
		
		// The check below uses squared distance, so emit_distance 10 means a squared distance over
		// 100.
		Vector3 rel_player_pos = player_controller.s_player_pos;
		
		// Emit when player move some distance
		if (Vector3.SqrMagnitude(rel_player_pos - m_player_prev_rel_pos) > (emit_distance * emit_distance))
		{
			mine_bullet_mng.EmitBullet(cannon_transform, cannon_transform.position, cannon_transform.rotation);
			m_player_prev_rel_pos = rel_player_pos;
		}
	}
}
