/*
 * Runs the same survival cycle as the base class: pausing, group timers, template selection,
 * chained follow-ups and the attacker cap. The difference is placement: each launched attack is
 * centred on the player and moved to one of four sides, turned to face inward. All state is the
 * inherited protected fields, so base Start must already have collected the groups and loaded any
 * checkpoint.
 */
using System;
using UnityEngine;

[Serializable]
public class GameplaySurvivalArena : GameplaySurvival
{
	/// <summary>
	/// Repeats the base Update with different placement; selection and timing changes must be made
	/// in both.
	/// </summary>
	public override void Update()
	{
		// A pause or a win freezes both the health multiplier and spawning for this frame.
		if ( player_controller.s_paused || m_level_win )
		{
			return;
		}

		m_health_mp_time += Time.deltaTime;
		DamageManager.CalcSurvivalHealthMP( m_health_mp_time );

		if ( !m_spawning_enabled )
		{
			return;
		}
		m_next_attack_time -= Time.deltaTime;
		// Both timers count down together, so group time keeps running while the next attack
		// waits.
		m_next_group_time -= Time.deltaTime;
		if ( m_next_attack_time > 0 )
		{
			return;
		}
		// The group timer is only checked here, after the attack timer has run out.
		if ( m_next_group_time <= 0 )
		{
			m_group_ix++;
			if ( m_group_ix >= m_attack_groups.Length )
			{
				m_group_ix = 0;
			}
			m_attack_templates = m_attack_groups[ m_group_ix ].GetAttackTemplates();
			m_next_group_time = m_attack_groups[ m_group_ix ].time;
			m_attack = null;
			m_attack_info = null;
			// Clearing the last index is needed because it indexes the previous group's template
			// array.
			m_last_attack_ix = -1;
		}
		if ( m_attack_info == null )
		{
			// The integer overload excludes the upper bound, so the index is 0 to Length - 1.
			int ix = UnityEngine.Random.Range( 0, m_attack_templates.Length );
			if ( m_attack_templates[ ix ].used_cnt != 0 || ix == m_last_attack_ix || IsChainAttackUsed( ix ) ||
				 ( m_last_attack_ix != -1 && m_attack_templates[ m_last_attack_ix ].chain_attack_start_ix == ix ) )
			{
				ix = UnityEngine.Random.Range( 0, m_attack_templates.Length );
			}
			if ( m_attack_templates[ ix ].used_cnt != 0 || ix == m_last_attack_ix || IsChainAttackUsed( ix ) ||
				 ( m_last_attack_ix != -1 && m_attack_templates[ m_last_attack_ix ].chain_attack_start_ix == ix ) )
			{
				int i;
				for ( i = 0; i < m_attack_templates.Length; i++ )
				{
					// The scan skips chain members, so they are only reached through their chain's
					// start.
					if ( m_attack_templates[ i ].used_cnt == 0 && m_attack_templates[ i ].chain_attack_start_ix == -1 )
					{
						ix = i;
						break;
					}
				}
				// i reaches Length only when the scan above found no template to break on.
				if ( i == m_attack_templates.Length )
				{
					for ( i = 0; i < m_attack_templates.Length; i++ )
					{
						// Example: counts 2, 1, 0 become 1, 0, 0.
						m_attack_templates[ i ].used_cnt = Mathf.Max( 0, m_attack_templates[ i ].used_cnt - 1 );
					}
					for ( i = 0; i < m_attack_templates.Length; i++ )
					{
						if ( i != m_last_attack_ix && ( m_last_attack_ix == -1 || m_attack_templates[ m_last_attack_ix ].chain_attack_start_ix != i ) )
						{
							ix = i;
							break;
						}
					}
				}
			}
			if ( m_attack_templates[ ix ].chain_attack_start_ix != -1 )
			{
				ix = m_attack_templates[ ix ].chain_attack_start_ix;
			}
			m_attack_info = m_attack_templates[ ix ];
			m_last_attack_ix = ix;
			// Returning with m_attack_info set means the next expiry launches this attack without
			// choosing again.
			if ( m_attack_info.attack_template != null && m_attack_info.attack_template.survival_attack_delay > 0 )
			{
				m_next_attack_time = m_attack_info.attack_template.survival_attack_delay;
				return;
			}
		}
		// The count rises even for entries with no attack template, such as trigger-only entries.
		m_attack_info.used_cnt++;
		m_attack = m_attack_info.attack_template;
		if ( m_attack != null )
		{
			// Picks one of four sides: 0 and 2 shift along z, 1 and 3 along x.
			int rand = UnityEngine.Random.Range( 0, 4 );
			// Attack is centred on the player first, then pushed out to the chosen side.
			float z_offset = player_controller.s_player_pos.z;
			// Only z and x are replaced; the template's own height is kept.
			m_attack.transform.position = new Vector3( m_attack.transform.position.x, m_attack.transform.position.y, z_offset );
			float x_offset = player_controller.s_player_pos.x;
			m_attack.transform.position = new Vector3( x_offset, m_attack.transform.position.y, m_attack.transform.position.z );

	        // Screen.height / 2 is integer division, so a 1081-pixel-high screen still gives 540.
	        if ( rand == 0 )
	        {
	            // Offsets use screen size in pixels as world distance: on a 1080-pixel-high screen
	            // the attack starts 540 units away in z.
	            float new_z = m_attack.transform.position.z - Screen.height / 2;
	            m_attack.transform.position = new Vector3( m_attack.transform.position.x, m_attack.transform.position.y, new_z );
	            Vector3 new_angles = new Vector3( 0, 0, 0 );
	            Quaternion rotation = m_attack.transform.rotation;
	            rotation.eulerAngles = new_angles;
	            m_attack.transform.rotation = rotation;
	        }
	        else if ( rand == 1 )
	        {
	            // Sideways offset is a third of the screen width, e.g. 640 units on a
	            // 1920-pixel-wide screen.
	            float new_x = m_attack.transform.position.x - Screen.width / 3;
	            m_attack.transform.position = new Vector3( new_x, m_attack.transform.position.y, m_attack.transform.position.z );
	            // Yaw is set so the attack faces the player: 0 from behind, 90 from the left, 180
	            // from ahead, -90 from the right.
	            Vector3 new_angles = new Vector3( 0, 90, 0 );
	            Quaternion rotation = m_attack.transform.rotation;
	            rotation.eulerAngles = new_angles;
	            m_attack.transform.rotation = rotation;
	        }
	        else if ( rand == 2 )
	        {
	            // Mirror of case 0: the attack starts ahead of the player and is turned 180
	            // degrees to come back.
	            float new_z = m_attack.transform.position.z + Screen.height / 2;
	            m_attack.transform.position = new Vector3( m_attack.transform.position.x, m_attack.transform.position.y, new_z );
	            Vector3 new_angles = new Vector3( 0, 180, 0 );
	            Quaternion rotation = m_attack.transform.rotation;
	            rotation.eulerAngles = new_angles;
	            m_attack.transform.rotation = rotation;
	        }
	        else if ( rand == 3 )
	        {
	            // Mirror of case 1: the attack starts to the right, facing -90 degrees.
	            float new_x = m_attack.transform.position.x + Screen.width / 3;
	            m_attack.transform.position = new Vector3( new_x, m_attack.transform.position.y, m_attack.transform.position.z );
	            Vector3 new_angles = new Vector3( 0, -90, 0 );
	            Quaternion rotation = m_attack.transform.rotation;
	            rotation.eulerAngles = new_angles;
	            m_attack.transform.rotation = rotation;
	        }

			// This flag is only ever set here, never cleared.
			if ( m_attack_info.was_used == 0 )
			{
				m_attack_info.was_used = 1;
			}
			// Same cap as the base mode: 2 + waves * 0.25, starting from 100 waves.
			m_attack.SetAttackerCount( Mathf.Min( m_attack.attacker_count, 2 + m_waves_cnt * 0.25f ) );
			m_attack.SetShootsCount( m_attack.shoots_cnt );
			m_attack.SurvivalInit();
			StartCoroutine( m_attack.SpawnAll() );
			m_waves_cnt++;

			// A follow-up is taken only if it is unused; m_attack_info then stays set, so after
			// next_attack_delay the follow-up launches without a new choice.
			if ( m_attack_info.use_next_attack && m_attack_templates[ m_last_attack_ix + 1 ].used_cnt == 0 )
			{
				m_next_attack_time = m_attack_info.next_attack_delay;
				m_last_attack_ix++;
				m_attack_info = m_attack_templates[ m_last_attack_ix ];
			}
			else
			{
			    // Example: a total attack time of 10 with attack_delays -3 waits 7 seconds; a
			    // total of 4 gives 1, which is raised to 2.
			    m_next_attack_time = Mathf.Max( 2, m_attack.GetTotalAttackTime() + attack_delays );
				m_attack_info = null;
			}
		}
		else if ( m_attack_info.trigger != null )
		{
			// A trigger-only entry fires its trigger and then waits a fixed 1 second before the
			// next choice.
			m_attack_info.trigger.OnTriggerEnterMy();
			m_next_attack_time = 1;
			m_attack_info = null;
		}
	}
}
