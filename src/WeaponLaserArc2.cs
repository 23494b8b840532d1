/*
 * Draws a curving arc from 60 points kept in a ring buffer in root_transform's local space, and
 * damages what the arc crosses. Each LateUpdate stores linked_transform's local position in the
 * next slot. It then walks from the newest point to the oldest, pushing each one forward in z and
 * sideways in x, drawing it, and raycasting at every fifth point. OnEnable and Start both call
 * InitWeapon, which allocates only once.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponLaserArc2 : MonoBehaviour
{
	public Transform linked_transform;
	public GameObject particle_explosion;
	public ExplosionBase explosion_hit;
	public float damage = 1.0f;
	public LineRenderer line_renderer;
	public bool use_player_movement = true;
	public Transform root_transform = null;
	public Vector3 direction_weight = new Vector3(1.0f, 0.0f, 1.0f);
	
	// TESLA MOVEMENT MODIFIERS
	public LaserArc2MovementType movement_type	= LaserArc2MovementType.LINEAR;
	
	// PRIVATE MEMBERS	
	private int m_directions_cnt = 0;
	private Vector3[] m_direction_list	= null;
	private int	m_direction_ix = 0;
	private Transform m_transform =  null;
	
	private Vector3 m_player_prev_rel_pos = Vector3.zero;
	
	public virtual void Start()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		
		// Divided once here so the z-dependent spread factor below can use it directly: a y weight
		// of 35 becomes 0.1.
		direction_weight.y = direction_weight.y / 350;
		
		InitWeapon();
	}
	
	public virtual void OnEnable()
	{
		InitWeapon();
		// Every slot restarts as the same short forward step until new positions overwrite it.
		Vector3 start_step = Vector3.forward * (200.0f / 60.0f); // 200.0 - 60 segments -> sqrt(z^2 + z^2) * 20 = 200 -> z = 200/60 / sqrt(2)
		for (int i = 0; i < m_directions_cnt; ++i)
			m_direction_list[i] = start_step;
		m_direction_ix = 0;
		
		if (!use_player_movement)
			m_player_prev_rel_pos = linked_transform.position;
		else
			m_player_prev_rel_pos = player_controller.s_instance.GetRelPos();
	}
	
	// Use it as Start when Start in Awake
	public virtual void InitWeapon()
	{
		// Guards against a second run, since OnEnable and Start both call this.
		if (m_directions_cnt != 0)
			return;

		m_directions_cnt = 60;
		
		if (m_directions_cnt != 0)
			m_direction_list = new Vector3[m_directions_cnt];
		
		if (line_renderer)
			line_renderer.SetVertexCount(m_directions_cnt);
		
		m_transform = gameObject.transform;
		m_transform.position = linked_transform.position;
	}
	
	public virtual void LateUpdate()
	{
		if (m_directions_cnt == 0 || Time.timeScale == 0)
			return;
			
		m_transform.position = linked_transform.position;
		
		Vector3 rel_player_pos = new Vector3(0,0,0);
		
		if (!use_player_movement)
			rel_player_pos = linked_transform.position;
		else
			rel_player_pos = player_controller.s_instance.GetRelPos();		

		// Advancing the index overwrites the oldest slot, so the buffer holds positions from the
		// last 60 frames.
		m_direction_ix++;
		if (m_direction_ix >= m_directions_cnt)
			m_direction_ix = 0;
		
		m_direction_list[m_direction_ix] = root_transform.InverseTransformPoint(linked_transform.position);
		
		m_player_prev_rel_pos = rel_player_pos;
	
		
		
		RaycastHit hit = new RaycastHit();
		Vector3 draw_end = Vector3.zero;
		Vector3 pos = Vector3.zero;
		Vector3 prev = Vector3.zero;
		
		// Prepating movement modifiers
		float z_mod = direction_weight.z * 200 * Time.deltaTime;
		
		
		float x_mod = 0;
		// LINEAR drift scales with the newest point's x; the other types use a constant rate that
		// is multiplied below by each point's own x.
		if (movement_type == LaserArc2MovementType.LINEAR)
			x_mod = m_direction_list[m_direction_ix].x * direction_weight.x * Time.deltaTime;
		else
			x_mod = direction_weight.x * Time.deltaTime;
		
		float lerp_x_mod = 0;
		for (int i = 0; i < m_directions_cnt; ++i)
		{
			// Once a point reaches z 350, the rest of the buffer is neither moved nor redrawn, and
			// their line vertices repeat the last drawn position.
			if (pos.z < 350f)
			{
				// Walks backwards from the newest slot and wraps below 0.
				int from_ix = m_direction_ix - i;
				if (from_ix < 0)
					from_ix += m_directions_cnt;
				
				pos = m_direction_list[from_ix];
				// NEW DRAW IMPLEMENTATION
				
				draw_end = root_transform.TransformPoint(pos);
				
							
				// Moving
				m_direction_list[from_ix].z += z_mod;
				// Drift grows with distance: with a divided y weight of 0.1, a point at z 100
				// moves 11 times x_mod.
				lerp_x_mod = (1.0f + direction_weight.y * m_direction_list[from_ix].z) * x_mod;
				
				m_direction_list[from_ix].x += (movement_type != LaserArc2MovementType.LINEAR)? 
					m_direction_list[from_ix].x * lerp_x_mod : lerp_x_mod;
				
				// Keeps x within ±1000, which bounds the drift proportional to x in non-linear
				// mode.
				m_direction_list[from_ix].x = Mathf.Clamp(m_direction_list[from_ix].x, -1000.0f, 1000.0f);
				
				if (i == 0)
					prev = draw_end;
				else if (i % 5 == 0)
				{
					Vector3 segment_dir = draw_end - prev;
					float segment_len = segment_dir.magnitude;
					if (segment_len > 0)
					{
						segment_dir /= segment_len;
						
						// Casts from the current sample, along the direction from the previous
						// sample, for the length between them. A hit takes per-second damage and
						// triggers the explosion at the collider's position.
						if (Physics.Raycast(draw_end, segment_dir, out hit, segment_len, PlayerSpecialWeaponLightning.s_lighting_layer_mask))
						{
							if (explosion_hit)
								explosion_hit.OnExplosion(hit.collider.transform.position);
							hit.collider.gameObject.SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
						}
					}
					
					prev = draw_end;
				}
			}
			
			if (line_renderer)
			{
				line_renderer.SetPosition(i, draw_end);
			}
		}
	}
}
