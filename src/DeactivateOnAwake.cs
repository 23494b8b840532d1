/*
 * On Awake, optionally deactivates its own GameObject and optionally moves it to a fixed world
 * position, as set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class DeactivateOnAwake : MonoBehaviour {
	public bool use_start_pos = false;
	public Vector3 start_pos = Vector3.zero;
	public bool deactivate = true;


	public virtual void Awake() {
		if (deactivate) gameObject.SetActive(false);
		if (use_start_pos) transform.position = start_pos;
	}

	public virtual void Main() {}
}
