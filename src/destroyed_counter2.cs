/*
 * Counts down OnObjectDestroyed calls; at zero it sends RunEvents or OnForcedDestroy to this
 * object, then may restart at secondary_count so later zeros message secondary_object instead.
 */
using System;
using UnityEngine;

[Serializable]
public class destroyed_counter2 : MonoBehaviour {
public int destroyed_count;
public bool run_events;
public int secondary_count;
public GameObject secondary_object;

private int m_destroyed_cnt;
private bool m_secondary = false;
 
public void Awake() {
	m_destroyed_cnt = destroyed_count;
}

public void OnObjectDestroyed() {
	m_destroyed_cnt-- ;
	if (m_destroyed_cnt <= 0)
	{
	if (m_secondary)
	{
	if (run_events)
		secondary_object.SendMessage("RunEvents");
	else
		secondary_object.SendMessage("OnForcedDestroy");
	}

	else
	{
	if (run_events)
		gameObject.SendMessage("RunEvents");
	else
		gameObject.SendMessage("OnForcedDestroy");
	// A zero secondary_count skips the second stage, so later calls keep messaging this object.
	if (secondary_object != null && secondary_count != 0)
	{
		m_secondary = true;
		m_destroyed_cnt = secondary_count;
	}
	}
	}
}

public void Main() { }
}
