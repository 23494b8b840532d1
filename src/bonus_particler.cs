/*
 * Holds up to 100 bonus pickups as particles of one emitter and lets the player collect them.
 * EmitBonusParticle appends a BonusData record and rebuilds all particles through
 * PrepareParticles. Update animates each record, keeps it at the player's height, fades it in and
 * drops bonuses left behind the camera. It also calls OnParticleCollision, which gives at most one
 * bonus per call to the player, plays its effect and sound, and removes it. Live records stay
 * packed in the first m_bonus_cnt slots because the last record moves into each removed slot.
 */
using UnityEngine;

[System.Serializable]
public class BonusData
{
	public int bonus_type;
	public float anim_time;
	public Vector3 position;
	public float alpha;
}

[System.Serializable]
public class BonusParticler : MonoBehaviour 
{
	public AudioSource sound_pick;
	public ParticleEmitter[] particle_pick_up;
	public Color[] particle_color;
	
	private BonusData[] m_bonus_data;
	private ParticleRenderer m_particle_renderer;
	private Particle[] m_particles;
	private ParticleEmitter m_particle_emitter;
	private int m_bonus_cnt = 0;
	private Vector2[] m_texture_offset;
	/// <summary>
	/// Index of the single bonus tested each frame for falling behind the camera; it walks forward
	/// and restarts at zero.
	/// </summary>
	private int m_check_distance_ix = 0;
	/// <summary>
	/// Seconds left before all pickup effects are hidden; zero means no countdown is running.
	/// </summary>
	private float m_pick_up_deactivate_time = 0.0f;
	
	public static BonusParticler s_instance;
	// Use this for initialization
	public virtual void  Start ()
 	{
		s_instance = this;
		m_particle_emitter = particleEmitter;
		m_particle_renderer = (ParticleRenderer)gameObject.GetComponent("ParticleRenderer");
		// All 100 records are allocated once and reused, and EmitBonusParticle refuses new bonuses
		// once they are full.
		m_bonus_data = new BonusData[100];
		for ( int i = 0; i < 100; i++ )
			m_bonus_data[i] = new BonusData();
			
		m_bonus_cnt = 0;
		m_check_distance_ix = 0;
		
		// Indexed by bonus_type, so every type must be below BONUS_COUNT. Entries that are never
		// assigned stay at zero offset.
		m_texture_offset = new Vector2[(int)eBonusType.BONUS_COUNT];
		m_texture_offset[0] = Vector2.zero;
		m_texture_offset[1] = Vector2.zero;
		m_texture_offset[2] = new Vector2(0.5f, 0.0f);
		m_texture_offset[3] = Vector2.zero;
		m_texture_offset[4] = new Vector2(0.5f, 0.5f);
		m_texture_offset[5] = Vector2.zero;
		m_texture_offset[6] = Vector2.zero;
		m_texture_offset[7] = new Vector2(0.5f, 0.5f);
		m_texture_offset[8] = new Vector2(0.5f, 0.5f);
		m_texture_offset[9] = new Vector2(0.5f, 0.5f);
		m_texture_offset[10] = new Vector2(0.5f, 0.5f);
		m_texture_offset[11] = new Vector2(0.0f, 0.5f);
		m_texture_offset[12] = Vector2.zero;
		m_texture_offset[14] = Vector2.zero;
		
		m_texture_offset[13] = Vector2.zero;
		m_texture_offset[15] = Vector2.zero;
		m_texture_offset[22] = new Vector2(0.0f, 0.0f);
		
		for ( int i = 0; i < particle_pick_up.Length; i++ )
		{
			if ( particle_pick_up[i] )
				particle_pick_up[i].gameObject.active = false;
		}
	}
	
