using System;
using UnityEngine;

/// <summary>
/// Base of the level events: an event runs when the camera passes it (OnTriggerEnterMy, it is on
/// the trigger layer) or when a Trigger or an ending camera animation sends OnRunTrigger.
/// </summary>
[Serializable]
public class EventBase : MonoBehaviour
{
	public virtual void OnTriggerEnterMy() { OnRunTrigger(); }
	public virtual void OnRunTrigger() { OnRunEvent(); }
	public virtual void OnRunEvent() { }
}
