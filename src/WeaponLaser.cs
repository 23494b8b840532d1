/*
 * Casts a straight laser along the weapon's forward axis and damages the nearest thing it hits
 * every frame. It sizes a two-point LineRenderer, an optional end marker and the texture tiling to
 * the hit distance. LateUpdate first picks the maximum length, optionally cut where the beam meets
 * the player plane. It then finds the hit with one central ray plus pairs of side rays, or through
 * DamageProjector when damage_projection is set. DPT_GRAPHICS draws in world space between the
 * projector's start and end points, and the other modes draw along local z. s_damage_proj_info is
 * static, so all lasers share it and its values hold only within one LateUpdate.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponLaser : MonoBehaviour
{
	public float				laser_length = 150f;
	public Transform			laser_end_transform;
	public ExplosionBase		explosion_hit;
	public float				damage = 1.0f;
	public ScaleMaterialUVType	scale_material_uv = ScaleMaterialUVType.SM_None;
	public float				laser_width			= 1.0f;
	public int					raycast_count		= 1;
	public LayerMask			collision_mask		= (1 << 9) | (1 << 12);
	public DamageProjectionType	damage_projection	= DamageProjectionType.DPT_NONE;
	public bool					stop_on_player_height = false;
	public Transform			direction_transform;
	public float				add_hit_distance = 0;
	
	// PRIVATE MEMBERS
	private Transform			m_transform;
	private Material			m_material;
	private Vector2				m_orig_uv_scale = new Vector2(1,1);
	private LineRenderer		m_line_renderer;
	private float				m_prev_distance_to_hit = 0;
	private float				m_ray_shift;
	private static Ray			s_dp_ray;
	private static DamageProjectorInfo s_damage_proj_info = new DamageProjectorInfo();
	
	public virtual void Start()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		
		m_line_renderer = GetComponent(typeof(LineRenderer)) as LineRenderer;
		m_transform = gameObject.transform;
	
		m_line_renderer.SetVertexCount(2);
		m_line_renderer.SetPosition(0, new Vector3(0.0f, 0.0f, 0.0f));
		m_line_renderer.SetPosition(1, new Vector3(0.0f, 0.0f, laser_length));
		
		// renderer.material gives this laser its own material, and its starting tiling is the
		// reference for the UV scaling at the end of LateUpdate.
		if (scale_material_uv != ScaleMaterialUVType.SM_None)
		{
			m_material = renderer.material;
			m_orig_uv_scale = m_material.mainTextureScale;
		}
		
		// Side rays are spaced so the outermost pair sits at half of laser_width: width 1 and
		// raycast_count 3 give a shift of 0.25 and rays at 0, ±0.25 and ±0.5.
		if (raycast_count > 1)
			m_ray_shift = laser_width * 0.5f / (raycast_count - 1);
	
		if (damage_projection == DamageProjectionType.DPT_GRAPHICS)
			m_line_renderer.useWorldSpace = true;
	}
	
	public virtual void OnEnable()
	{
		m_prev_distance_to_hit = 0;
	}
	
	public virtual void LateUpdate()
	{
		if (direction_transform)
			m_transform.forward = direction_transform.forward;

		float laser_len = laser_length;
		if (stop_on_player_height)
		{
			Vector3 stop_pos = m_transform.position;
			
			s_dp_ray.origin = m_transform.position;
			s_dp_ray.direction = m_transform.forward;
			float distance = 0;
			// If the ray misses the plane, stop_pos stays at the weapon and the Max below keeps
			// the length at 1.
			if (player_controller.s_player_plane.Raycast(s_dp_ray, out distance))
				stop_pos = s_dp_ray.GetPoint(distance);
				
			laser_len = Mathf.Max(Vector3.Distance(m_transform.position, stop_pos), 1);
		}
		
		float dist_to_hit   = laser_len;
		
		
		RaycastHit tracer_hit = new RaycastHit();
		float tracer_scale = 1.0f;
		GameObject hit_object = null;
		
		bool raycast_res = false;
		// Index 0 is the centre ray, and each later index casts one ray to the right and one to
		// the left. A side hit only replaces an earlier hit when it is nearer.
		for (int i = 0; i < raycast_count; ++i)
			if (i == 0)
			{
				if (damage_projection == DamageProjectionType.DPT_DAMAGE)
				{
					s_damage_proj_info.start_pos = m_transform.position;
					s_damage_proj_info.end_pos	 = m_transform.position + m_transform.forward * laser_len;
					
					raycast_res = DamageProjector.DamageProjectRaycast(s_damage_proj_info, collision_mask);					
				}
				else if (damage_projection == DamageProjectionType.DPT_GRAPHICS)
				{
					s_damage_proj_info.start_pos = m_transform.position;
					s_damage_proj_info.end_pos	 = m_transform.position + m_transform.forward * laser_len;
					
					raycast_res = DamageProjector.DamageProjectRaycast(s_damage_proj_info, collision_mask);
					
					// Whatever end_pos holds after the projector call sets the beam length, and
					// tracer_scale stretches the UV tiling by the ratio of full length to
					// shortened length.
					dist_to_hit = Vector3.Distance(s_damage_proj_info.end_pos, s_damage_proj_info.start_pos);
					if (dist_to_hit > 0)
						tracer_scale = laser_len / dist_to_hit;
				}
				else if (Physics.Raycast(m_transform.position, m_transform.forward, out tracer_hit, laser_len, collision_mask))
				{
					raycast_res = true;
					dist_to_hit = tracer_hit.distance;
					hit_object  = tracer_hit.collider.gameObject;
				}
			}
			else
			{
				Vector3 shifted_ray_pos = m_ray_shift * i * m_transform.right;
				
				// raycast r
				if (Physics.Raycast(m_transform.position + shifted_ray_pos, m_transform.forward, out tracer_hit, laser_len, collision_mask)
						&& (!raycast_res || tracer_hit.distance < dist_to_hit))
				{
					raycast_res = true;
					dist_to_hit = tracer_hit.distance;
					hit_object  = tracer_hit.collider.gameObject;
				}
				
				// raycast l
				if (Physics.Raycast(m_transform.position - shifted_ray_pos, m_transform.forward, out tracer_hit, laser_len, collision_mask)
						&& (!raycast_res || tracer_hit.distance < dist_to_hit))
				{
					raycast_res = true;
					dist_to_hit = tracer_hit.distance;
					hit_object  = tracer_hit.collider.gameObject;
				}
			}
		
		
		if (raycast_res)
		{
			// When only the projector found a hit, the length becomes the distance to where the
			// line from the camera through the hit object's position meets the plane through the
			// weapon facing its up axis.
			if (damage_projection == DamageProjectionType.DPT_DAMAGE && hit_object == null)
			{
				Plane input_plane = new Plane();
				input_plane.SetNormalAndPosition(m_transform.up, m_transform.position);
				
				s_dp_ray.origin = camera_movement.s_camera_pos;
				s_dp_ray.direction = s_damage_proj_info.raycast_hit.transform.position - camera_movement.s_camera_pos;
				
				float distance = 0;
				if (input_plane.Raycast(s_dp_ray, out distance))
				{
					Vector3 plane_hit_point = s_dp_ray.GetPoint(distance);

					// kind of sketchy. dunno if distance as y==0 always works as hoped
					dist_to_hit = (plane_hit_point - m_transform.position).magnitude;
				}
					
				hit_object = s_damage_proj_info.raycast_hit.collider.gameObject;
			}
			else if (damage_projection == DamageProjectionType.DPT_GRAPHICS && hit_object == null)
			{
				dist_to_hit = s_damage_proj_info.raycast_hit.distance;
				hit_object  = s_damage_proj_info.raycast_hit.collider.gameObject;
			}
			
			// Damage is per second, scaled by deltaTime and sent on every frame that the laser
			// touches something.
			if (hit_object)
				hit_object.SendMessage("OnDamage", damage * Time.deltaTime,
										SendMessageOptions.DontRequireReceiver);
		}
		
		// Added after damage is dealt, so it lengthens only the drawn beam, end marker and tiling.
		dist_to_hit += add_hit_distance;
		
		m_prev_distance_to_hit = dist_to_hit;
		
		Vector3 hit_point = Vector3.zero;
		if (damage_projection == DamageProjectionType.DPT_GRAPHICS)
		{
			m_line_renderer.SetPosition(0, s_damage_proj_info.start_pos);
			
			// Drawn from the projector start along its start-to-end direction for the final
			// distance.
			hit_point = s_damage_proj_info.start_pos + dist_to_hit * (s_damage_proj_info.end_pos - s_damage_proj_info.start_pos).normalized;
			m_line_renderer.SetPosition(1, hit_point);
		}
		else
		{
			m_line_renderer.SetPosition(0, new Vector3(0.0f, 0.0f, 0.0f));
			m_line_renderer.SetPosition(1, new Vector3(0.0f, 0.0f, dist_to_hit));
		}
		
		if (laser_end_transform)
		{
			if (damage_projection == DamageProjectionType.DPT_GRAPHICS)
				laser_end_transform.position = hit_point;
			else
				laser_end_transform.localPosition = new Vector3(0, 0, dist_to_hit);
			
			// The hit explosion plays at the end marker only on frames with a hit, and only when
			// laser_end_transform is set.
			if (raycast_res && explosion_hit)
				explosion_hit.OnExplosion(laser_end_transform.position);
		}
	
		// Tiling follows the drawn length so texture density stays constant: original scale 1,
		// distance 75 and laser_length 150 give 0.5. Any type other than SM_U scales V.
		if (scale_material_uv != ScaleMaterialUVType.SM_None)
			if (scale_material_uv == ScaleMaterialUVType.SM_U)
			{
				float scaleU = m_orig_uv_scale.x * dist_to_hit * tracer_scale / laser_length;
				Vector2 vscale = m_material.mainTextureScale;
				vscale.x = scaleU;
				m_material.mainTextureScale = vscale;
			}
			else
			{
				float scaleV = m_orig_uv_scale.y * dist_to_hit * tracer_scale / laser_length;
				Vector2 vscale = m_material.mainTextureScale;
				vscale.y = scaleV;
				m_material.mainTextureScale = vscale;
			}
	}
}
