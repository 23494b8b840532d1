/*
 * Shoots lightning bolts at up to max_target_cnt enemies of target_enemy_type within max_range.
 * Awake clones lightning_template once per slot as children of the weapon. Each LateUpdate then
 * shows, aims and stretches one clone per target and hides the rest. Damage reaches all targets at
 * once every damage_delay seconds, or every frame when damage_delay is 0. Two other modes replace
 * targeting: a main-menu preview on layer 10 that fires at random horizontal points, and a single
 * bolt at a random point when no_target_random_time is set and nothing is in range.
 */
using UnityEngine;
using System.Linq;
using System;

[System.Serializable]
public class WeaponDischarge2 : MonoBehaviour 
{
	public GameObject		lightning_template;
	public float			max_range 			 = 50.0f;
	public int				max_target_cnt		 = 10;
	public float			damage				 = 1.0f;
	public float			damage_delay         = 1.0f;
	public ExplosionBase	explosion_hit;
	public float			scale_ratio			= 0.0056f;
	public eActiveEnemyType	target_enemy_type	= eActiveEnemyType.AET_PLAYER;
	public float			no_target_random_time = 0.0f;
	public bool				bullet_prefab		= false;
	
	// PRIVATE MEMBERS	
	private Transform				m_transform;
	
	private float					m_damage_timer = 0.0f;
	private int						m_targets_cnt  = 0;
	private Transform[]				m_lightnings_list;
	
	private Transform[]				m_targets_list;
	
	private float					m_random_timer = 0.0f;
	private Vector3					m_random_pos   = Vector3.zero;
	
	public virtual void Awake()
	{
		// With bullet_prefab set, this Awake clears the flag and skips setup, leaving m_transform
		// null so LateUpdate returns at once.
		if (bullet_prefab)
		{
			bullet_prefab = false;
			return;
		}
		
		m_transform = transform;
		// At least one slot, so the arrays and the single no-target bolt always have an entry.
		max_target_cnt = System.Math.Max(1, max_target_cnt);
		m_targets_list = new Transform[max_target_cnt];
		m_lightnings_list = new Transform[max_target_cnt];
		
		if (lightning_template)
		{
			// Create lightning scene objects
			GameObject lightning_obj = null;
			for (int i = 0; i < max_target_cnt; ++i)
			{
				lightning_obj = Instantiate(lightning_template,
						m_transform.position, m_transform.rotation) as GameObject;
				
				lightning_obj.transform.parent = m_transform;
				
				m_lightnings_list[i] = lightning_obj.transform;
			}
			// The template is hidden after cloning so only the clones show.
			lightning_template.gameObject.SetActive(false);
		}
		else
			Debug.Log("Missing lightning_template in WeaponDischarge2: " + gameObject.name);	
	}
	
	public virtual void Start()
	{
		explosion_hit = ExplosionBase.CreatePrefabInstance(explosion_hit);
		
		m_damage_timer  = damage_delay;
		m_random_timer  = 0.0f;
	}
	
	public virtual void OnEnableShooting()
	{
		enabled = true;
	}
	
	public virtual void OnDisableShooting()
	{
		enabled = false;
	}
	
