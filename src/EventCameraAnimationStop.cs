using System;
using UnityEngine;

/// <summary>Stops the playing camera animation; its end blend leaves from end_pos_trans's z when set.</summary>
[Serializable]
public class EventCameraAnimationStop : EventBase
{
	public Transform end_pos_trans;

	public override void OnRunEvent()
	{
		if (enabled && camera_movement.s_instance)
			camera_movement.s_instance.StopAnimation(end_pos_trans);
	}
}
