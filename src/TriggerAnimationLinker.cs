using System;
using UnityEngine;

/// <summary>
/// Holds triggers that the camera's trigger list leaves out (its children): when it is run it
/// plays its animation, if any, and passes OnTriggerEnterMy to each active child.
/// </summary>
[Serializable]
public class TriggerAnimationLinker : MonoBehaviour
{
	public virtual void OnTriggerEnterMy()
	{
		if (animation)
			animation.Play();
		foreach (Transform child in transform)
			if (child.gameObject.activeInHierarchy)
				child.gameObject.SendMessage("OnTriggerEnterMy", null, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnRunTrigger() { OnTriggerEnterMy(); }
}
