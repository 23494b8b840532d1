/*
 * Activates every non-null object in activate_objects when the event runs, and does nothing while
 * this component is disabled.
 */
using System;
using UnityEngine;

[Serializable]
public class EventActivate : EventBase
{
	public GameObject[] activate_objects;
	
	public override void OnRunEvent()
	{
		if (!this.enabled)
		{
			return;
		}
		int length = this.activate_objects.Length;
		for (int i = 0; i < length; ++i)
		{
			if (this.activate_objects[i])
			{
				this.activate_objects[i].SetActive(true);
			}
		}
	}
}
