using UnityEngine;

[System.Serializable]
public class camera_collider : MonoBehaviour
{
	private Transform		m_transform				= null;
	private destroyable		m_parent_destroyable	= null;
	private Transform		m_parent_transform		= null;
	private SphereCollider	m_sphere_collider		= null;
	private float			m_sphere_collider_orig_radius;
	
	[System.NonSerialized] 
	public static	Vector3	s_cc_dir;
	[System.NonSerialized] 
	public static	Ray		s_cc_ray;
	
	public virtual void Awake()
	{
		m_transform					= transform;
		m_parent_transform			= m_transform.parent;
		m_parent_destroyable		= (destroyable)m_parent_transform.GetComponent(typeof(destroyable));
		m_sphere_collider			= (SphereCollider)GetComponent(typeof(SphereCollider));
		if(m_sphere_collider)
			m_sphere_collider_orig_radius	= m_sphere_collider.radius;
	}
	
	public virtual void OnSpawn()
	{
		if(m_sphere_collider)
			m_sphere_collider.radius		=	m_sphere_collider_orig_radius;
	}
		
	public virtual void LateUpdate()
	{
		float distance = 0;
		
#if true
		if(Mathf.Abs(m_parent_transform.position.y-player_controller.s_player_height) < 3 )
		{
			m_transform.position = m_parent_transform.position;
			if(m_sphere_collider && m_sphere_collider.radius != m_sphere_collider_orig_radius) 
				m_sphere_collider.radius		=	m_sphere_collider_orig_radius;
		}
		else
#endif
		{		
			s_cc_dir		= (m_parent_transform.position-camera_movement.s_camera_pos);
			s_cc_dir.Normalize();
			s_cc_ray.origin = camera_movement.s_camera_pos;
			s_cc_ray.direction = s_cc_dir;
			
			// Multiplier to the sphere collider radius defining the distance of the collider from the camera
			// changes with the distance from the target.
			
			if(player_controller.s_player_plane.Raycast(s_cc_ray, out distance))
			{
				m_transform.position			= s_cc_ray.GetPoint(distance); 
				if(m_sphere_collider)
					m_sphere_collider.radius		= m_sphere_collider_orig_radius / Mathf.Max(1, (distance*0.005f));	// The factor 0.005 corresponds to radius change every 200m.
			}
	    }
    }
	
	public virtual void OnDestroyMy()
	{
		gameObject.SetActive(false);
	}

	public virtual void OnDamage(float _damage)
	{
		if(m_parent_destroyable)
			m_parent_destroyable.OnDamage(_damage);
	}
}
