/*
 * Moves a pooled projectile every time UpdateInternal is called, detects hits, and triggers
 * effects, damage and deactivation. Awake caches components, creates the explosion instances, caps
 * the lifetime and disables the component. EmitBullet re-initialises position, speed, direction
 * and layer mask on each reuse, including a downward arc for gravity bullets on layer 10.
 * AfterEmit then starts the smoke and the homing and noise coroutines. A hit runs BulletHit, which
 * ends in DeactivateBullet and DeactivateBulletInternal; that last step hands m_bullet_ix back to
 * BulletsManager. The static scratch fields, s_raycast_hit among them, are shared by every bullet.
 */
using UnityEngine;
using System.Collections;

public class bullet : MonoBehaviour {
	/// <summary>
	/// Only bit 10 is set. UpdateInternal tests m_layer_mask against it to choose the
	/// distance-based hit test, and BulletHit tests it to choose splash damage to the player.
	/// </summary>
	public static int s_player_layer_mask = (1 << 10);
	/// <summary>
	/// EmitBullet ANDs this into m_layer_mask only when a second raycast past a water hit finds
	/// something. The mask on the next line is applied only to that second raycast.
	/// </summary>
	public static uint s_bomb_water_exclusion_mask = 0xFFFFFFEF;
	public static uint s_bomb_water_default_exclusion_mask = 0xFFFFFFEE;

	public float speed = 6.0f;
	/// <summary>
	/// Unit travel direction. Each frame the position advances by m_bullet_dir * m_speed *
	/// deltaTime.
	/// </summary>
	protected Vector3 m_bullet_dir = Vector3.zero;
	/// <summary>
	/// Horizontal copy of the launch direction. When follow_player_height is set and nothing is
	/// being followed, it is restored every frame.
	/// </summary>
	private Vector3 m_bullet_dir_xz = Vector3.zero;

	/// <summary>
	/// Layer-10 gravity bullets lerp their travel direction toward this vector every frame.
	/// </summary>
	private Vector3 m_bomb_target_dir = Vector3.zero;

	public float damage = 1.0f;

	public float gravity = 0.0f;

	public GameObject particle_smoke;
	public float particle_smoke_offset_z = 0.0f;
	public GameObject particle_explosion;
	public GameObject particle_explosion_2;
	public AudioSource sound_explosion;

	/// <summary>
	/// Zero selects the forward raycast test. A nonzero value selects a sphere overlap, or a
	/// squared-distance check against the player.
	/// </summary>
	public float hit_radius = 0.0f;
	/// <summary>
	/// Seconds until the bullet explodes with no receiver; zero disables this. It is also the lower
	/// bound of the lifetime.
	/// </summary>
	public float explosion_timer = 0.0f;
	public float explosion_radius = 0.0f;

	public bool explode_player_height = false;

	public float camera_shake = 0.0f;

	/// <summary>
	/// Slerp rate per second toward the followed transform. A nonzero value starts
	/// DelayedEnemyToFollowCR.
	/// </summary>
	public float follow_player = 0.0f;
	public float follow_delay = 0.0f;
	public float follow_stop_delay = 0.0f;
	public bool follow_next = false;

	/// <summary>
	/// When false, a bullet that hits a receiver keeps flying. A timed or height explosion with no
	/// receiver still deactivates it.
	/// </summary>
	public bool stop_on_hit = true;

	public LayerMask layer_mask = -1;

	public ExplosionBase explosion_ground;
	public ExplosionBase explosion_water;

	public Renderer renderer_obj;

	public bool follow_player_height = false;
	public bool billboard = false;

	public Vector3 rot_axis = Vector3.forward;
	public Transform rot_transform;

	/// <summary>
	/// The bullet rides on the sender while parented. UpdateInternal skips it until it is
	/// unparented.
	/// </summary>
	public bool parent_cannon = false;

	private Transform m_enemy_to_follow;

	private float m_explosion_timer = 0.0f;

	protected Transform m_transform;
	/// <summary>
	/// Points to m_transform here. Hit tests and explosions read its position.
	/// </summary>
	protected Transform m_animated_transform;