	public virtual void  Update ()
	{
		if ( m_pick_up_deactivate_time != 0.0f )
		{
			// Example: with maxEnergy 1.0 the countdown starts at 1.1, so every pickup effect is
			// hidden about 1.1 seconds after the last pickup.
			m_pick_up_deactivate_time = Mathf.Max(0.0f, m_pick_up_deactivate_time - Time.deltaTime);
			if ( m_pick_up_deactivate_time == 0.0f )
			{
				for ( int i = 0; i < particle_pick_up.Length; i++ )
				{
					if ( particle_pick_up[i] )
						particle_pick_up[i].gameObject.active = false;
				}
			}
		}
		
		if ( m_bonus_cnt == 0 )
			return;
			
		// Called every frame with no collider, so the pickup check runs without any physics
		// collision event.
		OnParticleCollision(null);

		if ( m_bonus_cnt == 0 )
			return;

		// Only one bonus per frame is tested, and only while camera triggers are enabled;
		// otherwise the scan restarts at the first record.
		if ( m_check_distance_ix < m_bonus_cnt && camera_movement.s_instance.GetTriggersEnabled() )
		{
			// A bonus more than 5 units behind the camera along z is removed by moving the last
			// record into its slot.
			if ( m_bonus_data[m_check_distance_ix].position.z < (camera_movement.s_camera_pos.z - 5.0f) )
			{
				m_bonus_cnt--;
				if ( m_check_distance_ix != m_bonus_cnt )
				{
					m_bonus_data[m_check_distance_ix].position = m_bonus_data[m_bonus_cnt].position;
					m_bonus_data[m_check_distance_ix].bonus_type = m_bonus_data[m_bonus_cnt].bonus_type;
					m_bonus_data[m_check_distance_ix].anim_time = m_bonus_data[m_bonus_cnt].anim_time;
					m_bonus_data[m_check_distance_ix].alpha = m_bonus_data[m_bonus_cnt].alpha;
				}
				PrepareParticles();
				if ( m_bonus_cnt == 0 )
					return;
			}
			m_check_distance_ix++;
		}
		else
		{
			m_check_distance_ix = 0;
		}
		
		float material_height = player_controller.s_player_height;
		// Example: at deltaTime 1/60 the animation time grows by 0.32 per frame and wraps at 16,
		// so one cycle takes about 0.83 seconds.
		float texture_anim_mul_1 = Time.deltaTime * 19.2f;
		for ( int i = 0; i < m_bonus_cnt; i++ )
		{
			m_bonus_data[i].anim_time = Mathf.Repeat(m_bonus_data[i].anim_time + texture_anim_mul_1, 16.0f);
			// Example: anim_time 5.5 with texture offset (0.5, 0) gives 1.5 + 1 * 8 + 0.5 * 8 + 0
			// * 64 = 13.5.
			m_particles[i].energy = Mathf.Repeat(m_bonus_data[i].anim_time, 4.0f) + (Mathf.Floor(m_bonus_data[i].anim_time / 4.0f) * 8.0f) + (m_texture_offset[m_bonus_data[i].bonus_type].x * 8) + (m_texture_offset[m_bonus_data[i].bonus_type].y * 64.0f);
			m_bonus_data[i].position.y = material_height;
			m_particles[i].position =	m_bonus_data[i].position;
			
			// Alpha rises by 2 per second from 0, so a new bonus is fully opaque after half a
			// second.
			m_bonus_data[i].alpha = Mathf.Min(m_bonus_data[i].alpha + 2.0f * Time.deltaTime, 1.0f);
			Color particle_col = m_particles[i].color;
			particle_col.a = m_bonus_data[i].alpha;
			m_particles[i].color = particle_col;
		}
		// The particle array is a copy, so the edits only show once it is written back to the
		// emitter.
		m_particle_emitter.particles = m_particles;
	}
	
