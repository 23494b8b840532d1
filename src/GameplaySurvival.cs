/*
 * Runs survival-mode enemy spawning. Start collects the active child SurvivalAttackGroup objects,
 * sorts them by name and begins with the first group, or with a debug-chosen one. Each Update
 * counts down the attack and group timers, picks an attack template from the current group and
 * launches its spline spawn as a coroutine. Groups advance in a loop when their time runs out.
 * Within a group, selection avoids repeats, used chain parts and the previous pick while other
 * templates remain. Group index, group timer and the health-multiplier clock are saved to and
 * restored from ObscuredPrefs for checkpoints.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class GameplaySurvival : MonoBehaviour
{
	[NonSerialized]
	public static GameplaySurvival s_instance;
	/// <summary>
	/// Attack list of the current group; it is replaced whenever the group index changes, and its
	/// used_cnt values drive the selection in Update.
	/// </summary>
	protected SurvivalAttackInfo[] m_attack_templates;
	protected bool m_level_win;
	protected bool m_spawning_enabled = true;
	public SurvivalAttackGroup debug_start_group;
	protected SurvivalAttackGroup[] m_attack_groups;
	/// <summary>
	/// Seconds left before switching to the next group; it is checked only when an attack is due,
	/// so a group can overrun by up to one attack delay.
	/// </summary>
	protected float m_next_group_time;
	/// <summary>
	/// Added to an attack's total time to get the pause before the next one; negative values let
	/// attacks overlap, and Update puts a floor of 2 seconds on the result.
	/// </summary>
	public float attack_delays = -3f;
	protected float m_next_attack_time = 3f;
	public int airplanes_alive_for_next_attack = 2;
	/// <summary>
	/// Counts launched waves and raises the attacker cap as 2 + waves/4; Start sets it to 100,
	/// giving a cap of 27 from the first wave.
	/// </summary>
	protected int m_waves_cnt;
	protected attack_spline m_attack;
	protected SurvivalAttackInfo m_attack_info;
	/// <summary>
	/// Index of the last picked template, or -1 after a group change; it is used to avoid immediate
	/// repeats and to step to the next template for follow-up attacks.
	/// </summary>
	protected int m_last_attack_ix = -1;
	protected int m_group_ix;
	protected AnimationCurveMy m_health_curve;
	/// <summary>
	/// Seconds of unpaused play fed to DamageManager.CalcSurvivalHealthMP; saved with checkpoints.
	/// </summary>
	protected float m_health_mp_time;
	public static void ClearStaticData()
	{
		s_instance = null;
	}
	public static int SurvivalAttackGroupNameComparer( SurvivalAttackGroup a, SurvivalAttackGroup b )
	{
		return string.Compare( a.gameObject.name, b.gameObject.name, StringComparison.OrdinalIgnoreCase );
	}
	public virtual void Start()
	{
		// The multiplier is reset before the mode check, so other modes also start with 1.
		DamageManager.s_survival_health_mp = 1;

		if ( globals.s_game_mode != (int)eGameMode.GM_SURVIVE )
		{
			s_instance = null;
			gameObject.SetActive( false );
			return;
		}
		s_instance = this;

		m_health_curve = (AnimationCurveMy)gameObject.GetComponentInChildren( typeof(AnimationCurveMy) );

		List< SurvivalAttackGroup > attack_groups_list = new List< SurvivalAttackGroup >();
		foreach ( Transform t in transform )
		{
			// Only active children that carry a SurvivalAttackGroup count.
			if ( t.gameObject.active && t.GetComponent( typeof( SurvivalAttackGroup ) ) )
			{
				attack_groups_list.Add( (SurvivalAttackGroup)t.GetComponent( typeof( SurvivalAttackGroup ) ) );
			}
		}

		// With no groups the component disables itself and clears s_instance, so callers must
		// null-check s_instance.
		if ( attack_groups_list.Count == 0 )
		{
			attack_groups_list = null;
			s_instance = null;
			gameObject.SetActive( false );
			return;
		}

		// Case-insensitive ordinal name order sets the group sequence; for example, names a_1 and
		// B_2 run in that order.
		attack_groups_list.Sort( delegate( SurvivalAttackGroup a, SurvivalAttackGroup b ) { return string.Compare( a.gameObject.name, b.gameObject.name, StringComparison.OrdinalIgnoreCase ); } );
		m_attack_groups = attack_groups_list.ToArray();

		for ( int i = 0; i < m_attack_groups.Length; i++ )
		{
			m_attack_groups[ i ].InitGroup();
			// When globals.s_debug is set, a chosen debug_start_group overrides the starting
			// index; otherwise the first sorted group is used.
			if ( globals.s_debug && debug_start_group && debug_start_group == m_attack_groups[ i ] )
			{
				m_group_ix = i;
			}
		}

		m_attack_templates = m_attack_groups[ m_group_ix ].GetAttackTemplates();
		// The first group's time is lengthened by the initial attack delay, since that delay
		// elapses before any attack.
		m_next_group_time = m_attack_groups[ m_group_ix ].time + m_next_attack_time;

		m_waves_cnt = 100;

		// A checkpoint load overwrites the index and timers; otherwise the saved progress is
		// cleared, but only once gui_main_menu is initialized.
		if ( globals.s_load_check_point )
		{
			OnLoadCheckPoint();
		}
		else if ( gui_main_menu.s_initialized )
		{
			OnClearCheckPoint();
		}
	}
	public virtual void OnLoadCheckPoint()
	{
		if ( ObscuredPrefs.HasKey( "s_group_ix" ) )
		{
			m_group_ix = ObscuredPrefs.GetInt( "s_group_ix", m_group_ix );
			// The clamp guards against a saved index beyond the current group count.
			m_group_ix = Mathf.Clamp( m_group_ix, 0, m_attack_groups.Length - 1 );
			m_attack_templates = m_attack_groups[ m_group_ix ].GetAttackTemplates();
			// Missing keys fall back to the group's full time and a zero health clock.
			m_next_group_time = ObscuredPrefs.GetFloat( "s_next_group_time", m_attack_groups[ m_group_ix ].time );
			m_health_mp_time = ObscuredPrefs.GetFloat( "m_survival_health_mp_time", 0 );
		}
	}
	public virtual void OnSaveCheckPoint()
	{
		ObscuredPrefs.SetInt( "s_group_ix", m_group_ix );
		ObscuredPrefs.SetFloat( "s_next_group_time", m_next_group_time );
		ObscuredPrefs.SetFloat( "m_survival_health_mp_time", m_health_mp_time );
	}
	public static void OnClearCheckPoint()
	{
		// Only the group index key is removed; OnLoadCheckPoint reads the other keys only when
		// this one exists.
		ObscuredPrefs.DeleteKey( "s_group_ix" );
	}
	protected virtual bool IsChainAttackUsed( int _attack_ix )
	{
		// True when the template belongs to a chain (chain_attack_start_ix is not -1) whose start
		// template has a nonzero used_cnt.
		bool res =  ( m_attack_templates[ _attack_ix ].chain_attack_start_ix != -1 );
		if ( res )
		{
			res =  ( m_attack_templates[ m_attack_templates[ _attack_ix ].chain_attack_start_ix ].used_cnt > 0 );
		}
		return res;
	}
	public virtual void Update()
	{
		if ( player_controller.s_paused || m_level_win )
		{
			return;
		}

		// The health clock runs even while spawning is disabled, but it stops while paused or
		// after a win.
		m_health_mp_time += Time.deltaTime;
		DamageManager.CalcSurvivalHealthMP( m_health_mp_time );

		if ( !m_spawning_enabled )
		{
			return;
		}
		m_next_attack_time -= Time.deltaTime;
		m_next_group_time -= Time.deltaTime;
		if ( m_next_attack_time > 0 )
		{
			return;
		}
		if ( m_next_group_time <= 0 )
		{
			// Groups wrap around to the first after the last, and any pending follow-up attack is
			// dropped.
			m_group_ix++;
			if ( m_group_ix >= m_attack_groups.Length )
			{
				m_group_ix = 0;
			}
			m_attack_templates = m_attack_groups[ m_group_ix ].GetAttackTemplates();
			m_next_group_time = m_attack_groups[ m_group_ix ].time;
			m_attack = null;
			m_attack_info = null;
			m_last_attack_ix = -1;
		}
		if ( m_attack_info == null )
		{
			// Up to two random picks are tried; each is rejected if already used, equal to the
			// last pick, part of a used chain, or the start of the last pick's chain.
			int ix = UnityEngine.Random.Range( 0, m_attack_templates.Length );
			if ( m_attack_templates[ ix ].used_cnt != 0 || ix == m_last_attack_ix || IsChainAttackUsed( ix ) ||
				 ( m_last_attack_ix != -1 && m_attack_templates[ m_last_attack_ix ].chain_attack_start_ix == ix ) )
			{
				ix = UnityEngine.Random.Range( 0, m_attack_templates.Length );
			}
			if ( m_attack_templates[ ix ].used_cnt != 0 || ix == m_last_attack_ix || IsChainAttackUsed( ix ) ||
				 ( m_last_attack_ix != -1 && m_attack_templates[ m_last_attack_ix ].chain_attack_start_ix == ix ) )
			{
				// As a fallback, take the first unused template that is not in a chain; if none
				// exists, lower every used count by one and take the first template that is
				// neither the last pick nor its chain start.
				int i;
				for ( i = 0; i < m_attack_templates.Length; i++ )
				{
					if ( m_attack_templates[ i ].used_cnt == 0 && m_attack_templates[ i ].chain_attack_start_ix == -1 )
					{
						ix = i;
						break;
					}
				}
				if ( i == m_attack_templates.Length )
				{
					for ( i = 0; i < m_attack_templates.Length; i++ )
					{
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
			// Picking any member of a chain launches the chain from its start template.
			if ( m_attack_templates[ ix ].chain_attack_start_ix != -1 )
			{
				ix = m_attack_templates[ ix ].chain_attack_start_ix;
			}
			m_attack_info = m_attack_templates[ ix ];
			m_last_attack_ix = ix;
			// A template with a survival_attack_delay is held in m_attack_info and launched only
			// when that delay expires, on a later Update.
			if ( m_attack_info.attack_template != null && m_attack_info.attack_template.survival_attack_delay > 0 )
			{
				m_next_attack_time = m_attack_info.attack_template.survival_attack_delay;
				return;
			}
		}
		m_attack_info.used_cnt++;
		m_attack = m_attack_info.attack_template;
		if ( m_attack != null )
		{
			// Place the spawn spline at the camera's z, pushed by the landscape offset in
			// landscape orientation.
			float z_offset = camera_movement.s_camera_pos.z + ( PlatformUtils.IsLandscape() ? camera_movement.s_landscape_z_offset : 0 );
			m_attack.transform.position = new Vector3( m_attack.transform.position.x, m_attack.transform.position.y, z_offset );

			if ( m_attack_info.was_used == 0 )
			{
				m_attack_info.was_used = 1;
			}
			// For example, at m_waves_cnt 104 the cap is 28, so a template asking for 30 attackers
			// gets 28.
			m_attack.SetAttackerCount( Mathf.Min( m_attack.attacker_count, 2 + m_waves_cnt * 0.25f ) );
			m_attack.SetShootsCount( m_attack.shoots_cnt );
			m_attack.SurvivalInit();
			StartCoroutine( m_attack.SpawnAll() );
			m_waves_cnt++;

			// A follow-up keeps m_attack_info set to the next template, so the next due Update
			// launches it without selection, and AllAttackersDestroyed leaves the timer alone.
			if ( m_attack_info.use_next_attack && m_attack_templates[ m_last_attack_ix + 1 ].used_cnt == 0 )
			{
				m_next_attack_time = m_attack_info.next_attack_delay;
				m_last_attack_ix++;
				m_attack_info = m_attack_templates[ m_last_attack_ix ];
			}
			else
			{
			    // For example, a total time of 10 s with attack_delays of -3 gives a 7 s wait.
			    m_next_attack_time = Mathf.Max( 2, m_attack.GetTotalAttackTime() + attack_delays );
				m_attack_info = null;
			}
		}
		else if ( m_attack_info.trigger != null )
		{
			// A template with no spline but with a trigger fires the trigger and retries selection
			// one second later.
			m_attack_info.trigger.OnTriggerEnterMy();
			m_next_attack_time = 1;
			m_attack_info = null;
		}
	}
	public virtual void AllAttackersDestroyed( attack_spline _attack )
	{
		// Clearing a wave early shortens the wait to the spline's survival_next_attack_delay, but
		// only for the current attack with no follow-up pending.
		if ( m_attack == _attack && m_attack_info == null )
		{
			m_next_attack_time = m_attack.survival_next_attack_delay;
			m_attack = null;
		}
	}
	public virtual void OnLevelWin()
	{
		m_level_win = true;
		if ( player_controller.s_instance )
		{
			player_controller.s_instance.OnSurvivalLevelReload();
		}
	}
	public virtual void SetSpawningEnabled( bool _spawning_enabled )
	{
	  m_spawning_enabled = _spawning_enabled;
	}
	public virtual void OnSpawningEnable()
	{
	  // A zero timer makes the next unpaused Update launch an attack at once.
	  m_next_attack_time = 0;
	  SetSpawningEnabled( true );
	}
	public virtual void OnStartNextGroup()
	{
	  // Both timers at zero make the next Update switch group and attack immediately.
	  m_next_attack_time = 0;
	  m_next_group_time = 0;
	}
	public virtual void OnSpawningDisable()
	{
	  SetSpawningEnabled( false );
	}
	public virtual string GetGroupName()
	{
	  // Returns a single space when the component is inactive or has no groups.
	  if ( !gameObject.activeSelf || m_attack_groups == null || m_attack_groups.Length == 0 )
	  {
		return " ";
	  }
	  return m_attack_groups[ m_group_ix ].gameObject.name;
	}
}
