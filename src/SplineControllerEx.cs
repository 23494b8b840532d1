/*
 * Tracks an object that is either set up on a spline or plays the legacy clip "anim_1", keeps
 * smoothed linear and angular velocity while the clip plays, and decides at the end whether the
 * enemy is deactivated, stopped and handed to physics, or just disabled. Start or an outside
 * caller picks the spline path through StartSplineEx or the animation path through StartAnimation.
 * WaitForAnimEndCR then paces the clip through an optional delay, slowdown, hold and speed-up
 * before calling AnimFinished. When a FollowCamera is set, DoFollowCamera eases the root transform
 * in front of the camera, holds it there, then eases it away. Flags such as m_destroyed,
 * m_dogfight, m_following_camera and m_stop_attack are shared between these coroutines and the
 * message handlers, and OnSpawn clears most of them when the object is reused from a pool.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

[AddComponentMenu("Splines/Spline Controller Ex")]
public class SplineControllerEx : MonoBehaviour
{
	/// <summary>
	/// When true, Start begins the spline if SplineParent is set, and otherwise starts velocity
	/// tracking for the animation.
	/// </summary>
	public bool AutoStart = false;
	/// <summary>
	/// Default choice in AnimFinished and SplineFinished between deactivating the enemy and leaving
	/// it in place; in AnimFinished, m_anim_end_state can override it.
	/// </summary>
	public bool DestroyAtEnd = true;
	/// <summary>
	/// When true, WaitForAnimEndCR waits after the clip until the camera has passed the object,
	/// then deactivates it.
	/// </summary>
	public bool DestroyAtCamera = false;
	
	public Spline SplineParent;
	public FollowCamera follow_camera = null;
	
	eSplineState m_state = eSplineState.RESET;
	
	Transform m_transform;	// cached transform
	
	/// <summary>
	/// Spline time and index, seeded in StartSplineEx from the time offset.
	/// </summary>
	float mCurrentTime = 0;
	int mCurrentIdx = 1;
	float m_roll = 0;
	
	float m_prev_rotation_y = 0;
	
	/// <summary>
	/// Offsets passed to StartSplineEx; GetPosOffset returns the position offset.
	/// </summary>
	Vector3 m_pos_offset = new Vector3();
	float m_time_offset = 0;
	
	/// <summary>
	/// Set once by OnDestroyMy or DoDestructPhysical and cleared by OnSpawn; it blocks a second
	/// destruction, makes AnimFinished keep the object, and turns CheckPathDestroyed into a no-op.
	/// </summary>
	bool m_destroyed = false;
	
	Animation m_animation = null;
	/// <summary>
	/// Smoothed velocity in units per second, updated in UpdateInternal only while a clip plays,
	/// and zeroed when the spline or animation finishes.
	/// </summary>
	Vector3 m_speed_vector = Vector3.zero;
	Vector3 m_prev_pos = Vector3.zero;
	
	Quaternion m_prev_rot = Quaternion.identity;
	/// <summary>
	/// Smoothed change of Euler angles in degrees per second, fed the same way as m_speed_vector.
	/// </summary>
	Vector3 m_rotation_speed = Vector3.zero;
	
	/// <summary>
	/// Nonzero while SetCheckDestroyedTime is still waiting; while it is nonzero, SetPathDestroyed
	/// holds back its reaction.
	/// </summary>
	float m_check_destroyed_time = 0;
	bool m_path_destroyed = false;
	/// <summary>
	/// Makes the next UpdateInternal only record the pose, so the first velocity sample is not
	/// taken against a stale previous position.
	/// </summary>
	bool m_first_frame = false;
	/// <summary>
	/// True while DoFollowCamera runs; it stops Start from launching the coroutine twice and tells
	/// SetFollowCamera to restart it.
	/// </summary>
	bool m_following_camera = false;
	/// <summary>
	/// When set, WaitForAnimEndCR returns after the clip phases without calling AnimFinished or
	/// waiting for the camera.
	/// </summary>
	bool m_dogfight = false;
	
	bool m_stop_attack = false;
	
	eAnimEndState m_anim_end_state = eAnimEndState.AES_DEFAULT;
	
	public EnemyInfo m_enemy_info = null;
	
	[System.NonSerialized]
	public	static	int	s_order = 0;

    // Use this for initialization
    public virtual void Awake ()
	{
		mCurrentIdx = 1;
		mCurrentTime = 0;
		
		//initialize animation
		m_animation = this.animation;
		
		m_state = eSplineState.RESET;
		m_transform = this.transform;
		
		m_pos_offset = Vector3.zero;
		// EnemyInfo is looked up on the root and may be null. Every use is null-checked.
		m_enemy_info = (EnemyInfo)m_transform.root.gameObject.GetComponent(typeof(EnemyInfo));
		
		// The stored y is the spawn height minus 130, and DoFollowCamera adds the 130 back, so the
		// object holds at its spawn height: y 150 stores 20 and restores 150.
		if (follow_camera)
			follow_camera.SetAttackOffset(new Vector3(0, m_transform.position.y - 130.0f, 0));
	}
	
	// Use this for initialization
	public virtual void Start ()
	{
		// Disabled so that Update does no tracking until a start path enables it; only the
		// animation branch below re-enables it, and StartSplineEx does not.
		this.enabled = false;
		
		if (AutoStart)
		{
			if (SplineParent != null)
			{
				StartSplineEx(SplineParent, m_pos_offset, 0.0f);
			}
			else
			{
				StartAnimation();	
				this.enabled = true;
			}			
		}
		
		// Covers a follow camera assigned in the inspector; SetFollowCamera may already have
		// started the coroutine.
		if (follow_camera && !m_following_camera)
		{
			StartCoroutine("DoFollowCamera");
		}
	}
	
	// When reset from pool
	public virtual void OnSpawn()
	{
		m_state = eSplineState.RESET;
		m_destroyed = false;
		
		// Without a follow camera, a pooled object does not follow the camera again until
		// SetFollowCamera or OnSetFollowCamera assigns one.
		follow_camera = null;
		m_following_camera = false;
		
		m_dogfight = false;
		m_stop_attack = false;
		
		m_anim_end_state = eAnimEndState.AES_DEFAULT;
	}

	public virtual void StartAnimation()
	{
		// Seeds the previous position so the first velocity sample starts from the current pose;
		// m_first_frame also makes UpdateInternal reseed the rotation.
		m_prev_pos = m_transform.position;
		m_speed_vector = Vector3.zero;
		
		m_check_destroyed_time = 0;
		m_path_destroyed = false;
		m_first_frame = true;
	}

	public virtual void StartSplineEx(Spline _spline_parent, Vector3 _pos_offset, float _time_offset)
	{
		mCurrentIdx = _spline_parent.CalcStartIndex(_time_offset, 1);
		// If CalcStartIndex gives -1, the method returns early and leaves SplineParent and the
		// state as they were, with mCurrentIdx holding -1.
		if (mCurrentIdx == -1)
			return;
		
		SplineParent = _spline_parent;
		
		m_state = eSplineState.ONCE;
		
		m_prev_rotation_y = 0;
		m_prev_pos = Vector3.zero;
		m_speed_vector = Vector3.zero;
		
		m_roll = 0;
		
		m_pos_offset = _pos_offset;
		m_time_offset = _time_offset;
		
		mCurrentTime = m_time_offset;
		
		m_check_destroyed_time = 0;
		
		m_path_destroyed = false;
		m_first_frame = true;
		
		SendMessage("OnSplineStart", null, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// With a nonzero time, waits that many seconds, clears the delay and runs CheckPathDestroyed,
	/// which acts only if SetPathDestroyed was called in the meantime; with zero, it only clears
	/// the delay.
	/// </summary>
	public virtual IEnumerator SetCheckDestroyedTime(float _check_destroyed_time)
	{
		m_check_destroyed_time = _check_destroyed_time;
		if (m_check_destroyed_time != 0.0f)
		{
			yield return new WaitForSeconds(m_check_destroyed_time);
			m_check_destroyed_time = 0;
			CheckPathDestroyed();
		}
    }

	public virtual void SetAnimEndState(eAnimEndState _anim_end_state)
	{
		m_anim_end_state = _anim_end_state;
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		// Skips paused frames so that UpdateInternal never divides by a zero deltaTime.
		if (Time.deltaTime != 0.0f)
			UpdateInternal();
	}

    public virtual void UpdateInternal()
    {
	
		if (m_first_frame)
		{
			
			m_prev_pos = m_transform.position;
			m_prev_rot = m_transform.rotation;
			
			m_first_frame = false;
			
		}
		else
		{
		
			// Velocity is sampled only while a clip is playing; otherwise the last smoothed values
			// are kept.
			if  (Time.deltaTime != 0.0f && m_animation != null && m_animation.GetClipCount() > 0 && m_animation.isPlaying)
			{
				
				// Exponential smoothing with weight 0.2 on the new sample: a move of 1 unit in
				// 0.02 s is a raw 50 units/s, so a vector starting at zero becomes 10 units/s.
				m_speed_vector = 0.8f*m_speed_vector + 
									0.2f*(m_transform.position - m_prev_pos)/Time.deltaTime;
				
				// eulerAngles lie in 0..360, so a turn from 359 to 1 gives -358; wrapping each
				// axis into -180..180 turns that into +2 degrees.
				Vector3 rotation_delta = m_transform.rotation.eulerAngles - m_prev_rot.eulerAngles;
				
				if (rotation_delta.x > 180.0f)
					rotation_delta.x -= 360.0f;
				else if (rotation_delta.x < -180.0f)
					rotation_delta.x += 360.0f;
								
				if (rotation_delta.y > 180.0f)
					rotation_delta.y -= 360.0f;
				else if (rotation_delta.y < -180.0f)
					rotation_delta.y += 360.0f;

				if (rotation_delta.z > 180.0f)
					rotation_delta.z -= 360.0f;
				else if (rotation_delta.z < -180.0f)
					rotation_delta.z += 360.0f;
			
				m_rotation_speed = 0.8f*m_rotation_speed + 
									0.2f*rotation_delta/Time.deltaTime;		
			
				m_prev_pos = m_transform.position;
				m_prev_rot = m_transform.rotation;
				
			}
			
		}
	
	}

	
	/// <summary>
	/// Starts WaitForAnimEndCR with the same arguments and returns at once.
	/// </summary>
	public virtual void WaitForAnimEnd(float _absolut_anim_time,
				float _anim_start_delay,
				float _pause_time, float _pause_sustain, float _pause_blend_time, 
				float _anim_pause_speed,
				bool _is_pinned)
	{
		
		StartCoroutine(WaitForAnimEndCR(_absolut_anim_time,
				_anim_start_delay,
				_pause_time, _pause_sustain, _pause_blend_time, 
				_anim_pause_speed,
				_is_pinned));

		
	}
	
	/// <summary>
	/// When _pause_time is positive, _absolut_anim_time is a clip time to stop waiting at;
	/// otherwise it is a countdown in seconds, and its final value decides below whether
	/// AnimFinished runs.
	/// </summary>
	public virtual IEnumerator WaitForAnimEndCR(float _absolut_anim_time,
				float _anim_start_delay,
				float _pause_time, float _pause_sustain, float _pause_blend_time, 
				float _anim_pause_speed,
				bool _is_pinned)
	{
		
		//*************************** start if need
		
		//wait for anim start delay
		if (_anim_start_delay != 0.0f && m_animation)
		{
			yield return null;
			
			//needed for accurate tracking of animation time
			float start_time = m_animation["anim_1"].time;
			// Stopping rewinds the clip, so the stored time is written back after Play below.
			m_animation.Stop();
			
			yield return new WaitForSeconds(_anim_start_delay);
			
			// A pinned object is reparented under the enemy root and snapped to its origin before
			// the clip resumes.
			if (_is_pinned && m_enemy_info)
			{
				m_transform.parent = m_enemy_info.m_root_transform;
				m_transform.localPosition = Vector3.zero;
				m_transform.localRotation = Quaternion.identity;
			}
			
			//resume animation here
			m_animation.Play("anim_1");
			m_animation["anim_1"].time = start_time;
		}
		
		
		float orig_speed = 0;
		
		if( m_animation)
		{
			if (_pause_time > 0)
				{
					orig_speed = m_animation["anim_1"].speed;
					
					// The slowdown blend is taken out of the pause time, so the slowdown ends at
					// the requested moment: a pause of 2 s with a 0.5 s blend plays 1.5 s at full
					// speed, then blends for 0.5 s.
					_pause_time -= _pause_blend_time;
					
					//*************************** play the animation and idle for defined time
					while (m_animation.isPlaying)
					{
						_pause_time -= Time.deltaTime;
						if (_pause_time <= 0)
						{
							_pause_time = 0;
							break;
						}
						
						yield return null;
					}
					
					float blend_speed_time;
					
					//*************************** slow down the animation
					if (_pause_blend_time > 0)
					{
						
						blend_speed_time = _pause_blend_time;
						
						while (m_animation.isPlaying)
						{
							
							blend_speed_time -= Time.deltaTime;
							if (blend_speed_time <= 0)
							{
								m_animation["anim_1"].speed = _anim_pause_speed;
								break;
							}
										
							// The factor falls from 1 to 0, so the speed moves from orig_speed
							// towards _anim_pause_speed.
							m_animation["anim_1"].speed = Mathf.Lerp(_anim_pause_speed, orig_speed, blend_speed_time/_pause_blend_time);
							
							yield return null;
						}					
						
					}					
					
					
					//*************************** do the idling
					
					if (_pause_sustain > 0)
					{
						
						while (m_animation.isPlaying)
						{
							_pause_sustain -= Time.deltaTime;
							if (_pause_sustain <= 0)
							{
								break;
							}
						
							yield return null;
						}					
					
						
					}					
					
					
					//*************************** speed up the animation
					if (_pause_blend_time > 0)
					{
						
						blend_speed_time = _pause_blend_time;
						
						while (m_animation.isPlaying)
						{
							
							blend_speed_time -= Time.deltaTime;
							if (blend_speed_time <= 0)
							{
								m_animation["anim_1"].speed = orig_speed;
								break;
							}
										
							// The ends are swapped here, so the same falling factor brings the
							// speed back from _anim_pause_speed up to orig_speed.
							m_animation["anim_1"].speed = Mathf.Lerp(orig_speed, _anim_pause_speed, blend_speed_time/_pause_blend_time);	
							
							yield return null;
						}					
						
					}					
					
					
					//*************************** final play time
					
					while (m_animation.isPlaying)
					{
						if (m_animation["anim_1"].time >= _absolut_anim_time)
						{
							break;
						}
						
						yield return null;
					}					
					
		
				}
				else	// no result time, just wait for the animation to end
				{
					
					while (m_animation.isPlaying)
					{
						
						// The value reaches 0 only if the clip plays for the whole countdown,
						// which the check below relies on.
						_absolut_anim_time -= Time.deltaTime;
						if (_absolut_anim_time <= 0)
						{
							_absolut_anim_time = 0;
							break;
						}
						
						yield return null;
					}					
					
				}
				
			}
		
		if (m_dogfight)
			yield break;
		
		// When DestroyAtCamera and DestroyAtEnd are both set, AnimFinished is skipped only if the
		// value is zero, as when the countdown ran out, and the camera check below removes the
		// object instead.
		if (!DestroyAtCamera || !DestroyAtEnd || _absolut_anim_time != 0)
			AnimFinished();
		
		
		if (DestroyAtCamera)
		{
			
			// Waits until the camera's z is at least 3 units past the object, or the object has
			// fallen to y -2000 or below.
			while (!(camera_movement.s_camera_pos_without_player_offset.z >=
					(m_transform.position.z + 3.0f)) &&
				m_transform.position.y > -2000.0f)
			{
				
				yield return null;

			}
			
			DoDestroyAtCamera();
			
		}
		
	}

	/// <summary>
	/// Like the delay step of WaitForAnimEndCR, but it samples the pose before stopping so the
	/// object holds still during the delay, and afterwards it detaches the enemy root from its
	/// parent.
	/// </summary>
	public virtual IEnumerator FollowingCameraWaitForAnimStart(float _anim_start_delay)
	{
		
		//wait for anim start delay
		if (_anim_start_delay != 0.0f && m_animation)
		{
			
			//needed for accurate tracking of animation time
			float start_time = m_animation["anim_1"].time;
			
			//sample and then stop if there was a delay
			m_animation.Sample();
			m_animation.Stop();
			
			yield return new WaitForSeconds(_anim_start_delay);
			
			if (m_enemy_info)
				if (m_enemy_info.m_root_transform.parent)
					m_enemy_info.m_root_transform.parent = null;
			
			//resume animation here
			m_animation.Play("anim_1");
			m_animation["anim_1"].time = start_time;
			
		}
		
	}
	
	
	/// <summary>
	/// A parented object with EnemyInfo is removed through DeactivateEnemy; otherwise only this
	/// GameObject is deactivated.
	/// </summary>
	public virtual void DoDestroyAtCamera()
	{
	
		if (m_enemy_info)
		{
			if (m_transform.parent)
			{
				m_enemy_info.DeactivateEnemy();
			}
			else
				gameObject.SetActive(false);
		}
		else
			gameObject.SetActive(false);
		
	}

	public virtual IEnumerator DoFollowCamera()
	{
	
		AttackFormation formation = follow_camera.GetComponent(typeof(AttackFormation)) as AttackFormation;
		
		m_following_camera = true;
		
		Transform root_transform = m_transform.root;
		
		float landscape_offset_z = PlatformUtils.IsLandscape () ? camera_movement.s_landscape_z_offset : 0;
		
		Vector3 attack_offset = new Vector3();
		Vector3 lerp_start_position = new Vector3();
		// With an AttackFormation, positions follow the camera on all axes; without one, x and y
		// are absolute and only z tracks the camera.
		if (formation)
			lerp_start_position = camera_movement.s_camera_pos_without_player_offset +
					new Vector3(follow_camera.follow_camera_start_dist_x, follow_camera.follow_camera_start_dist_y,
								follow_camera.follow_camera_start_dist + landscape_offset_z);
		else
		{
		
			attack_offset = follow_camera.GetAttackOffset();
		
			if (follow_camera.follow_camera_dist != 0)
				attack_offset.z = follow_camera.follow_camera_dist;
			
			// Adds back the 130 taken off in Awake.
			attack_offset.y = attack_offset.y + 130.0f;
			
			lerp_start_position.x = (follow_camera.follow_camera_start_dist_x != 0) ?
										follow_camera.follow_camera_start_dist_x : attack_offset.x;
			lerp_start_position.y = attack_offset.y +
										follow_camera.follow_camera_start_dist_y;
			lerp_start_position.z = camera_movement.s_camera_pos_without_player_offset.z +
										follow_camera.follow_camera_start_dist +
										landscape_offset_z;
			
			if (PlatformUtils.IsLandscape ())
				lerp_start_position += follow_camera.wide_start_offset;
		
		}
		
		Vector3 lerp_end_position = attack_offset;
		
		float follow_lerp = 1.0f;
		// Turns seconds into lerp units; a lerp time of 0.001 or less falls back to 0.25, which is
		// a 4 s ease.
		float inv_lerp_time = (follow_camera.follow_lerp_time > 0.001f) ? 1.0f/follow_camera.follow_lerp_time : 0.25f;
		
		// follow_lerp counts down from 1, so the Lerp starts at lerp_start_position and settles on
		// lerp_end_position; the end is recomputed each frame because the camera keeps moving.
		while(follow_lerp > 0.0f)
		{
			
			if (formation)
				lerp_end_position = camera_movement.s_camera_pos_without_player_offset +
									new Vector3(0, 0, landscape_offset_z);
			else
				lerp_end_position.z = attack_offset.z + camera_movement.s_camera_pos_without_player_offset.z + landscape_offset_z;
			
			root_transform.position = Vector3.Lerp(lerp_end_position, lerp_start_position,
							Mathf.SmoothStep(0, 1, follow_lerp));
			
			follow_lerp -= Time.deltaTime*inv_lerp_time;
			
			yield return null;
		}

		// Hold phase: the root stays locked to the camera for the stay time, unless OnStopAttack
		// ends it early.
		follow_lerp = follow_camera.follow_camera_stay_time;
		
		while (follow_lerp > 0.0f && m_stop_attack == false)
		{
			follow_lerp -= Time.deltaTime;
			
			if (formation)
				root_transform.position = camera_movement.s_camera_pos_without_player_offset + new Vector3(0, 0, landscape_offset_z);
			else
			{
				float z = attack_offset.z + camera_movement.s_camera_pos_without_player_offset.z + landscape_offset_z;
				Vector3 pos = root_transform.position;
				pos.z = z;
				root_transform.position = pos;
			}

			yield return null;
		}

		follow_lerp = 1.0f;
		
		lerp_start_position = root_transform.position;
		
		// A zero end x keeps the current x, or 0 in formation; y adds follow_camera_end_dist_y to
		// the current height, or to 0 in formation.
		lerp_end_position.x = (follow_camera.follow_camera_end_dist_x != 0) ?
					follow_camera.follow_camera_end_dist_x : ((formation) ? 0 : root_transform.position.x);
		lerp_end_position.y = ((formation) ? 0 : root_transform.position.y) +
					follow_camera.follow_camera_end_dist_y;
		lerp_end_position.z = ((formation) ? 0 : camera_movement.s_camera_pos_without_player_offset.z) +
					follow_camera.follow_camera_end_dist + landscape_offset_z;
		
		if (PlatformUtils.IsLandscape ())
			lerp_end_position += follow_camera.wide_end_offset;
		
		
		// In formation, lerp_end_position is an offset added to the live camera position below,
		// and the start is reset to the position locked to the camera.
		if (formation)
		{
		
			lerp_start_position = camera_movement.s_camera_pos_without_player_offset +
									new Vector3(0, 0, landscape_offset_z);
		}
		
		while(follow_lerp > 0.0f)
		{
			if (formation)
				root_transform.position = Vector3.Lerp(camera_movement.s_camera_pos_without_player_offset +
							lerp_end_position, lerp_start_position,
							Mathf.SmoothStep(0, 1, follow_lerp));
			else
			{
				lerp_end_position.z = camera_movement.s_camera_pos_without_player_offset.z + follow_camera.follow_camera_end_dist +
									landscape_offset_z;
				root_transform.position = Vector3.Lerp(lerp_end_position, lerp_start_position,
									Mathf.SmoothStep(0, 1, follow_lerp));
			}
			
			follow_lerp -= Time.deltaTime*inv_lerp_time;
			
			yield return null;
			
		}
		
		// Runs after the exit ease, so leaving the camera ends in deactivation or physics just
		// like a finished clip.
		AnimFinished();
		m_following_camera = false;
	
	}

	
	public virtual void OnSetFollowCamera(GameObject _follow_camera_obj)
	{
		
		FollowCamera follow_camera = _follow_camera_obj ? _follow_camera_obj.GetComponent(typeof(FollowCamera)) as FollowCamera : null;
		
		if (follow_camera)
			SetFollowCamera(follow_camera);
		
	}
	
	
	public virtual void SetFollowCamera(FollowCamera _follow_camera)
	{

		this.follow_camera = _follow_camera;
		
		//adjust distance for current offset
		if (m_following_camera)
		{
			// On a switch during a follow, the start distance is set to the root's current
			// distance ahead of the camera, so the restarted ease begins where the object already
			// is in z.
			follow_camera.follow_camera_start_dist = m_transform.root.position.z -
														camera_movement.s_camera_pos_without_player_offset.z -
														((PlatformUtils.IsLandscape ()) ? camera_movement.s_landscape_z_offset : 0);
			
			// Stopping by name matches the string-based StartCoroutine used for this coroutine.
			StopCoroutine("DoFollowCamera");
			m_following_camera = false;
		}
		
		StartCoroutine("DoFollowCamera");
	}
	
	public virtual void StopFollowCamera()
	{
		
		StopCoroutine("DoFollowCamera");
		m_following_camera = false;
		
	}

	
	//=========================================================== call for enemies to death
	public virtual Vector3 GetSpeedVector()
	{	return m_speed_vector; }

	public virtual void SetSpeedVector(Vector3 _new_speed_vector)
	{	m_speed_vector = _new_speed_vector; }

	public virtual Vector3 GetRotationSpeed()
	{	return m_rotation_speed; }
	
    /// <summary>
    /// AES_STAY or an already destroyed object always stays, AES_HIDE always deactivates, and
    /// otherwise DestroyAtEnd decides. Staying stops the clip, sends MakePhysical and disables this
    /// component. Always returns false.
    /// </summary>
    public virtual bool AnimFinished()
    {
		
		m_state = eSplineState.STOPPED;
		
		bool destroy_at_end = DestroyAtEnd;
		
		//setup destroy at end
		if (m_anim_end_state == eAnimEndState.AES_STAY || m_destroyed)
			destroy_at_end = false;
		else if (m_anim_end_state == eAnimEndState.AES_HIDE)
			destroy_at_end = true;
		
		if (destroy_at_end)
		{
			if (m_enemy_info)
				m_enemy_info.DeactivateEnemy();
			
		}
		else
		{
		
			//assumes it will have anim idle and skeletal physics attached
			
			if (m_animation)
				m_animation.Stop();
			
			SendMessage("MakePhysical", null, SendMessageOptions.DontRequireReceiver);
			this.enabled = false;
		
		}
		
		m_speed_vector = Vector3.zero;
		return false;
    }

	/// <summary>
	/// Unlike AnimFinished, this ignores m_anim_end_state and disables the component only when it
	/// does not deactivate the enemy.
	/// </summary>
	public virtual void SplineFinished()
	{
		
		m_state = eSplineState.STOPPED;
		SendMessage("OnSplineFinished", null, SendMessageOptions.DontRequireReceiver);
		
		if (DestroyAtEnd)
		{
			if (m_enemy_info)
				m_enemy_info.DeactivateEnemy();
		}
		else
			this.enabled = false;
		
		
		m_speed_vector = Vector3.zero;
	}

	
	public virtual void CheckPathDestroyed()
	{
		
		// Acts only after the path was flagged as destroyed and only while the object itself is
		// not destroyed.
		if (m_path_destroyed == false || m_destroyed)
			return;
		
		m_state = eSplineState.STOPPED;
		
		SplineParent = null;
		
		//if path destroyed, assumes it will have idle and physics
		SendMessage("MakePhysical", null, SendMessageOptions.DontRequireReceiver);
		
	}
	
	public virtual void SetPathDestroyed()
	{
		m_path_destroyed = true;
		
		// With no pending delay it reacts at once; otherwise SetCheckDestroyedTime calls
		// CheckPathDestroyed when its wait ends. OnPathDestroy is sent only on the immediate path.
		if (m_check_destroyed_time == 0.0f)
		{
			SendMessage("OnPathDestroy", null, SendMessageOptions.DontRequireReceiver);		
			CheckPathDestroyed();
		}

		//else will wait for m_check_destroyed_time
	}
	

	public virtual void OnDestroyMy()
	{

		//only want to destroy once
		if (m_destroyed == true)
			return;
		
		m_destroyed = true;

		DoDestruct();
		
	}

	public virtual void DoDestruct()
	{
		
		m_state = eSplineState.STOPPED;
		
		SplineParent = null;
		
		if (m_animation)
			m_animation.Stop();
		
		
		// Coroutines such as WaitForAnimEndCR and DoFollowCamera are stopped unless
		// DestroyAtCamera is set with no follow camera, which lets the camera wait still
		// deactivate the object.
		if (follow_camera || !DestroyAtCamera)
			StopAllCoroutines();
				
	}

	/// <summary>
	/// Identical to OnDestroyMy; both set m_destroyed, so only the first call through either one
	/// reaches DoDestruct.
	/// </summary>
	public virtual void DoDestructPhysical()
	{

		//only want to destroy once
		if (m_destroyed == true)
			return;
		
		m_destroyed = true;
		
		DoDestruct();
		
	}


	public virtual Vector3 GetPosOffset()
	{
		
		return m_pos_offset;
		
	}
	
	
	public virtual Transform GetTransformRef()
	{
		
		return m_transform;
		
	}

	public virtual EnemyInfo GetEnemyInfo()
	{
		
		return m_enemy_info;
		
	}

	public virtual eEnemyType GetEnemyType()
	{
		
		return (m_enemy_info == null) ? eEnemyType.NONE : m_enemy_info.GetEnemyType();
		
	}

	public virtual void SetSplineStopped()
	{
		m_state = eSplineState.STOPPED;
	}
	
	
	/// <summary>
	/// Any camera follow stops whether the dogfight starts or ends; the flag also makes
	/// WaitForAnimEndCR skip its ending.
	/// </summary>
	public virtual void SetDogFight(bool _dog_fight)
	{
		

		m_dogfight = _dog_fight;
		
		if (m_following_camera)
		{
			StopFollowCamera();
		}
		
	}
	
	
	public virtual bool IsFollowingCamera()
	{
		return m_following_camera;
	}
	
	
	public virtual float GetAnimationTime()
	{
		// Returns 0 when there is no Animation or no "anim_1" state.
		return (m_animation != null && m_animation["anim_1"] != null) ? m_animation["anim_1"].time : 0.0f;
	}

	public virtual void OnStopAttack()
	{
		// This only ends the hold phase of DoFollowCamera; OnSpawn clears it.
		m_stop_attack = true;
	}
}