	private float m_lifetime;

	protected float m_speed;

	/// <summary>
	/// While set, UpdateInternal does nothing and OnDestroyMy returns at once.
	/// </summary>
	protected bool m_delayed_deactivation = false;

	/// <summary>
	/// -1 means the bullet holds no BulletsManager slot, so it is released only once.
	/// </summary>
	private int m_bullet_ix = -1;

	private ExplosionVolumetric m_explosion_volumetric;

	private float m_max_lifetime = 1.0f;

	private Vector3 m_rot_axis = Vector3.forward;

	public virtual void Awake (){
		m_transform = transform;
		m_animated_transform = m_transform;

		m_explosion_volumetric = (ExplosionVolumetric) GetComponent(typeof(ExplosionVolumetric));

		explosion_ground = ExplosionBase.CreatePrefabInstance(explosion_ground);
		explosion_water = ExplosionBase.CreatePrefabInstance(explosion_water);

		// Time needed to cover 200 units, but never less than explosion_timer. For example, speed
		// 50 and timer 2 give max(4, 2) = 4 s; speed 0 gives the timer alone.
		m_max_lifetime = speed == 0 ? explosion_timer : Mathf.Max(200.0f/speed, explosion_timer);

		if(particle_smoke){
			// A smoke prefab that is not already a child is cloned, parented, offset along local z
			// and turned 180 degrees about y.
			if(!particle_smoke.transform.IsChildOf(m_transform)){
				particle_smoke = (GameObject) Instantiate(particle_smoke);
				particle_smoke.transform.parent = m_transform;
				particle_smoke.transform.localPosition = new Vector3(0,0,particle_smoke_offset_z);

				var tmp = particle_smoke.transform.localRotation;
				tmp.eulerAngles = new Vector3(0, 180, 0);
				particle_smoke.transform.localRotation = tmp;
			}

			// deactivate_delay grows to the longest particle or trail lifetime, so the trail can
			// fade before the object is hidden.
			if(particle_smoke.particleEmitter != null)
				deactivate_delay = Mathf.Max(deactivate_delay, particle_smoke.particleEmitter.maxEnergy);
			else if(particle_smoke.particleSystem != null)
				deactivate_delay = Mathf.Max(deactivate_delay, particle_smoke.particleSystem.startLifetime);

			m_trail_renderer = particle_smoke.GetComponentInChildren<TrailRenderer>();

			if(m_trail_renderer != null){
				// Original trail time. DeactivateBullet shortens it and AfterEmit restores it.
				m_trail_orig_time = m_trail_renderer.time;
				deactivate_delay = Mathf.Max(deactivate_delay, m_trail_orig_time);
			}
		}

		// Converts turns per second into degrees per second; (0, 0, 0.5) gives 180 degrees per
		// second around z.
		m_rot_axis = rot_axis* 360.0f ;
		// Nothing shown here re-enables the component. EmitBullet only activates the GameObject.
		enabled = false;
	}

	public virtual void EmitBullet (Transform sender_trans, Vector3 pos, Quaternion rot, int _bullet_ix){
		EmitBullet(sender_trans, pos, rot, _bullet_ix, speed);
	}

