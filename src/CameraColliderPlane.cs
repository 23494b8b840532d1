/*
 * Places a set of child colliders on the player's plane where this object appears from the camera,
 * and routes their damage to the parent's destroyable. Awake links each CameraColliderChild under
 * collider_root to that destroyable, and LateUpdate positions collider_root every frame.
 */
using UnityEngine;

[System.Serializable]
public class CameraColliderPlane : MonoBehaviour 
{
	public Transform collider_root;
	private Transform m_transform;
	private destroyable m_parent_destroyable;
	private Transform m_parent_transform;
	
	/// <summary>
	/// Scratch ray values shared by every instance and overwritten on each use.
	/// </summary>
	public static Vector3   s_cc_dir;
	public static Ray 		s_cc_ray;
	
	public virtual void Awake () 
	{
		m_transform = transform;
		m_parent_transform = m_transform.parent;
		m_parent_destroyable = (destroyable)m_parent_transform.GetComponent(typeof(destroyable));
		foreach ( Transform child in collider_root )
		{
			CameraColliderChild ccc = (CameraColliderChild)child.GetComponent(typeof(CameraColliderChild));;
			if ( ccc )
				ccc.SetParentDestroyable(m_parent_destroyable);
		}
	}
	
	
	public virtual void LateUpdate () 
	{
		// Within 3 units of the player's height the colliders follow this object directly.
		// Otherwise a ray from the camera through this object is intersected with the player
		// plane, and if it misses, the colliders stay where they were.
		if ( Mathf.Abs(m_parent_transform.position.y - player_controller.s_player_height) < 3.0f )
			collider_root.position = m_transform.position;
		else
		{
			 s_cc_dir = m_transform.position - camera_movement.s_camera_pos;
			s_cc_dir.Normalize();
			s_cc_ray.origin = camera_movement.s_camera_pos;
			s_cc_ray.direction = s_cc_dir;
			float hit_dist;
			if ( player_controller.s_player_plane.Raycast(s_cc_ray, out hit_dist) )
				collider_root.position = s_cc_ray.GetPoint(hit_dist);
		}
	}
	
	public virtual void OnDisable () 
	{
		if ( collider_root )
			collider_root.gameObject.SetActiveRecursively(false);
	}
	
	public virtual void OnEnable () 
	{
		collider_root.gameObject.SetActiveRecursively(true);
	}	
	
	public virtual void OnDestroyMy()
	{
		gameObject.active = false;
	}
	
	public virtual void OnSpawn()
	{
		collider_root.rotation = Quaternion.identity;
	}
}
