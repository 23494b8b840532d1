/*
 * Draws a bending arc from 60 step vectors kept in a ring buffer, and damages what the arc
 * crosses. Each LateUpdate turns the smoothed sideways movement into a new forward step in the
 * next slot. It then adds the steps up from newest to oldest, so recent movement bends the start
 * of the arc and older movement bends its far end. Points reach world space through root_transform
 * or linked_transform, and every third point raycasts along its segment. OnEnable and Start both
 * call InitWeapon, which allocates only once.
 */
using UnityEngine;
using System;

[System.Serializable]
public class WeaponLaserArc : MonoBehaviour
{
	public Transform		linked_transform;
	public GameObject		particle_explosion;
	public ExplosionBase	explosion_hit;
	public float			damage = 1.0f;
	public LineRenderer		line_renderer;
	public bool				use_player_movement		= true;
	public Transform		root_transform			= null;
	public Vector3			direction_weight		= new Vector3(1.0f, 0.0f, 1.0f);
	
	
	// PRIVATE MEMBERS	
	private int				m_directions_cnt = 0;
	private Vector3[]		m_direction_list	= null;
	private int				m_direction_ix	= 0;
	private Transform		m_transform		= null;
	private float			m_player_prev_rel_pos_x	= 0f;
	
	private Vector3[]		m_childs_pos	= new Vector3[10];
	private float			m_sample_dist = 1.0f;
	
	private Vector3			m_moved_dist = Vector3.zero;
	
	public virtual void Start()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		
		InitWeapon();
	}
	
	public virtual void OnEnable()
	{
		InitWeapon();
		Vector3 start_step = Vector3.forward * (200.0f / 60.0f); // 200.0 - 60 segments -> sqrt(z^2 + z^2) * 20 = 200 -> z = 200/60 / sqrt(2)
		for (int i = 0; i < m_directions_cnt; ++i)
			m_direction_list[i] = start_step;
		m_direction_ix = 0;
		// Screen x maps to -45 at the left edge, 0 at the centre and 45 at the right edge.
		if (use_player_movement)
			m_player_prev_rel_pos_x = (player_controller.s_instance.GetScreenPos().x / Screen.width - 0.5f) * 90f;
		else
			m_player_prev_rel_pos_x = linked_transform.position.x;
		m_moved_dist = Vector3.zero;
	}
	
	public virtual void InitWeapon()
	{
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
		
		
		float rel_player_x = 0f;
		if (use_player_movement)
			rel_player_x = (player_controller.s_instance.GetScreenPos().x / Screen.width - 0.5f) * 90f;
		else
			rel_player_x = linked_transform.position.x;
		
		// Animation on the main menu
		if (gameObject.layer == 10 && PlayerSpecialWeapon.s_main_menu_preview)
			rel_player_x = 2.0f * Mathf.Sin(Time.timeSinceLevelLoad * 4.0f);
		
		// Horizontal movement since the last frame is doubled and clamped to ±1, then smoothed
		// toward that target at rate deltaTime*10.
		m_moved_dist = Vector3.Lerp(m_moved_dist, new Vector3(Mathf.Clamp(2f*((rel_player_x - m_player_prev_rel_pos_x)), -1.0f, 1.0f), 0.0f, 0.0f), Time.deltaTime * 10.0f);

		m_direction_ix++;
		if (m_direction_ix >= m_directions_cnt)
			m_direction_ix = 0;
		// Each step moves 200*deltaTime forward and that amount times the smoothed sideways value
		// across, scaled per axis by direction_weight; at 60 frames per second a forward step is
		// about 3.3.
		m_direction_list[m_direction_ix] = Vector3.Scale((200.0f * Time.deltaTime) * new Vector3(m_moved_dist.x, 0.0f, 1.0f), direction_weight);
		
		
		m_player_prev_rel_pos_x = rel_player_x;
		
		
		RaycastHit hit = new RaycastHit();
		Vector3 draw_start = Vector3.zero, draw_end = Vector3.zero;
		Vector3 pos = Vector3.zero;
		Vector3 prev = Vector3.zero;
		for (int i = 0; i < m_directions_cnt; ++i)
		{	
			// Accumulation stops once the summed z reaches 350, and the remaining vertices repeat
			// the last drawn point.
			if (pos.z < 350f)
			{
				int from_ix = m_direction_ix - i;
				if (from_ix < 0)
					from_ix += m_directions_cnt;
				
				draw_start = pos;
				
				pos += m_direction_list[from_ix];
				
				
				// NEW DRAW IMPLEMENTATION
				if (root_transform)
				{
					draw_end = root_transform.TransformPoint(draw_start);
					// Uses root_transform's rotation and scale, but shifts the result so the arc
					// starts at linked_transform.
					draw_end += linked_transform.position - root_transform.position;
				}
				else
					draw_end = linked_transform.TransformPoint(draw_start);
							
				
				if (i == 0)
					prev = draw_start;
				else if (i % 3 == 0)
				{
					// linked_transform turns the local segment back to the previous sampled point
					// into a world direction, and the ray starts from the current world point. A
					// hit takes per-second damage and an explosion at the hit point.
					Vector3 segment_dir = prev - pos;
					prev = pos;
					float segment_len = segment_dir.magnitude;
					if (segment_len > 0)
					{
						segment_dir /= segment_len;
						segment_dir = linked_transform.TransformDirection(segment_dir);
						if (Physics.Raycast(draw_end, segment_dir, out hit, segment_len, PlayerSpecialWeaponLightning.s_lighting_layer_mask))
						{
							if (explosion_hit)
								explosion_hit.OnExplosion(hit.point);
							hit.collider.gameObject.SendMessage("OnDamage", damage * Time.deltaTime, SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
			
			if (line_renderer)
				line_renderer.SetPosition(i, draw_end);
		}
	}
}