	/// <summary>
	/// With no sender the call returns before any reset, so the bullet keeps its old state.
	/// </summary>
	public virtual void EmitBullet (Transform sender_trans, Vector3 pos, Quaternion rot, int _bullet_ix, float _speed){
		if(!sender_trans)
			return;

		if(lighting_bolt){
			lighting_bolt.target = sender_trans;
			lighting_bolt.PrepareBoltMovement();
		}

		// Each effect object is hidden so the previous flight's effects do not show on reuse.
		if(on_explosion_activate)
			on_explosion_activate.SetActive(false);

		if(on_destroy_activate)
			on_destroy_activate.SetActive(false);

		if(on_hit_activate)
			on_hit_activate.SetActive(false);

		if(particle_smoke)
			particle_smoke.SetActive(false);

		gameObject.SetActive(true);

		var new_parent = false;

		if(parent_cannon && m_transform.parent != sender_trans){
			m_transform.parent = sender_trans;
			new_parent = true;
		}

		// Keeps the old rotation so that locked_rotation bullets can have it restored after the
		// bomb code sets forward.
		var tmp = new Quaternion();

		if(locked_rotation)
			tmp = m_transform.rotation;

		m_transform.position = pos;
		m_transform.rotation = rot;

		m_delayed_deactivation = false;
		m_bullet_ix = _bullet_ix;

		// Per-emission copy of the mask, because the water handling below may clear bits.
		m_layer_mask = layer_mask;

		if(renderer_obj)
			renderer_obj.gameObject.SetActive(true);

		if(lighting_bolt)
			StartCoroutine(lighting_bolt.StartBoltMovement());

		if(gravity != 0){
			if(gameObject.layer == 10){
				if(globals.s_gameplay_type == (int)eGameplayType.GT_TAIL_GUNNER){
					var last_cannon_dir = TailGunnerController.s_last_cannon_dir;

					// Casts up to 750 units from 10 units along the cannon direction. On water, it
					// casts again 2 units past the water point with the narrower mask, and narrows
					// m_layer_mask if that cast hits.
					if(Physics.Raycast(TailGunnerController.s_last_cannon_pos + last_cannon_dir * 10, last_cannon_dir, out s_raycast_hit, 750, m_layer_mask)){
						
						if(s_raycast_hit.collider && s_raycast_hit.collider.gameObject.layer == LayerMask.NameToLayer("Water") )
							if(Physics.Raycast(s_raycast_hit.point + last_cannon_dir * 2.0f, last_cannon_dir, out s_raycast_hit, 750, m_layer_mask & (int) s_bomb_water_default_exclusion_mask ))
								m_layer_mask.value = m_layer_mask.value & (int) s_bomb_water_exclusion_mask;
						// Distance to the hit point, clamped to 100..240: 60 gives 100, 180 gives
						// 180, 500 gives 240. With no hit the speed is 100.
						m_speed = Mathf.Clamp(Vector3.Distance(TailGunnerController.s_last_cannon_pos, s_raycast_hit.point), 100, 240);
					}else
						m_speed = 100;

					m_transform.position = TailGunnerController.s_last_cannon_pos + last_cannon_dir* 10;

					m_transform.forward = last_cannon_dir;

					m_bomb_target_dir = last_cannon_dir;
					m_bomb_target_dir.Normalize();

					// Here forward equals the target direction, so the normalised sum points the
					// same way whatever m_speed is.
					m_bullet_dir = m_bomb_target_dir + m_transform.forward * (240 / m_speed);
					m_bullet_dir.Normalize();

				}else{
					// Direction from the camera through the player, used as the bomb's target
					// direction.
					var to_target = player_controller.s_player_pos - camera_movement.s_camera_pos;
					to_target.Normalize();

					if(Physics.Raycast(player_controller.s_player_pos + to_target * 10, to_target, out s_raycast_hit, 750, m_layer_mask)){
						if(s_raycast_hit.collider && s_raycast_hit.collider.gameObject.layer == LayerMask.NameToLayer("Water") ){
							if(Physics.Raycast(s_raycast_hit.point + to_target * 2.0f, to_target, out s_raycast_hit, 750, m_layer_mask & (int) s_bomb_water_default_exclusion_mask ))
								m_layer_mask.value = m_layer_mask.value & (int) s_bomb_water_exclusion_mask;
						}
						
						m_speed = Mathf.Clamp(Vector3.Distance(player_controller.s_player_pos, s_raycast_hit.point), 100, 240);
					}else
						m_speed = 100;


					m_transform.forward = player_controller.s_player_transform.forward;

					m_bomb_target_dir = to_target;
					m_bomb_target_dir.Normalize();

					// Forward is weighted by 240/m_speed. At speed 100 the weight is 2.4 against 1
					// for the target, so slow, near drops lean toward the player's forward; at 240
					// both weigh 1.
					m_bullet_dir = m_bomb_target_dir + m_transform.forward * (240 / m_speed);
					m_bullet_dir.Normalize();
				}
			}else{
				// A zero _speed falls back to the inspector speed.
				m_speed = _speed == 0 ? speed : _speed;
				m_bullet_dir = m_transform.forward;
			}
		}else{
			m_speed = _speed == 0 ? speed : _speed;
			m_bullet_dir = m_transform.forward;
		}

		if(follow_player_height){
			m_bullet_dir_xz = m_bullet_dir;
			m_bullet_dir_xz.y = 0;
			m_bullet_dir_xz.Normalize();
		}

		m_explosion_timer = explosion_timer;

		m_lifetime = m_max_lifetime;

		if(locked_rotation)
			m_transform.rotation = tmp;

		// Homing is assigned later, only by DelayedEnemyToFollowCR or SetEnemyToFollow.
		m_enemy_to_follow = null;

		// Parented bullets keep their smoke off and skip AfterEmit, which must be called
		// separately once they leave the cannon.
		if(parent_cannon){
			if(particle_smoke)
				particle_smoke.SetActive(false);
		}else
			AfterEmit();
	}

