/*
 * Rotates the animated object from the rotation it had at Start to this object's own rotation,
 * eased with SmoothStep over anim_length seconds, then deactivates this game object. StartMovement
 * and InvertMovement restart the timer in opposite directions.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Enumerable = System.Linq.Enumerable;

[Serializable]
public class RotationSlerp : MonoBehaviour
{
	public Transform animated_object;
	
	public float anim_length = 1.0F;
	
	private Quaternion default_start_rot = Quaternion.identity;
	
	private Quaternion start_rot = Quaternion.identity;
	
	private Quaternion end_rot = Quaternion.identity;
	
	private float anim_time;
	
	public virtual void Start()
	{
		if (this.animated_object)
		{
			this.default_start_rot = this.animated_object.rotation;
			this.StartMovement();
		}
		this.anim_time = 0;
	}
	
	public virtual void Update()
	{
		if (this.anim_time < this.anim_length)
		{
			// Example with anim_length 1: at 0.5 seconds SmoothStep gives 0.5, the halfway
			// rotation.
			this.animated_object.rotation = Quaternion.Slerp(this.start_rot, this.end_rot, Mathf.SmoothStep(0, 1.0F, this.anim_time / this.anim_length));
			this.anim_time += Time.deltaTime;
		}
		else
		{
			// Reactivating the object deactivates it again next frame unless StartMovement or
			// InvertMovement reset the timer first.
			this.gameObject.active = false;
		}
	}
	
	public virtual void StartMovement()
	{
		this.anim_time = 0;
		this.start_rot = this.default_start_rot;
		this.end_rot = this.transform.rotation;
	}
	
	public virtual void InvertMovement()
	{
		this.anim_time = 0;
		this.end_rot = this.default_start_rot;
		this.start_rot = this.transform.rotation;
	}
	
	public virtual void Main()
	{
	}
}
