/*
 * Stretches this object along its local x axis to reach a target: it points its right axis at the
 * target and sets x scale to distance times scale_ratio, e.g. 100 units gives 0.54.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class ScaleToTarget : MonoBehaviour
{
	public Transform target;
	
	public bool target_player;
	
	public float scale_ratio = 0.0054F;
	
	private Transform m_transform;
	
	private Vector3 m_prev_target_vector = Vector3.zero;
	
	public virtual void Awake()
	{
		this.m_transform = this.transform;
		if (this.target_player)
		{
			// The player transform is read only once here, so a player assigned later is not
			// picked up.
			this.target = player_controller.s_player_transform;
		}
	}
	
	public virtual void LateUpdate()
	{
		if (!this.target)
		{
			return;
		}
		Vector3 target_vector = this.target.position - this.m_transform.position;
		// Skips work unless the offset moved by at least 0.1 units (0.01 squared).
		if ((target_vector - this.m_prev_target_vector).sqrMagnitude >= 0.0100F)
		{
			this.m_prev_target_vector = target_vector;
			this.m_transform.right = target_vector.normalized;
			Vector3 localScale = this.m_transform.localScale;
			localScale.x = target_vector.magnitude * this.scale_ratio;
			this.m_transform.localScale = localScale;
		}
	}
	
	public virtual void Main()
	{
	}
}