	public virtual void OnParticleCollision (GameObject other)
	{
	    for (int i = 0; i < m_bonus_cnt; i++)
		{
			//check for distance
			if( globals.s_gameplay_type == (int)eGameplayType.GT_AIRPLANE )
			{
				if ( !player_controller.s_instance.IsAlive() )
					continue;
				if ( (player_controller.s_player_pos - m_bonus_data[i].position).sqrMagnitude >= 10.0f * 10.0f )
					continue;
			}
		    int bonus_type = m_bonus_data[i].bonus_type;
			player_controller.s_instance.OnBonusPickUp( ( eBonusType )bonus_type );
			
			int particle_type = bonus_type;
			// With half coins, BONUS_COIN_10 to BONUS_COIN_200 use the pickup effects of
			// BONUS_COIN_5_HALF to BONUS_COIN_100_HALF.
			if ( globals.HasHalfCoins() )
			{
				switch ( bonus_type )
				{
				case (int)eBonusType.BONUS_COIN_10:
					particle_type = (int)eBonusType.BONUS_COIN_5_HALF;
					break;
				case (int)eBonusType.BONUS_COIN_50:
					particle_type = (int)eBonusType.BONUS_COIN_25_HALF;
					break;
				case (int)eBonusType.BONUS_COIN_100:
					particle_type = (int)eBonusType.BONUS_COIN_50_HALF;
					break;
				case (int)eBonusType.BONUS_COIN_200:
					particle_type = (int)eBonusType.BONUS_COIN_100_HALF;
					break;
				}
			}
			// Effects are looked up by type, so a type with no array entry or a null entry shows
			// no effect.
			if ( particle_type < particle_pick_up.Length )
			{
				if ( particle_pick_up[particle_type] )
				{
					particle_pick_up[particle_type].gameObject.active = true;
					particle_pick_up[particle_type].transform.position = m_bonus_data[i].position;
					particle_pick_up[particle_type].Emit(1);
					m_pick_up_deactivate_time = particle_pick_up[particle_type].maxEnergy + 0.1f;
				}
			}
			

			if ( sound_pick && AudioListener.volume != 0 )
			{
				// Stop then Play restarts the sound from the beginning even while it is still
				// playing.
				sound_pick.Stop();
				sound_pick.Play();
			}

			
			
			m_bonus_cnt--;
			if ( i != m_bonus_cnt )
			{
				m_bonus_data[i].position = m_bonus_data[m_bonus_cnt].position;
				m_bonus_data[i].bonus_type = m_bonus_data[m_bonus_cnt].bonus_type;
				m_bonus_data[i].anim_time = m_bonus_data[m_bonus_cnt].anim_time;
				m_bonus_data[i].alpha = m_bonus_data[m_bonus_cnt].alpha;
			}
			PrepareParticles();
			if ( m_bonus_cnt != 0 ) 
				m_particle_emitter.particles = m_particles;
			// Only one bonus is collected per call; others in range are taken on later frames.
			break;
		}
	}
	
	public virtual void  PrepareParticles ()
	{
		// Rebuilds from the records: old particles are cleared, then m_bonus_cnt new ones are
		// emitted and overwritten.
		m_particle_emitter.ClearParticles();
		if ( m_bonus_cnt == 0 )
			return;
		m_particle_emitter.Emit(m_bonus_cnt);
		m_particles = m_particle_emitter.particles;
		for ( int i = 0; i < m_bonus_cnt; i++ )
		{
			m_particles[i].position =	m_bonus_data[i].position;
			m_particles[i].energy = Mathf.Repeat(m_bonus_data[i].anim_time, 4.0f) + (Mathf.Floor(m_bonus_data[i].anim_time / 4.0f) * 8.0f) + (m_texture_offset[m_bonus_data[i].bonus_type].x * 8) + (m_texture_offset[m_bonus_data[i].bonus_type].y * 64.0f);
			m_particles[i].size = m_particle_emitter.maxSize;
			// particle_color is indexed by bonus type, so it needs an entry for every spawned
			// type; its alpha is then replaced by the record's fade value.
			m_particles[i].color =	particle_color[m_bonus_data[i].bonus_type];
			Color particle_col = m_particles[i].color;
			particle_col.a = m_bonus_data[i].alpha;
			m_particles[i].color = particle_col;
			m_particles[i].velocity = new Vector3(0.0f, 0.0f, 0.1f);
		}
	}
	
	public virtual void EmitBonusParticle(eBonusType bonus_type, Vector3 spawn_pos)
	{
		// When 100 bonuses are already live, the request is ignored.
		if ( m_bonus_cnt < 100 )
		{
			m_bonus_data[m_bonus_cnt].position = spawn_pos;
			m_bonus_data[m_bonus_cnt].bonus_type = ( int )bonus_type;
			// New bonuses start at the first animation step and fully transparent, then fade in
			// during Update.
			m_bonus_data[m_bonus_cnt].anim_time = 0;
			m_bonus_data[m_bonus_cnt].alpha = 0;
			m_bonus_cnt++;
			PrepareParticles();
			m_particle_emitter.particles = m_particles;
		}
	}
	
	public virtual bool IsBonusTypeSpawned(eBonusType _bonus_type)
	{
		for ( int i = 0; i < m_bonus_cnt; ++i )
		{
			// Scans only the live records, so removed bonuses are never matched.
			if ( m_bonus_data[i].bonus_type == ( int )_bonus_type )
				return true;
		}
		return false;
	}
}
