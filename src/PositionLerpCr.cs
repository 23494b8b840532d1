/*
 * Moves and/or rotates animated_object from its current pose to this component's transform, or
 * back to the pose recorded in Awake, inside a coroutine that runs for anim_length seconds of
 * unpaused time. StartMovement and InvertMovement set start and end, reset anim_time and launch
 * the coroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PositionLerpCr : MonoBehaviour
{
	public Transform   animated_object;
	public	float	anim_length = 1.0f;

	public bool     on_awake = false;
	public bool   	change_position = true;
	public bool   	change_rotation = false;
	public bool   	smooth = false;

	private Vector3 start_pos = Vector3.zero;
	private Vector3 default_start_pos = Vector3.zero;
	private Vector3 end_pos = Vector3.zero;

	private Quaternion start_rot = Quaternion.identity;
	private Quaternion default_start_rot = Quaternion.identity;
	private Quaternion end_rot = Quaternion.identity;

	private float	anim_time;

	public virtual void Awake()
	{
		if( animated_object == null )
		return;

		default_start_pos = animated_object.position;
		default_start_rot = animated_object.rotation;

		anim_time = 0;

		if(on_awake)
		StartMovement();

	}

	public virtual void StartMovement()
	{	
		if( animated_object == null )
		return;
	
		anim_time = 0;
		start_pos = animated_object.position;
		end_pos = transform.position;

		start_rot = animated_object.rotation;
		end_rot = transform.rotation;

		// Earlier coroutines are not stopped; every running one shares anim_time and the start and
		// end values.
		StartCoroutine(LerpPositionRotationCR());
	}

	public virtual void InvertMovement()
	{
		if( animated_object == null )
		return;
	
		anim_time = 0;

		start_pos = animated_object.position;
		end_pos = default_start_pos;

		start_rot = animated_object.rotation;
		end_rot = default_start_rot;

		StartCoroutine(LerpPositionRotationCR());
	}

	private IEnumerator LerpPositionRotationCR()
	{
		float t = 0;

		while( anim_time < anim_length)
		{
			// With smooth set the curve eases in and out: a quarter of the way in time gives
			// 0.15625 instead of 0.25.
			t = smooth==false ? anim_time/anim_length : Mathf.SmoothStep(0,1,anim_time/anim_length);
			
			if(change_position)
			animated_object.position = Vector3.Lerp(start_pos,end_pos,t);

			if(change_rotation)
			animated_object.rotation = Quaternion.Slerp(start_rot,end_rot,t);

			// While player_controller.s_paused is true the clock holds, so the pose freezes while
			// the coroutine keeps yielding.
			if(!player_controller.s_paused)
			anim_time += Time.deltaTime;

			yield return null;
		}

		// The loop ends before t reaches 1, so the end pose is set outright here.
		if(change_position)
		animated_object.position = end_pos;

		if(change_rotation)
		animated_object.rotation = end_rot;
	}
}
