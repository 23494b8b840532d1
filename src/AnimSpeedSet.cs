/*
 * Plays a list of Animation components at a shared speed. Start deactivates the whole hierarchy
 * under this object's root. RunEvents acts only on its first call, guarded by m_triggered: it
 * plays each animation and sets every state's speed to anim_speed.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class AnimSpeedSet : MonoBehaviour
{
	public Animation[] animation_list;
	public float anim_speed;
	private bool m_triggered;
	
	public AnimSpeedSet()
	{
		anim_speed = 1f;
	}
	
	public virtual void Start()
	{
		transform.root.gameObject.SetActiveRecursively(false);
	}
	
	public virtual void RunEvents()
	{
		if (m_triggered)
		{
			return;
		}
		m_triggered = true;
		for (int i = 0; i < animation_list.Length; i++)
		{
			animation_list[i].Play();
			// Enumerating an Animation yields its states; Update writes each changed state back.
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(animation_list[i]);
			while (enumerator.MoveNext())
			{
				AnimationState animationState = (AnimationState)RuntimeServices.Coerce(enumerator.Current, typeof(AnimationState));
				animationState.speed = anim_speed;
				UnityRuntimeServices.Update(enumerator, animationState);
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
