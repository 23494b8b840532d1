/*
 * Draws gizmos through DrawGizmoInternal, at the object's position and, when it is selected, at z
 * offsets of +0.5 and −0.5, though that method's body is empty.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationGizmo : MonoBehaviour
{
	public Transform child_obj;
	
	public virtual void Awake()
	{
	}
	
	public virtual void OnDrawGizmos()
	{
		DrawGizmoInternal(UnityEngine.Vector3.zero, false, null);
	}
	
	public virtual void OnDrawGizmosSelected()
	{
		DrawGizmoInternal(new UnityEngine.Vector3(0f, 0f, 0.5f), true, null);
		DrawGizmoInternal(new UnityEngine.Vector3(0f, 0f, -0.5f), true, null);
	}
	
	public virtual void DrawGizmoInternal(UnityEngine.Vector3 _pos_offset, bool selected, UnityEngine.GameObject trigger_obj)
	{
	}
	
	public virtual void Main()
	{
	}
}
