/*
 * Plays an explosion's effects at a point: up to four particle objects, two sounds, a light taken
 * from a ring of ten, and an optional wind zone. Awake packs the four particle fields into slots,
 * hides the objects that will be copied or moved, builds the light ring and clamps the wind
 * timings. Each OnExplosion entry point starts separate coroutines for particles, sound and wind,
 * so those three run side by side. State carried between explosions: the light ring index, the
 * hide countdown for moved particles, the last sound time, and a static wind zone id counter
 * shared by every instance.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class explosion : ExplosionBase
{
	// Particles stuff
	public GameObject particle_1;
	/// <summary>
	/// Seconds waited before this slot fires; the waits run one after another, so slot 2 starts
	/// after delay 1 plus delay 2.
	/// </summary>
	public float particle_delay_1;
	/// <summary>
	/// Added to the explosion position's y when placing this slot's particles.
	/// </summary>
	public float particle_offset_y_1;

	public GameObject particle_2;
	public float particle_delay_2;
	public float particle_offset_y_2;

	public GameObject particle_3;
	public float particle_delay_3;
	public float particle_offset_y_3;

	public GameObject particle_4;
	public float particle_delay_4;
	public float particle_offset_y_4;

	// if true the particle is instanced everytime (until the particle is simple, the performance counts)
	public bool particle_instanced = true;
	// if true the given particle is repositioned around at the exploding position; otherwise handled manually
	public bool particle_set_pos;
	// if true, the particle system will be set to the exploding position and rotation; otherwise handled manually
	public bool particle_set_rot;

	// Sound stuff
	public AudioSource sound_1;
	public float sound_delay_1;
	/// <summary>
	/// Pitch is drawn from 1 - r to 1 + r, so 0.1 gives 0.9 to 1.1; zero leaves the pitch as it is.
	/// </summary>
	public float randomize_pitch_1;
	public AudioSource sound_2;
	public float sound_delay_2;
	public float randomize_pitch_2;
	/// <summary>
	/// Minimum seconds between two sound plays of this object; calls inside the gap play nothing,
	/// and zero turns the gate off.
	/// </summary>
	public float delay_between_sounds;

	/// <summary>
	/// Objects switched off once in Awake.
	/// </summary>
	public GameObject[] disable_particles;

	// Wind stuff
	public float wind_zone_radius;
	/// <summary>
	/// A radius or intensity of zero skips the wind coroutine entirely.
	/// </summary>
	public float wind_zone_intensity;
	/// <summary>
	/// Attack and decay are raised to at least 0.1 in Awake, since ExplosionWindZone divides by
	/// them.
	/// </summary>
	public float wind_zone_attack_time = 1.0f;
	public float wind_zone_decay_time = 2.0f;
	public bool wind_zone_use_explosion_curve;

	
	// Light stuff
	public Light explosion_light;
	/// <summary>
	/// Raises the light by this amount, or with freeze_light moves it this far back along the
	/// camera's forward axis.
	/// </summary>
	public float explosion_light_offset_y;
	public bool freeze_light;

	
	/// <summary>
	/// Longest particle lifetime among the slots plus one second; only computed when
	/// particle_set_pos is on, and used as the hide countdown.
	/// </summary>
	private float m_max_energy;
	/// <summary>
	/// Seconds left before moved particles are hidden; zero means no countdown is running, so the
	/// next explosion starts one instead of refreshing it.
	/// </summary>
	private float m_deactivate_time;
	
	/// <summary>
	/// Four slots, one per particle field; Awake fills all four even when a field is empty, so
	/// loops test particle_go without checking the slot for null.
	/// </summary>
	private ParticleExplosionInfo[] m_particle_info_list = new ParticleExplosionInfo[4];
	
	private Light[] m_explosion_light_instances;
	/// <summary>
	/// Next ring slot to light; it wraps, so the eleventh explosion reuses the first light and
	/// restarts its animation.
	/// </summary>
	private int m_explosion_light_ix;
	private Light m_explosion_light_current;
	
	/// <summary>
	/// Reset to zero in OnDisable, so after re-enabling, the gate measures from level load.
	/// </summary>
	private float m_last_sound_play_time;
	
	/// <summary>
	/// Shared by all explosions; each started wind zone takes the current value and increments it,
	/// so zones get distinct ids within the manager.
	/// </summary>
	[System.NonSerialized]
	public static int s_wind_zone_id;

	
	/// <summary>
	/// Walks the shared instance list, hiding every light and stopping every running coroutine of
	/// each listed explosion.
	/// </summary>
	public static void ClearStaticData()
	{
		for (int i = 0; i < s_explosion_instances_cnt; ++i) {
			if (s_explosion_instance_list[i] != null) {
				s_explosion_instance_list[i].DeactivateLightsAll();
				s_explosion_instance_list[i].StopAllCoroutines();
			}
		}
	}

	/// <summary>
	/// Order matters: slots are filled before they are hidden and before their lifetimes are read
	/// for m_max_energy.
	/// </summary>
	public override void Awake()
	{
		ParticleExplosionInfo part_exp_info;

		part_exp_info = new ParticleExplosionInfo();
		if (particle_1) {
			part_exp_info.particle_go = particle_1;
			part_exp_info.particle_transform = particle_1.transform;
			part_exp_info.particle_emitter = particle_1.particleEmitter;
			part_exp_info.particle_shuriken = particle_1.particleSystem;
			part_exp_info.particle_delay = particle_delay_1;
			part_exp_info.particle_offset_y = particle_offset_y_1;
		}

		m_particle_info_list[0] = part_exp_info;

		part_exp_info = new ParticleExplosionInfo();
		if (particle_2) {
			part_exp_info.particle_go = particle_2;
			part_exp_info.particle_transform = particle_2.transform;
			part_exp_info.particle_emitter = particle_2.particleEmitter;
			part_exp_info.particle_shuriken = particle_2.particleSystem;
			part_exp_info.particle_delay = particle_delay_2;
			part_exp_info.particle_offset_y = particle_offset_y_2;
		}

		m_particle_info_list[1] = part_exp_info;

		part_exp_info = new ParticleExplosionInfo();
		if (particle_3) {
			part_exp_info.particle_go = particle_3;	
			part_exp_info.particle_transform = particle_3.transform;
			part_exp_info.particle_emitter = particle_3.particleEmitter;
			part_exp_info.particle_shuriken = particle_3.particleSystem;
			part_exp_info.particle_delay = particle_delay_3;
			part_exp_info.particle_offset_y = particle_offset_y_3;
		}

		m_particle_info_list[2] = part_exp_info;
		
		part_exp_info = new ParticleExplosionInfo();
		if (particle_4) {
			part_exp_info.particle_go = particle_4;
			part_exp_info.particle_transform = particle_4.transform;
			part_exp_info.particle_emitter = particle_4.particleEmitter;
			part_exp_info.particle_shuriken = particle_4.particleSystem;
			part_exp_info.particle_delay = particle_delay_4;
			part_exp_info.particle_offset_y = particle_offset_y_4;
		}

		m_particle_info_list[3] = part_exp_info;
		
		// Copied particles serve only as templates and moved ones are shown on demand, so both
		// start hidden.
		if (particle_instanced || particle_set_pos) {
		
			for (int i = 0; i < m_particle_info_list.Length; ++i) {
				if (m_particle_info_list[i].particle_go) {
					m_particle_info_list[i].particle_go.SetActive(false);
				}
			}
		}
		
		if (disable_particles.Length > 0) {
			for (int part_i = 0; part_i < disable_particles.Length; ++part_i) {
				if (disable_particles[part_i]) {
					disable_particles[part_i].active = false;
				}
			}
		}

		// Lifetimes of 1.5 and 2 seconds give m_max_energy 2 + 1 = 3.
		if (particle_set_pos) {
			for (int i = 0; i < m_particle_info_list.Length; ++i) {
				if (m_particle_info_list[i].GetEnergy() > m_max_energy) {
					m_max_energy = m_particle_info_list[i].GetEnergy();
				}
			}
			++m_max_energy;
		}

		if (explosion_light) {
			explosion_light.gameObject.SetActive(false);
			
			// The scene light plus nine copies parented to this object, so up to ten overlapping
			// explosions each get their own light.
			m_explosion_light_instances = new Light[10];
			m_explosion_light_instances[0] = explosion_light;
			for (int i = 1; i < m_explosion_light_instances.Length; ++i) {
				m_explosion_light_instances[i] = (Light)Instantiate(explosion_light, Vector3.zero, Quaternion.identity);
				m_explosion_light_instances[i].gameObject.SetActive(false);
				m_explosion_light_instances[i].transform.parent = transform;
			}
		}
		
		// Keeps the SmoothStep fraction in ExplosionWindZone from dividing by zero.
		wind_zone_attack_time = Mathf.Max(0.1f, wind_zone_attack_time);
		wind_zone_decay_time = Mathf.Max(0.1f, wind_zone_decay_time);
	}

	public override void OnExplosion(Vector3 pos)
	{
		StartCoroutine(ExplosionParticle(pos, Quaternion.identity, false, null));
		StartCoroutine(ExplosionSound(pos));
		
		// don't call the ExplosionWindZone if not needed
		if (wind_zone_radius != 0 && wind_zone_intensity != 0) {
			StartCoroutine(ExplosionWindZone(pos));
		}
	}
	
	/// <summary>
	/// With particle_set_rot the object is moved and turned, then fires at its own transform;
	/// otherwise rot is ignored.
	/// </summary>
	public override void OnExplosion(Vector3 pos, Quaternion rot)
	{
		if (particle_set_rot) {
			transform.position = pos;
			transform.rotation = rot;
			OnExplosionSelf();
		}
		else {
			StartCoroutine(ExplosionParticle(pos, Quaternion.identity, false, null));
			StartCoroutine(ExplosionSound(pos));
			
			// don't call the ExplosionWindZone if not needed
			if (wind_zone_radius != 0 && wind_zone_intensity != 0) {
				StartCoroutine(ExplosionWindZone(pos));
			}
		}
	}
	
	/// <summary>
	/// Copies are parented to _attach_to; sound and wind use only its position at the moment of the
	/// call.
	/// </summary>
	public override void OnExplosion(Transform _attach_to)
	{
		StartCoroutine(ExplosionParticle(_attach_to.position, Quaternion.identity, false, _attach_to));
		StartCoroutine(ExplosionSound(_attach_to.position));
		
		if (wind_zone_radius != 0 && wind_zone_intensity != 0) {
			StartCoroutine(ExplosionWindZone(_attach_to.position));
		}
	}

	public override void OnExplosionSelf()
	{
		StartCoroutine(ExplosionParticle(transform.position, Quaternion.identity, false, null));
		StartCoroutine(ExplosionSound(transform.position));
		
		if (wind_zone_radius != 0 && wind_zone_intensity != 0) {
			StartCoroutine(ExplosionWindZone(transform.position));
		}
	}
	
	/// <summary>
	/// Walks the four slots in order. Copied slots are placed at pos plus offset with emission on;
	/// moved slots reposition the shared object and emit one burst; otherwise slot 0 emits one
	/// burst and later slots switch on continuous emission. The light is handled after slot 0,
	/// whether or not that slot holds particles.
	/// </summary>
	public override IEnumerator ExplosionParticle(Vector3 pos, Quaternion rot, bool use_rot, Transform _attach_to)
	{
		GameObject instance = null;
		ParticleExplosionInfo part_exp_info;
		
		for (int particle_index = 0; particle_index < m_particle_info_list.Length; ++particle_index) {
			
			part_exp_info = m_particle_info_list[particle_index];
			if (part_exp_info.particle_go) {
			
				// Yielding here makes every later slot, and the light, wait for this delay too.
				if (part_exp_info.particle_delay != 0) {
					yield return new WaitForSeconds(part_exp_info.particle_delay);
				}
			
				if (particle_instanced) {
					instance = (GameObject)GameObject.Instantiate(part_exp_info.particle_go, pos + new Vector3(0, part_exp_info.particle_offset_y, 0), Quaternion.identity);
					instance.SetActive(true);
										
					if (instance.particleEmitter) {
						instance.particleEmitter.emit = true;
					} else if (instance.particleSystem){
						instance.particleSystem.enableEmission = true;
					}
					
					// Parenting after placement keeps the copy at its world position.
					if (_attach_to) {
						instance.transform.parent = _attach_to;
					}
				}
				else if (particle_set_pos) {
					// While a countdown is running the object is already shown, so the countdown
					// is refilled instead.
					if (m_deactivate_time == 0) {
						part_exp_info.particle_go.SetActive(true);
					} else {
						m_deactivate_time = m_max_energy;
					}
					
					part_exp_info.particle_transform.position = pos + new Vector3(0, part_exp_info.particle_offset_y, 0);
					
					if (part_exp_info.particle_emitter) {
						part_exp_info.particle_emitter.Emit();
					} else if (part_exp_info.particle_shuriken) {
						// Burst size is emissionRate truncated, at least 1: a rate of 0.5 emits 1
						// and 12.7 emits 12.
						part_exp_info.particle_shuriken.Emit((int)Mathf.Max(1.0f, part_exp_info.particle_shuriken.emissionRate));
					}
				}
				else if (particle_index == 0) {
					if (part_exp_info.particle_emitter) {
						part_exp_info.particle_emitter.Emit();
					} else if (part_exp_info.particle_shuriken) {
						part_exp_info.particle_shuriken.Emit((int)Mathf.Max(1.0f, part_exp_info.particle_shuriken.emissionRate));
					}
				} else {
					if (part_exp_info.particle_emitter) {
						part_exp_info.particle_emitter.emit = true;
					} else if (part_exp_info.particle_shuriken) {
						part_exp_info.particle_shuriken.enableEmission = true;
					}
				}
			}
			
			// The light comes up after slot 0's delay and before later slots' delays.
			if (particle_index == 0 && explosion_light) {
				m_explosion_light_current = m_explosion_light_instances[m_explosion_light_ix];
				
				// A frozen light takes the camera's rotation and sits between the explosion and
				// the camera.
				if (freeze_light) {
					m_explosion_light_current.transform.rotation = camera_movement.s_camera_transform.rotation;
					m_explosion_light_current.transform.position = pos - camera_movement.s_camera_transform.forward * explosion_light_offset_y;
				}
				else {
					m_explosion_light_current.transform.position = pos + new Vector3(0, explosion_light_offset_y, 0);
				}
				
				m_explosion_light_current.gameObject.SetActive(true);
				m_explosion_light_current.animation.Play();
				
				m_explosion_light_ix = (m_explosion_light_ix + 1) % m_explosion_light_instances.Length;
				
				StartCoroutine(DeactivateLightCR(m_explosion_light_current));
			}
		}
		
		// Once all slots have fired, starts the hide countdown, or refills it to full if one is
		// running.
		if (particle_set_pos) {
			if (m_deactivate_time == 0) {
				StartCoroutine(SelfDeactivateCR());
			} else {
				m_deactivate_time = m_max_energy;
			}
		}
	}

	public override IEnumerator DeactivateLightCR(Light _deactivate_light)
	{
		// Waits the light's animation length plus 0.1 seconds; a light reused by a later explosion
		// is still hidden at the first timer's end.
		yield return new WaitForSeconds(_deactivate_light.animation.clip.length + 0.1f);
		_deactivate_light.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the lights and reopens the sound gate so the next sound is not held back by plays from
	/// before.
	/// </summary>
	public override void OnDisable()
	{
		if (explosion_light != null) {
			DeactivateLightsAll();
		}

		m_last_sound_play_time = 0.0f;
	}
	
	
	/// <summary>
	/// Hides all ten lights and restarts the ring at index 0.
	/// </summary>
	public override void DeactivateLightsAll()
	{
		if (explosion_light) {
		
			for (int i = 0; i < m_explosion_light_instances.Length; ++i) {
				if (m_explosion_light_instances[i] != null) {
					m_explosion_light_instances[i].gameObject.SetActive(false);
				}
			}
			
			m_explosion_light_current = null;
			m_explosion_light_ix = 0;
		}
	}

	/// <summary>
	/// Counts down by frame time; other explosions may refill m_deactivate_time meanwhile, which
	/// extends the wait. At the end it hides every slot's object.
	/// </summary>
	public override IEnumerator SelfDeactivateCR()
	{
		int i;
		
		m_deactivate_time = m_max_energy;

		while (m_deactivate_time > 0.001f)
		{
			m_deactivate_time -= Time.deltaTime;
			yield return null;
		}

		// Zero marks the countdown as finished, so the next explosion starts a new one.
		m_deactivate_time = 0;

		for (i = 0; i < m_particle_info_list.Length; ++i)
		{		
			if (m_particle_info_list[i].particle_go) {
				m_particle_info_list[i].particle_go.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sound 1 is moved to the explosion point before playing; sound 2 plays where it is. Sound 2's
	/// delay starts only after sound 1's delay, and neither plays while the listener volume is
	/// zero.
	/// </summary>
	public override IEnumerator ExplosionSound(Vector3 _pos)
	{
		if (delay_between_sounds != 0)
		{
			// With a 0.5 gap: a call at 10.0 plays, one at 10.3 returns, one at 10.6 plays. The
			// time is stamped before any delay.
			if (!(Time.timeSinceLevelLoad - m_last_sound_play_time >= delay_between_sounds))
				yield break;

			m_last_sound_play_time = Time.timeSinceLevelLoad;
		}


		if (sound_1 && sound_1.gameObject.active) {
			
			if (sound_delay_1 != 0) yield return new WaitForSeconds(sound_delay_1);


			sound_1.Stop();
			// Stop above restarts a sound already playing; with zero listener volume nothing is
			// started.
			if (AudioListener.volume != 0) {
				if (randomize_pitch_1 != 0) {
					sound_1.pitch = Random.Range(1f - randomize_pitch_1, 1f + randomize_pitch_1);
				}
				sound_1.transform.position = _pos;
				sound_1.Play();
			}
		}
		
		if (sound_2 && sound_2.gameObject.active) {
			
			// Sound 2's wait begins after sound 1's, so the delays add up.
			if (sound_delay_2 != 0) yield return new WaitForSeconds(sound_delay_2);

			sound_2.Stop();
			if (randomize_pitch_2 != 0) {
				sound_2.pitch = Random.Range(1f - randomize_pitch_2, 1f + randomize_pitch_2);
			}
			if (AudioListener.volume != 0) sound_2.Play();
		}
	}

	/// <summary>
	/// Registers a zone under a new id, drives its intensity, then removes it. Without the curve,
	/// attack rises from 0 to full and decay falls from full to 0.
	/// </summary>
	public override IEnumerator ExplosionWindZone(Vector3 _pos)
	{
		if (!WindZonesManager.s_instance) {
			print("Missing WindZonesManager !!!");
			yield break;
		}

		int my_wind_zone_id = s_wind_zone_id;
		s_wind_zone_id++;

		Vector3 wind_zone_pos = new Vector3(_pos.x, _pos.y, _pos.z);

		float wind_timer = wind_zone_attack_time;

		WindZoneData my_wind_zone = WindZonesManager.s_instance.AddWindZone(my_wind_zone_id, wind_zone_pos, wind_zone_radius, wind_zone_use_explosion_curve ? wind_zone_attack_time : 0);
		// When the manager returns no zone, the coroutine ends without removing anything.
		if (my_wind_zone == null) {
			yield break;
		}

		// With the curve the intensity is set once, the manager is given the attack time, and the
		// zone stays for attack plus 2 seconds.
		if (wind_zone_use_explosion_curve) {
			my_wind_zone.m_windzone_intensity = wind_zone_intensity;	
			yield return new WaitForSeconds(wind_zone_attack_time + 2f);
		}
		else {
			// The fraction goes from 1 to 0, so intensity rises from 0 to full; with attack 1 and
			// timer 0.5 it is half.
			while (wind_timer > 0) {
				my_wind_zone.m_windzone_intensity = Mathf.SmoothStep(wind_zone_intensity, 0.0f, wind_timer/wind_zone_attack_time);
				wind_timer -= Time.deltaTime;
				yield return null;
			}
			
			// The fraction again falls from 1 to 0, so intensity drops from full to 0.
			wind_timer = wind_zone_decay_time;
			while (wind_timer > 0) {
				my_wind_zone.m_windzone_intensity = Mathf.SmoothStep(0.0f, wind_zone_intensity, wind_timer/wind_zone_decay_time);
				wind_timer -= Time.deltaTime;
				yield return null;
			}
		}

		WindZonesManager.s_instance.RemoveWindZone(my_wind_zone_id);
	}
	
	public override void StopAllCoroutinesMy()
	{
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Tells callers whether each explosion creates particle copies.
	/// </summary>
	public override bool IsInstanced()
	{
		return particle_instanced;
	}

	
	/// <summary>
	/// One particle slot: the object, its transform, whichever emitter type it has, and its delay
	/// and offset.
	/// </summary>
	[System.Serializable]
	public class ParticleExplosionInfo
	{
		public GameObject particle_go;
		public ParticleEmitter particle_emitter;
		public ParticleSystem particle_shuriken;
		public Transform particle_transform;

		public float particle_delay;
		public float particle_offset_y;

		/// <summary>
		/// Lifetime from the legacy emitter's maxEnergy, else the particle system's startLifetime,
		/// else 0.
		/// </summary>
		public virtual float GetEnergy()
		{
			if (particle_emitter) {
				return particle_emitter.maxEnergy;
			}
			else if (particle_shuriken) {
				return particle_shuriken.startLifetime;
			}
			return 0;
		}
	}
}
