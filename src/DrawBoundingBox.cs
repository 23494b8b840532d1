/*
 * When the object is selected in the editor, draws a white wire box matching its renderer's world
 * bounds.
 */
using System;
using UnityEngine;

[Serializable]
public class DrawBoundingBox : MonoBehaviour {
	public virtual void OnDrawGizmosSelected() {
		Vector3 pos = renderer.bounds.center;
		
		Gizmos.color = Color.white;
        Gizmos.DrawWireCube(pos, renderer.bounds.size);
	}

	public virtual void Main() {}
}
