/*
 * Plays either this object's own Animation or a listed set with a chosen speed and start time, on
 * Start or OnRunEvent as the flags allow. With play_automatically off the states are frozen at
 * speed 0 on their posed frame, and SetAnimInfo supplies a time offset and speed for the next
 * play.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimSpeedSet2 : MonoBehaviour
{
	public Animation[] animation_list;
	public float anim_speed;
	public float anim_time;
	public bool on_start;
	public bool on_run_event;
	public bool play_automatically;
	public bool on_destroy_stop;
	private bool m_triggered;
	private Animation m_animation;
	private float m_anim_time_offset;
	
	public AnimSpeedSet2()
	{
		anim_speed = 1f;
		on_start = true;
		on_run_event = true;
		play_automatically = true;
	}
	
	public virtual void Awake()
	{
		// Uses the object's own Animation only when the list is empty; once found, it takes
		// precedence over the list.
		if (animation_list.Length == 0)
		{
			m_animation = gameObject.animation;
		}
	}
	
	public virtual void Start()
	{
		if (on_start)
		{
			OnPlayAnimation();
		}
	}
	
	public virtual void OnRunEvent()
	{
		if (on_run_event)
		{
			OnPlayAnimation();
		}
	}
	
	public virtual void OnPlayAnimation()
	{
		if (((m_animation as UnityEngine.Object) != null))
		{
			SetAnimationStates(m_animation);
		}
		else
		{
			for (int i = 0; i < animation_list.Length; i++)
			{
				SetAnimationStates(animation_list[i]);
			}
		}
	}
	
	private void SetAnimationStates(Animation _animation)
	{
		_animation.Play();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_animation);
		while (enumerator.MoveNext())
		{
			AnimationState animationState = (AnimationState)RuntimeServices.Coerce(enumerator.Current, typeof(AnimationState));
			// Speed 0 holds the pose at the time set below.
			animationState.speed = (!play_automatically) ? 0 : anim_speed;
			UnityRuntimeServices.Update(enumerator, animationState);
			// The start time is written only when one of the two values is nonzero: anim_time 0.5
			// with offset 0.25 starts at 0.75 seconds.
			if (anim_time != 0 || m_anim_time_offset != 0)
			{
				animationState.time = anim_time + m_anim_time_offset;
				UnityRuntimeServices.Update(enumerator, animationState);
			}
		}
		// Sample applies the pose at once instead of waiting for the next animation update.
		_animation.Sample();
	}
	
	public virtual void OnDestroyMy()
	{
		if (((m_animation as UnityEngine.Object) != null))
		{
			m_animation.Stop();
		}
		else
		{
			for (int i = 0; i < animation_list.Length; i++)
			{
				animation_list[i].Stop();
			}
		}
	}
	
	/// <summary>
	/// Takes effect on the next OnPlayAnimation; animations already playing keep their settings.
	/// </summary>
	public virtual void SetAnimInfo(float _time_offset, float _anim_speed)
	{
		m_anim_time_offset = _time_offset;
		anim_speed = _anim_speed;
	}
	
	public virtual void Main()
	{
	}
}
