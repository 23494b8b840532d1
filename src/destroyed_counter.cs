/*
 * Counts down OnPathDestroy calls from destroyed_count, which Awake copies; at zero or below it
 * sends OnDestroyMy to this object's components.
 */
using System;
using UnityEngine;

[Serializable]
public class destroyed_counter : MonoBehaviour {
public int destroyed_count;
public bool show_health;

private int m_destroyed_cnt;

public void Awake() {
	m_destroyed_cnt = destroyed_count;
}

public void OnPathDestroy() {
	m_destroyed_cnt--;
	if (m_destroyed_cnt <= 0) gameObject.SendMessage("OnDestroyMy");
}

public void ShowGuiHealth() { }
public void Main() { }
}
