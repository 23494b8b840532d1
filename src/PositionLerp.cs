/*
 * Moves animated_object in a straight line from where it stands to this component's own position
 * over anim_length seconds, then deactivates this GameObject; InvertMovement sends it back to the
 * spot recorded in Start.
 */
using UnityEngine;

[System.Serializable]
public class PositionLerp : MonoBehaviour
{
	public Transform   animated_object;
	public	float	anim_length = 1.0f;

	private Vector3 start_pos = Vector3.zero;
	private Vector3 default_start_pos = Vector3.zero;
	private Vector3 end_pos = Vector3.zero;

	private float	anim_time;

	public virtual void Start()
	{
		if(animated_object)
		{
			default_start_pos = animated_object.position;
			StartMovement();
		}

		anim_time = 0;
	}

	public virtual void Update()
	{
		// t runs from 0 toward 1; with anim_length 2 and anim_time 0.5 the object sits a quarter
		// of the way along.
		if(anim_time < anim_length)
		{
			animated_object.position = Vector3.Lerp(start_pos,end_pos,anim_time/anim_length);
			anim_time += Time.deltaTime;
		}
		else
		gameObject.active  = false;
	}

	public virtual void StartMovement()
	{
		anim_time = 0;
		start_pos = animated_object.position;
		end_pos = transform.position;
	}

	public virtual void InvertMovement()
	{
		anim_time = 0;

		end_pos = default_start_pos;
		start_pos = animated_object.position;
	}
}
