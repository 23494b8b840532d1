/*
 * Stores one explosion set per eExplosionSetType in an array, along with the hit sound and hit
 * particle effects. GetExplosionSet is static and works from the registered instance, building the
 * table on first use if none is registered yet. PlayHitSound and PlayHitParticle are called on the
 * instance to play hit feedback.
 */
using UnityEngine;

/// <summary>
/// Carries references to all ExplosionSets in the game. They are indexed by eExplosionSetType. 
/// The list can be located by only calling GetExplosionSet.
/// </summary>
[System.Serializable]
public class ExplosionSetList : MonoBehaviour 
{
	public ExplosionSet		explosion_set_plane;
	public ExplosionSet		explosion_set_tank;
	public ExplosionSet		explosion_set_factory;
	public ExplosionSet		explosion_set_freezer;
	public AudioSource		falling_sound_plane;
	public GameObject		falling_plane_particle;
	public GameObject		falling_part_particle;
	public AudioSource[]	hit_sounds;
	public ParticleEmitter	hit_particle;
	
	private ExplosionSet[]	m_explosion_set_list;
	private int				m_hit_sound_ix;
	private Transform		m_hit_particle_transform;
	
	[System.NonSerialized]
	public static ExplosionSetList s_instance;
	[System.NonSerialized]
	public static AudioSource s_hit_audio_source;

	public static void ClearStaticData()
	{
	}
	
	public virtual void InitExplosionSetList()
	{
		s_instance = this;
		
		// Index 0 stays null; each of the four sets sits at its eExplosionSetType value.
		m_explosion_set_list 			= new ExplosionSet[(int)eExplosionSetType.EXPLOSION_SET_COUNT];
		m_explosion_set_list[0] 		= null;
		m_explosion_set_list[(int)eExplosionSetType.EXPLOSION_SET_PLANE] 		= explosion_set_plane;
		m_explosion_set_list[(int)eExplosionSetType.EXPLOSION_SET_TANK] 		= explosion_set_tank;
		m_explosion_set_list[(int)eExplosionSetType.EXPLOSION_SET_FACTORY] 		= explosion_set_factory;
		m_explosion_set_list[(int)eExplosionSetType.EXPLOSION_SET_FREEZER] 		= explosion_set_freezer;
		
		// The transform is cached so each hit can move the emitter directly, and it stays null
		// when no hit particle is assigned.
		m_hit_particle_transform = (hit_particle == null) ? null : hit_particle.transform;
		
		// On standalone builds the hit particle's renderer has its maximum particle size capped at
		// 0.035.
		if(PlatformUtils.IsStandalone() && hit_particle)
		{
			ParticleRenderer pr = hit_particle.GetComponent("ParticleRenderer") as ParticleRenderer;
			if (pr)
			{
				pr.maxParticleSize = 0.035f;
			}
		}
	}
	
	public static ExplosionSet GetExplosionSet(eExplosionSetType _explosion_set_type)
	{
		// When no instance is registered, the component is taken from the weapons object and
		// initialised. If no such object exists, the method returns null.
		if (!s_instance)
		{
			GameObject owner = GlobalPlayerData.GetSafeWeaponsInstance();
			if (owner)
			{
				s_instance = owner.GetComponent(typeof(ExplosionSetList)) as ExplosionSetList;
				s_instance.InitExplosionSetList();
			} else {
				return null;
			}
		}
		// The enum value is used as the array index, so passing EXPLOSION_SET_COUNT itself would
		// be out of range.
		return s_instance.m_explosion_set_list[(int) _explosion_set_type];
	}
	
	public virtual void PlayHitSound()
	{
		// A muted listener or an empty sound list returns before the rotation index advances.
		if (AudioListener.volume == 0.0f) return;
		if (hit_sounds.Length == 0) return;
		// The sources are used in turn: with three sources the index runs 0, 1, 2 and then wraps
		// back to 0.
		s_hit_audio_source = hit_sounds[m_hit_sound_ix];
		s_hit_audio_source.Stop();
		// The pitch varies by up to 3% either way, so repeated hits don't sound the same.
		s_hit_audio_source.pitch = Random.Range(0.97f, 1.03f);
		s_hit_audio_source.Play();
		m_hit_sound_ix++;
		if (m_hit_sound_ix >= hit_sounds.Length) m_hit_sound_ix = 0;
	}
	
	public virtual void PlayHitParticle(Transform _transform)
	{
		if (!hit_particle) return;
		// The integer overload of Random.Range excludes its maximum, so the x and z offsets are
		// whole numbers from -4 to 3, and the emitter sits 5 units above the target.
		m_hit_particle_transform.position = _transform.position + new Vector3(Random.Range(-4, 4), 5, Random.Range(-4, 4));
		hit_particle.Emit(1);
	}
}