	public virtual void LateUpdate()
	{
		if (!m_transform)
			return;
			
		// Updating
		if (Time.deltaTime == 0)
			return;
		
		// On layer 10 the weapon follows the player position; a paused frame with deltaTime 0 has
		// already returned above.
		if (gameObject.layer == 10)
			m_transform.position = player_controller.s_player_pos;
				
		m_targets_cnt = globals.s_instance.GetEnemiesInRange(target_enemy_type, m_transform, m_targets_list, max_range);
		
		
		// Both timers count down to exactly 0 and stop there, which is what the branches below
		// test for.
		m_damage_timer = Mathf.Max(0, m_damage_timer - Time.deltaTime);
		m_random_timer = Mathf.Max(0, m_random_timer - Time.deltaTime);
		
		Vector3 dir;
		if (gameObject.layer == 10 && PlayerSpecialWeapon.s_main_menu_preview)
		{
			m_transform.position = player_controller.s_player_transform.position;
			if (m_random_timer == 0)
			{
				// In the preview, every bolt is re-aimed once per second at a random horizontal
				// direction and drawn at full length.
				m_random_timer = 1.0f;
				// PLAYER UPDATE ONLY IN MENU CASES
				for (int i = 0; i < max_target_cnt; ++i)
				{
					m_random_pos = UnityEngine.Random.onUnitSphere;
					m_random_pos.y = 0;
					// A sample near vertical leaves almost nothing once y is zeroed, so a fixed
					// diagonal is used instead of normalizing it.
					if(m_random_pos.sqrMagnitude > 0.01f)
						m_random_pos.Normalize();
					else
						m_random_pos = new Vector3(0.707f, 0, 0.707f);
					
					m_random_pos *= max_range;

					m_random_pos += m_transform.position;
					
					m_lightnings_list[i].gameObject.SetActive(true);
						
					Vector3 dir_to_random = m_random_pos - m_transform.position;
					dir = dir_to_random.normalized;
					m_lightnings_list[i].right = dir;
						
					// Length is scaled on local x: max_range 50 and scale_ratio 0.0056 give an x
					// scale of 0.28.
					float ray_dist_ratio = max_range * scale_ratio;
					Vector3 prevScale = m_lightnings_list[i].localScale;
					prevScale.x = ray_dist_ratio;
					m_lightnings_list[i].localScale = prevScale;
					
					if (explosion_hit)
						explosion_hit.OnExplosion(m_random_pos);
				}
			}
		}
		else if (no_target_random_time != 0 && m_targets_cnt == 0)
		{
			if (m_random_timer == 0)
			{
				m_random_timer = no_target_random_time;
				// Unlike the preview, this random point keeps its vertical part and is held for
				// no_target_random_time seconds before a new one is picked.
				m_random_pos = UnityEngine.Random.onUnitSphere * (max_range) + m_transform.position;
			}
				
			for (int i = 0; i < max_target_cnt; ++i)
			{
				// Only slot 0 shows a bolt here; every other clone is hidden.
				if (i < 1)
				{
					m_lightnings_list[i].gameObject.SetActive(true);
						
					Vector3 dir_to_random = m_random_pos - m_transform.position;
					dir = dir_to_random.normalized;
					m_lightnings_list[i].right = dir;
						
					float ray_dist_ratio = max_range * scale_ratio;
					Vector3 prevScale = m_lightnings_list[i].localScale;
					prevScale.x = ray_dist_ratio;
					m_lightnings_list[i].localScale = prevScale;
					
					if (explosion_hit)
						explosion_hit.OnExplosion(m_random_pos);
				}
				else
					m_lightnings_list[i].gameObject.SetActive(false);
			}
		}
		else
		{
			// PLAYER HIT EXP
			for (int i = 0; i < max_target_cnt; ++i)
			{
				if (i < m_targets_cnt)
				{
					m_lightnings_list[i].gameObject.SetActive(true);
						
					Vector3 dir_to_target = m_targets_list[i].position - m_transform.position;
					float ray_dist = dir_to_target.magnitude;
					dir = dir_to_target.normalized;
					
					// Targets closer than 0.1 keep their previous aim and length, which avoids
					// taking a direction from a near-zero vector.
					if (ray_dist > 0.1f)
					{
						m_lightnings_list[i].right = dir;
						
						float ray_dist_ratio = ray_dist * scale_ratio;
						Vector3 prevScale = m_lightnings_list[i].localScale;
						prevScale.x = ray_dist_ratio;
						m_lightnings_list[i].localScale = prevScale;
					}
					
					// With damage_delay 0 the timer is always 0 here, so damage is per second
					// through deltaTime; otherwise each target takes the full damage once per
					// damage_delay.
					if (m_damage_timer == 0)
					{
						m_targets_list[i].gameObject.SendMessage("OnDamage",
							(damage_delay == 0)? damage * Time.deltaTime : damage,
							SendMessageOptions.DontRequireReceiver);
					
						if (explosion_hit)
							explosion_hit.OnExplosion(m_targets_list[i].position);
					}
				}
				else
					m_lightnings_list[i].gameObject.SetActive(false);
			}
			
			// Reset after the loop so that every target is hit in the same frame.
			if (m_damage_timer == 0)
				m_damage_timer  = damage_delay;
		}
	}
	
}