	public virtual void AfterEmit (){
		// Reads forward again, because the cannon may have turned the bullet since emission.
		if(parent_cannon)
			m_bullet_dir = m_transform.forward;

		if(particle_smoke){
			particle_smoke.SetActive(true);

			// Clears particles left from the previous use before emitting again.
			if(particle_smoke.particleEmitter != null){
				particle_smoke.particleEmitter.ClearParticles();
				particle_smoke.particleEmitter.emit = true;
			}else if(particle_smoke.particleSystem != null){
				particle_smoke.particleSystem.Clear();
				particle_smoke.particleSystem.enableEmission = true;
			}
			
			if(m_trail_renderer)
				m_trail_renderer.time = m_trail_orig_time;
		}

		if(follow_player != 0)
			StartCoroutine( DelayedEnemyToFollowCR() );

		if(direction_noise != 0)
			StartCoroutine( DirectionNoiseCR() );

		if(destroyable_obj)
			destroyable_obj.gameObject.SendMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Accepts any value Convert.ToInt32 can handle; one it cannot convert throws.
	/// </summary>
	public virtual void SetBulletIx (object _bullet_ix){
		m_bullet_ix = System.Convert.ToInt32(_bullet_ix);
	}

	public virtual void SetEnemyToFollow (Transform _enemy_to_follow){
		m_enemy_to_follow = _enemy_to_follow;
	}

	/// <summary>
	/// After follow_delay, layer-10 bullets follow a random air enemy and all others follow the
	/// player. After follow_stop_delay, homing ends.
	/// </summary>
	public virtual IEnumerator DelayedEnemyToFollowCR (){
		if(follow_delay != 0)
			yield return new WaitForSeconds(follow_delay) ;

		if(gameObject.layer == 10)
			AssignEnemyToFollow() ;
		else
			m_enemy_to_follow = player_controller.s_player_transform;

		if(follow_stop_delay != 0){
			yield return new WaitForSeconds(follow_stop_delay);

			// Only bullets off layer 10 send ClearFollowingBullet at this point.
			if(m_enemy_to_follow && gameObject.layer != 10)
				m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

			m_enemy_to_follow = null;
		}
	}

	public virtual IEnumerator DirectionNoiseCR (){
		while(true){
			// Each 0.2 s a new offset of length up to direction_noise is picked, with z zeroed.
			// UpdateInternal adds it to the normalised direction to the target.
			m_dir_noise_vector = Random.onUnitSphere * direction_noise;
			m_dir_noise_vector.z = 0;

			yield return new WaitForSeconds(0.2f);
		}
	}

	public virtual void AssignEnemyToFollow (){
		// A null result leaves the bullet unguided and sends no message.
		m_enemy_to_follow = globals.s_instance.GetRandomEnemyTransform(eActiveEnemyType.AET_ENEMY_AIR, null);

		if(m_enemy_to_follow)
			m_enemy_to_follow.SendMessage("SetFollowingBullet", this, SendMessageOptions.DontRequireReceiver);
	}

	private static Vector3 s_explosion_pos = new Vector3();

	private static GameObject s_clone_explosion;

	private static Ray s_bullet_ray = new Ray();

	/// <summary>
	/// BulletHit reads this before its first yield, so the point comes from the raycast of the same
	/// UpdateInternal call.
	/// </summary>
	private static RaycastHit s_raycast_hit = new RaycastHit();

	private static Vector3 s_player_dist = new Vector3();

	private Vector3 m_dir_noise_vector = Vector3.zero;
	private TrailRenderer m_trail_renderer;
	private float m_trail_orig_time;
	private LayerMask m_layer_mask = -1;
	private bool m_hit_from_raycast = false;

	public LightingBoltSimple lighting_bolt;
	public destroyable destroyable_obj;

	public float deactivate_delay = 0.0f;

	public GameObject on_explosion_activate;
	public GameObject on_destroy_activate;
	public GameObject on_hit_activate;

	public bool locked_rotation = false;
	public float direction_noise = 0.0f;

	public virtual IEnumerator BulletHit (GameObject receiver){
		// A raycast hit uses the exact contact point; other hits use the bullet's own position.
		var hit_point = m_hit_from_raycast ? s_raycast_hit.point : m_animated_transform.position;
		m_hit_from_raycast = false;

		// A receiver enables on_hit_activate. A timed or height explosion with no receiver enables
		// on_explosion_activate.
		if(receiver){
			if(on_hit_activate)
				on_hit_activate.SetActive(true);
		}else{
			if(on_explosion_activate)
				on_explosion_activate.SetActive(true);
		}

		if(particle_explosion){
			s_explosion_pos = m_animated_transform.position;

			// Gravity bullets spawn explosion particles 3 units higher.
			if(gravity != 0)
				s_explosion_pos.y += 3;

			s_clone_explosion = (GameObject)Instantiate(particle_explosion, s_explosion_pos, Quaternion.identity);
			s_clone_explosion.particleEmitter.emit = true;
		}

		if(particle_explosion_2){
			s_explosion_pos = m_animated_transform.position;

			if(gravity != 0)
				s_explosion_pos.y += 3;

			s_clone_explosion = (GameObject)Instantiate(particle_explosion_2, s_explosion_pos, Quaternion.identity);
			s_clone_explosion.particleEmitter.emit = true;
		}

		// A receiver on the "Water" layer gets the water explosion; everything else falls back to
		// the ground one.
		if(explosion_water && receiver && receiver.layer == LayerMask.NameToLayer("Water") )
			explosion_water.OnExplosion(m_animated_transform.position);
		else if(explosion_ground)
			explosion_ground.OnExplosion(m_animated_transform.position);

		// When volumetric explosion is present, damage is left to it instead of a direct OnDamage.
		if(receiver && !m_explosion_volumetric )
			receiver.SendMessage("OnDamage", damage, SendMessageOptions.DontRequireReceiver);

		if(m_enemy_to_follow)
			m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

		if(sound_explosion){
			sound_explosion.Stop();
			sound_explosion.Play();
		}

		if(explosion_radius > 0){
			// Splash damage falls off linearly. With radius 10, distance 4 and damage 5, the
			// player gets 5 * (1 - 0.4) = 3.
			if( (m_layer_mask.value & s_player_layer_mask) != 0 ){
				var dist = Vector3.Distance(m_animated_transform.position, player_controller.s_player_pos);

				if(dist < explosion_radius)
					player_controller.s_player.SendMessage("OnDamage", damage * (1 - dist / explosion_radius));
			}else if(m_explosion_volumetric){
				if(renderer_obj)
					renderer_obj.gameObject.SetActive(false);

				m_delayed_deactivation = true;
				yield return StartCoroutine( m_explosion_volumetric.DoExplosionVolumetric(hit_point, receiver) );
			}
		}

		// Piercing bullets, with stop_on_hit false and a receiver present, stay active.
		if(stop_on_hit || !receiver)
			StartCoroutine( DeactivateBullet() );

		yield break;
	}

	public virtual IEnumerator DeactivateBullet (){
		if(particle_smoke){
			if(particle_smoke.particleEmitter != null)
				particle_smoke.particleEmitter.emit = false;
			else if(particle_smoke.particleSystem != null)
				particle_smoke.particleSystem.enableEmission = false;

			// Quartering the trail time makes the existing trail shrink faster during the delay.
			if(m_trail_renderer)
				m_trail_renderer.time = m_trail_orig_time * 0.25f;
		}

		// Hides the bullet and freezes UpdateInternal until the smoke or trail has faded.
		if(deactivate_delay > 0){
			m_delayed_deactivation = true;

			if(renderer_obj)
				renderer_obj.gameObject.SetActive(false);

			yield return new WaitForSeconds(deactivate_delay);
		}

		DeactivateBulletInternal();

		yield break;
	}
	
	/// <summary>
	/// Releases the pool slot once, detaches from the cannon and hides the object.
	/// </summary>
	public virtual void DeactivateBulletInternal (){
		if(m_bullet_ix != -1){
			BulletsManager.DeactivateBullet(m_bullet_ix);
			m_bullet_ix = -1;
		}

		if(parent_cannon)
			m_transform.parent = null;

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Deactivates at once, with no delay and no trail handling, and clears the index.
	/// </summary>
	public virtual void DeactivateBulletOnLevelExit (){
		if(particle_smoke){
			if(particle_smoke.particleEmitter != null)
				particle_smoke.particleEmitter.emit = false;
			else if(particle_smoke.particleSystem != null)
				particle_smoke.particleSystem.enableEmission = false;
		}


		m_bullet_ix = -1;
		gameObject.SetActive(false);
	}


	public virtual void UpdateInternal (){
		// Deactivating or volumetric-exploding bullets neither move nor test hits.
		if(m_delayed_deactivation)
			return;

		if(m_transform.parent && parent_cannon)
			return;
	
		if(m_enemy_to_follow){
			var dir_to_enemy = m_enemy_to_follow.position - m_transform.position;

			if(direction_noise != 0)
				dir_to_enemy = dir_to_enemy.normalized + m_dir_noise_vector;

			// The Slerp fraction per frame is follow_player * deltaTime; a rate of 3 at 0.02 s
			// turns 6% of the way.
			m_bullet_dir = Vector3.Slerp(m_bullet_dir, dir_to_enemy.normalized, follow_player * Time.deltaTime);

			if(!locked_rotation)
				m_transform.forward = m_bullet_dir;
		}else if(follow_player_height){
			m_bullet_dir = m_bullet_dir_xz;
		}

		if(gravity != 0){
			if(gameObject.layer == 10){
				// Travel direction eases toward the target at 5 * deltaTime. The visible forward
				// pitches down separately by 1 * deltaTime, and speed grows by 9.81 per second.
				m_bullet_dir = Vector3.Lerp(m_bullet_dir, m_bomb_target_dir , 5.0f * Time.deltaTime);

				m_bullet_dir.Normalize();

				var tmp_forward = m_transform.forward;
				tmp_forward.y -= 1.0f * Time.deltaTime;

				m_transform.forward =  tmp_forward.normalized ;

				m_speed += 9.81f * Time.deltaTime;
			}else{
				// The drop in the y component shrinks as speed rises. With gravity 1, speed 50 and
				// deltaTime 0.02, y falls by about 0.0039 per frame.
				m_bullet_dir.y -= gravity * 9.81f * Time.deltaTime / m_speed;
				m_bullet_dir.Normalize();

				m_transform.rotation = Quaternion.LookRotation(m_bullet_dir);
			}
		}


		// quick player collision test
		if((m_layer_mask.value & s_player_layer_mask) != 0 ){
			m_transform.position += m_bullet_dir * m_speed * Time.deltaTime;
			if(follow_player_height){
				// Closes 2 * deltaTime of the height gap each frame; a gap of 10 at 0.02 s moves
				// 0.4 units.
				var new_y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y)*2.0f * Time.deltaTime;
				var t = m_transform.position;
				t.y = new_y;
				m_transform.position = t;
			}

			s_player_dist = player_controller.s_player_pos - m_animated_transform.position;

			// Both tests use squared distances, which avoids a square root.
			if(hit_radius != 0 && s_player_dist.sqrMagnitude < hit_radius * hit_radius){
				StartCoroutine( BulletHit(player_controller.s_player) );
				return;
			}else if( s_player_dist.sqrMagnitude < player_controller.s_player_hit_radius_sq && !Mathf.Approximately(Time.deltaTime, 0)){
				if(gameObject.active)
					StartCoroutine( BulletHit(player_controller.s_player) );
				else
					StartCoroutine( DeactivateBullet() );

				return;
			}
		}else if(hit_radius != 0){
			if(!Mathf.Approximately(Time.deltaTime, 0)){
				m_transform.position += m_bullet_dir * m_speed * Time.deltaTime;
				if(follow_player_height){
					var new_y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y)*2.0f * Time.deltaTime;
					var t = m_transform.position;
					t.y = new_y;
					m_transform.position = t;
				}

				// A hit takes the first collider that the sphere overlap returns.
				var cols = Physics.OverlapSphere(m_animated_transform.position, hit_radius, m_layer_mask);

				if(cols.Length != 0){
					StartCoroutine( BulletHit(cols[0].gameObject) );
					return;
				}
			}
		}else if(!Mathf.Approximately(Time.deltaTime, 0) && !Mathf.Approximately(m_speed, 0) && Physics.Raycast(m_animated_transform.position, m_bullet_dir, out s_raycast_hit, m_speed * Time.deltaTime, m_layer_mask)){
			m_hit_from_raycast = true;
			StartCoroutine( BulletHit(s_raycast_hit.collider.gameObject) );

			DecalSet.DecalCast(s_raycast_hit, damage);

			return;
		}else{
			m_transform.position += m_bullet_dir * m_speed * Time.deltaTime;

			if(follow_player_height){
				var new_y = m_transform.position.y + (player_controller.s_player_height - m_transform.position.y)*2.0f * Time.deltaTime;
				var t = m_transform.position;
				t.y = new_y;
				m_transform.position = t;
			}
		}

		if(m_explosion_timer > 0){
			m_explosion_timer -= Time.deltaTime;

			if(m_explosion_timer <= 0){
				// The timer is clamped to zero so the explosion fires only once.
				m_explosion_timer = 0;

				if(gameObject.active)
					StartCoroutine( BulletHit(null) );
				else
					StartCoroutine( DeactivateBullet() );
			}
		}

		if(explode_player_height){
			// Explodes once the bullet rises above the player's height.
			if(m_animated_transform.position.y > player_controller.s_player_height){
				if(gameObject.active)
					StartCoroutine( BulletHit(null) );
				else
					StartCoroutine( DeactivateBullet() );
			}
		}

		if(billboard)
			m_transform.rotation = Quaternion.LookRotation(camera_movement.s_camera_transform.up);

		if(rot_transform)
			rot_transform.Rotate(m_rot_axis *Time.deltaTime );

		m_lifetime -= Time.deltaTime;

		// An expired bullet releases its homing target and starts deactivation.
		if(m_lifetime < 0){
			if(m_enemy_to_follow)
				m_enemy_to_follow.SendMessage("ClearFollowingBullet", this, SendMessageOptions.DontRequireReceiver);

			if(gameObject.activeSelf)
				StartCoroutine( DeactivateBullet() );
		}
	}

	public virtual IEnumerator OnDestroyMy (){
		// Does nothing for a bullet that is already deactivating; otherwise it waits one frame
		// before the effects and deactivation.
		if(m_delayed_deactivation)
			yield break;

		yield return null;

		if(on_destroy_activate)
			on_destroy_activate.SetActive(true);

		if(explosion_ground)
			explosion_ground.OnExplosion(m_animated_transform.position);

		StartCoroutine( DeactivateBullet() );

		yield break;
	}

	public virtual Transform GetTransform (){
		return m_transform;
	}

	public virtual ExplosionVolumetric GetExplosionVolumetric (){
		return m_explosion_volumetric;
	}

	/// <summary>
	/// The next EmitBullet overwrites this value.
	/// </summary>
	public virtual void SetSpeed (float _speed){
		m_speed = _speed;
	}

	// Plain bullets take no damage; BulletEx has health.
	public virtual void OnDamage (float _damage){
	}
}
