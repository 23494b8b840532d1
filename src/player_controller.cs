using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's plane, a static object that lives through the levels (GlobalPlayerData keeps it).
/// In a mission it runs the frame: the scrolling camera, the mission time scale, the player's move
/// by touch, mouse, tilt or keys (or the boat and tester controllers), the active plane model and
/// its weapons, the tail gunner view, the enemies and the bullets. It takes damage, loses lives and
/// ends the game, picks up bonuses and counts score and distance. In the main menu it only holds
/// the previewed plane.
/// </summary>
[Serializable]
public class player_controller : MonoBehaviour
{
	/// <summary>
	/// Control types, as gui_settings stores them: 0 touch, 1 tilt, 2 relative touch, 3 joypad or
	/// iCade. Keyboard and Mouse only name the input in use (m_use_controlls_type).
	/// </summary>
	public enum eControlls
	{
		Touch = 0,
		Tilt = 1,
		RelativeTouch = 2,
		iCade = 3,
		Keyboard = 4,
		Mouse = 5
	}

	public PlayerPlaneModel[] plane_models_list;
	/// <summary>
	/// Pause menu of the level; found by type when not set.
	/// </summary>
	public GameObject gui_pause_menu;
	/// <summary>
	/// Height of the camera above the player's flight plane at the start of a mission.
	/// </summary>
	public float start_player_cam_offset_y = 130f;
	public float hit_radius = 5f;
	public int start_lifes_cnt = 3;
	public float max_health = 100f;
	public float health_bonus = 50f;
	public float respawn_invulnerable_time = 3f;
	public float max_roll_degrees = 40f;
	/// <summary>
	/// Offset of the plane's shadow from the plane.
	/// </summary>
	public Vector3 shadow_offset = new Vector3(6f, -40f, -6f);

	[NonSerialized]
	public float health = 100f;
	[NonSerialized]
	public ObscuredInt lifes_cnt = 3;
	[NonSerialized]
	public int weapon_upgrade = 0;
	/// <summary>
	/// The escort planes' upgrade while they fly, -1 without them.
	/// </summary>
	[NonSerialized]
	public int weapon_upgrade_side_planes = -1;

	[NonSerialized]
	public static player_controller s_instance = null;
	[NonSerialized]
	public static GameObject s_player = null;
	[NonSerialized]
	public static Transform s_player_transform = null;
	[NonSerialized]
	public static Vector3 s_player_pos = Vector3.zero;
	/// <summary>
	/// The horizontal plane the player flies in, at s_player_height.
	/// </summary>
	[NonSerialized]
	public static Plane s_player_plane = new Plane(Vector3.up, Vector3.zero);
	[NonSerialized]
	public static float s_player_height = 0f;
	[NonSerialized]
	public static float s_player_hit_radius_sq = 25f;
	/// <summary>
	/// Height of the camera above the player's plane; camera events blend it.
	/// </summary>
	[NonSerialized]
	public static float s_player_cam_offset_y = 130f;
	[NonSerialized]
	public static float s_start_player_cam_offset_y = 130f;
	[NonSerialized]
	public static Vector3 cam_start_position = Vector3.zero;
	[NonSerialized]
	public static Quaternion cam_start_rotation = Quaternion.identity;
	[NonSerialized]
	public static bool s_paused = false;
	/// <summary>
	/// Screen area, in pixels, the player's screen position is kept in.
	/// </summary>
	[NonSerialized]
	public static float s_min_touch_pos_x = 0f;
	[NonSerialized]
	public static float s_max_touch_pos_x = 320f;
	[NonSerialized]
	public static float s_max_touch_pos_y = 400f;
	[NonSerialized]
	public static int s_plane_model_ix = 0;
	[NonSerialized]
	public static int s_preview_model_weapon_ix = 0;
	[NonSerialized]
	public static eControlls s_controlls_type = eControlls.Touch;
	/// <summary>
	/// The input that moved the plane last, for analytics.
	/// </summary>
	[NonSerialized]
	public static eControlls m_use_controlls_type = eControlls.Touch;
	[NonSerialized]
	public static float s_controls_zero_pos = -0.5f;
	[NonSerialized]
	public static float s_controls_sensitivity = 0.35f;
	[NonSerialized]
	public static int s_max_lifes_cnt = 5;
	/// <summary>
	/// Turns the plane toward the perspective's vanishing point when it is off the screen centre.
	/// </summary>
	[NonSerialized]
	public static bool s_perspective_correction = false;
	[NonSerialized]
	public static float s_perspective_correction_euler_angle_y = 0f;
	/// <summary>
	/// Seconds that must pass after a bomb or special weapon is fired by tap before the next one.
	/// </summary>
	[NonSerialized]
	public static float s_special_weapons_delay = 0f;
	[NonSerialized]
	public static bool s_score_need_update = false;
	/// <summary>
	/// How far, in pixels, the player's screen position is beyond the centre dead zone.
	/// </summary>
	[NonSerialized]
	public static float s_camera_out_death_zone = 0f;
	[NonSerialized]
	public static float s_camera_out_death_zone_max = 1f;
	[NonSerialized]
	public static GameObject s_gui_pause_menu = null;

	// Blend of the player (and camera) toward normal flight, started by camera events: s_lerp_timer
	// runs from s_lerp_len down to 0.
	[NonSerialized]
	public static float s_lerp_timer = 0f;
	[NonSerialized]
	public static float s_lerp_len = 3f;
	[NonSerialized]
	public static Vector3 s_lerp_start_player_pos = Vector3.zero;
	[NonSerialized]
	public static Quaternion s_lerp_start_player_rot = Quaternion.identity;
	[NonSerialized]
	public static float s_lerp_start_player_cam_offset_y = 130f;
	[NonSerialized]
	public static float s_lerp_end_player_cam_offset_y = 130f;
	[NonSerialized]
	public static float s_lerp_roll_degrees = 0f;
	[NonSerialized]
	public static Vector3 s_lerp_start_cam_pos = Vector3.zero;
	[NonSerialized]
	public static Quaternion s_lerp_start_cam_rot = Quaternion.identity;
	[NonSerialized]
	public static float s_lerp_start_fov = 0f;
	[NonSerialized]
	public static float s_lerp_end_fov = 0f;

	[NonSerialized]
	static float s_time_scale_before_pause = 0f;

	static TutorialActionType[] s_tutorial_steps = new TutorialActionType[] { TutorialActionType.TA_FINGER_MOVE, TutorialActionType.TA_DROP_BOMB, TutorialActionType.TA_SUPER_CANON, TutorialActionType.TA_TAIL_GUNNER };

	bool m_in_mission = false;
	bool m_dying = false;
	bool m_invulnerable = false;
	float m_invulnerable_timer = 0f;
	bool m_plane_hidden = false;
	bool m_shooting_enabled = true;
	float m_max_speed = 0f;
	float m_bullets_speed_ratio = 1f;
	float m_bullets_firerate_ratio = 1f;
	Vector3 m_screen_pos = Vector3.zero;
	Vector3 m_screen_speed = Vector3.zero;
	Vector3 m_rel_pos = Vector3.zero;
	Vector3 m_prev_rel_pos = Vector3.zero;
	float m_roll = 0f;
	float m_finger_touch_offset_y = 0f;
	int m_relative_finger_id = -2;
	Vector2 m_relative_finger_start = Vector2.zero;
	Vector3 m_relative_screen_start = Vector3.zero;
	Vector3 m_prev_mouse_pos = Vector3.zero;
	float m_special_weapon_timer = 0f;
	float m_distance = 0f;
	float m_hit_timer = 0f;
	Material m_plane_material = null;
	Transform m_animated_transform = null;
	int m_tutorial_step = -1;
	PlayerPlaneModel m_active_plane_model = null;

	//---------------------------------------------------------------------
	public virtual void Awake()
	{
		s_instance = this;
		s_player = gameObject;
		s_player_transform = transform;
		s_player_pos = transform.position;
		s_player_hit_radius_sq = hit_radius * hit_radius;
		if (plane_models_list == null || plane_models_list.Length == 0)
			plane_models_list = GetComponentsInChildren<PlayerPlaneModel>(true);
		s_plane_model_ix = Mathf.Clamp(PlayerPrefs.GetInt("last_selected_plane", 0), 0, Mathf.Max(0, plane_models_list.Length - 1));
		// Written by the pause menu's debug controls.
		s_perspective_correction = PlayerPrefs.GetInt("s_perspective_correction", 0) == 1;
		s_special_weapons_delay = PlayerPrefs.GetFloat("s_special_weapons_delay", 0f);
		health = max_health;
		lifes_cnt = start_lifes_cnt;
	}

	public virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	/// <summary>
	/// Per level, from globals.Start: in a mission the player is put in front of the camera with
	/// full health and lives and the chosen plane; in the main menu only the plane is shown.
	/// </summary>
	public virtual void StartInitPlayer()
	{
		s_instance = this;
		s_player = gameObject;
		s_player_transform = transform;
		s_paused = false;
		m_dying = false;
		m_invulnerable = false;
		m_invulnerable_timer = 0f;
		m_plane_hidden = false;
		m_shooting_enabled = true;
		m_animated_transform = null;
		m_roll = 0f;
		s_lerp_timer = 0f;
		s_lerp_roll_degrees = 0f;
		s_lerp_end_fov = 0f;
		health = max_health;
		lifes_cnt = start_lifes_cnt;
		s_player_hit_radius_sq = hit_radius * hit_radius;
		m_in_mission = !Missions.IsMainMenuLoaded() && camera_movement.s_instance != null;
		PlatformUtils.InitTouch();
		m_finger_touch_offset_y = PlatformUtils.IsStandalone() ? 0f : PlatformUtils.GetScreenHeight() * 0.1f;
		m_prev_mouse_pos = Input.mousePosition;
		m_relative_finger_id = -2;
		UpdateTouchBounds();

		s_gui_pause_menu = gui_pause_menu;
		if (!s_gui_pause_menu)
		{
			// The level's pause menu is inactive until paused, so inactive objects are searched too.
			GuiPauseMenu[] pause_menus = Resources.FindObjectsOfTypeAll<GuiPauseMenu>();
			s_gui_pause_menu = pause_menus.Length > 0 ? pause_menus[0].gameObject : null;
		}

		if (!m_in_mission)
		{
			UpdatePlaneModel();
			if (PlayerControllerTester.s_instance)
				PlayerControllerTester.s_instance.OnMainMenuStarted();
			return;
		}

		PlayerSpecialWeapon.s_main_menu_preview = false;
		cam_start_position = camera_movement.s_camera_transform.position;
		cam_start_rotation = camera_movement.s_camera_transform.rotation;
		s_start_player_cam_offset_y = start_player_cam_offset_y;
		s_player_cam_offset_y = s_start_player_cam_offset_y;
		s_lerp_start_player_cam_offset_y = s_player_cam_offset_y;
		s_lerp_end_player_cam_offset_y = s_player_cam_offset_y;
		UpdatePlayerPlane();

		if (Achievements.EventAirplaneSpecific())
			UpdatePlaneModelByType(Achievements.s_event_playing.airplane_type);
		else
			UpdatePlaneModel();
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
		{
			// An event weapon replaces the plane's loadout, as on the plane selection page.
			if (Achievements.s_event_playing != null && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_NONE && Achievements.s_event_playing.weapon_type != eSpecialWeaponType.SW_TAIL_GUNNER)
				model.ActivateEventWeapon(Achievements.s_event_playing.weapon_type);
			model.ActivateSidePlanes(true);
		}
		OnWeaponUpgrade();

		// The plane starts low in the middle of the screen.
		m_screen_pos = new Vector3(PlatformUtils.GetScreenWidth() * 0.5f, PlatformUtils.GetScreenHeight() * 0.2f, 0f);
		m_screen_speed = Vector3.zero;
		Vector3 world_pos;
		if (ScreenToPlayerPlane(m_screen_pos, out world_pos))
			m_rel_pos = world_pos - camera_movement.s_camera_transform.position;
		else
			m_rel_pos = new Vector3(0f, -s_player_cam_offset_y, 0f);
		m_prev_rel_pos = m_rel_pos;
		transform.position = camera_movement.s_camera_transform.position + m_rel_pos;
		transform.rotation = Quaternion.Euler(0f, camera_movement.s_camera_transform.eulerAngles.y, 0f);
		s_player_pos = transform.position;
		m_distance = globals.s_traveled_distance;
		m_tutorial_step = globals.s_tutorial ? 0 : -1;
		m_special_weapon_timer = 0f;

		if (PlayerControllerTester.s_instance)
			StartCoroutine(PlayerControllerTester.s_instance.OnGameStarted());
	}

	//---------------------------------------------------------------------
	public virtual void Update()
	{
		if (!m_in_mission)
		{
			// Main menu: the plane selection page moves the plane; the preview runs its weapons.
			s_player_pos = transform.position;
			if (gui_airplane.s_instance && gui_airplane.s_instance.gameObject.activeInHierarchy)
				gui_airplane.DrawAirplane(new Rect(0f, 0f, 0f, 0f));
			return;
		}

		if (!s_paused && Input.GetKeyDown(KeyCode.Escape))
			OnPauseRequest();

		if (s_paused || Time.timeScale == 0f)
		{
			// The in-game plane selection shows the plane while the world stands.
			if (gui_airplane.s_instance && gui_airplane.s_instance.gameObject.activeInHierarchy)
				gui_airplane.DrawAirplane(new Rect(0f, 0f, 0f, 0f));
			return;
		}

		PlatformUtils.UpdateTouches();
		PlatformUtils.UpdateMovingTouch();
		UpdateTouchBounds();

		globals.UpdateMissionTimeScale();

		camera_movement cam = camera_movement.s_instance;
		if (cam)
			cam.UpdateInternal();

		UpdateDistance();

		PlayerControllerBoatBase boat = PlayerControllerBoatBase.s_instance;
		bool boat_active = boat && boat.isActiveAndEnabled;
		PlayerPlaneModel model = GetActivePlaneModel();

		if (boat_active)
		{
			// The boat and sky-combat controllers move themselves and the camera; the player
			// follows them.
			boat.UpdateInternal();
			transform.position = boat.transform.position;
			s_player_pos = transform.position;
			m_rel_pos = s_player_pos - camera_movement.s_camera_transform.position;
		}
		else
		{
			UpdateMovement();
			UpdateLerp();
		}

		if (cam)
			cam.UpdateCameraPosition();

		UpdatePerspectiveCorrection();
		UpdatePlaneRotation();
		UpdatePlayerPlane();

		if (!boat_active && model && model.gameObject.activeInHierarchy)
		{
			model.UpdateInternal();
			if (IsAlive() && !IsAnimated())
			{
				model.HandleInput();
				HandleBombInput(model);
			}
		}
		UpdateHitFlash(model);

		// The tail gunner view turns the camera after its position is recorded for the next frame.
		TailGunnerController tail_gunner = TailGunnerController.s_instance;
		if (tail_gunner && tail_gunner.gameObject.activeInHierarchy)
			tail_gunner.UpdateInternal();

		if (EnemyManager.s_instance)
			EnemyManager.s_instance.UpdateInternalAll();
		BulletsManager.UpdateInternalAll();

		if (m_invulnerable_timer > 0f)
			m_invulnerable_timer = Mathf.Max(0f, m_invulnerable_timer - Time.deltaTime);
	}

	public virtual void LateUpdate()
	{
		// GuiHud reads the flag in its Update; a change made later in the frame is shown here.
		if (s_score_need_update)
		{
			GuiHud.UpdateGui();
			s_score_need_update = false;
		}
	}

	public virtual void OnApplicationPause(bool _paused)
	{
		if (_paused && m_in_mission && !s_paused)
			OnPauseRequest();
	}

	void OnPauseRequest()
	{
		if (s_gui_pause_menu)
		{
			s_gui_pause_menu.SetActive(true);
			s_gui_pause_menu.SendMessage("OnPauseClick", null, SendMessageOptions.DontRequireReceiver);
		}
		else
			globals.WorldPause(true);
	}

	//---------------------------------------------------------------------
	void UpdateTouchBounds()
	{
		float width = PlatformUtils.GetScreenWidth();
		float height = PlatformUtils.GetScreenHeight();
		s_min_touch_pos_x = width * 0.04f;
		s_max_touch_pos_x = width * 0.96f;
		s_max_touch_pos_y = height * 0.8f;
		s_camera_out_death_zone_max = Mathf.Max(1f, width * 0.25f);
	}

	void UpdatePlayerPlane()
	{
		if (camera_movement.s_camera_transform)
			s_player_height = camera_movement.s_camera_transform.position.y - s_player_cam_offset_y;
		s_player_plane = new Plane(Vector3.up, new Vector3(0f, s_player_height, 0f));
	}

	bool ScreenToPlayerPlane(Vector3 _screen_pos, out Vector3 _world_pos)
	{
		_world_pos = Vector3.zero;
		if (!camera_movement.s_camera)
			return false;
		Ray ray = camera_movement.s_camera.ScreenPointToRay(_screen_pos);
		float dist = 0f;
		if (!s_player_plane.Raycast(ray, out dist))
			return false;
		_world_pos = ray.GetPoint(dist);
		return true;
	}

	/// <summary>
	/// The input sets a target screen position inside the touch bounds; the plane's screen position
	/// eases toward it and the plane flies where that point meets its flight plane, at most
	/// max_speed units a second relative to the camera.
	/// </summary>
	void UpdateMovement()
	{
		if (m_animated_transform)
		{
			transform.position = m_animated_transform.position;
			transform.rotation = m_animated_transform.rotation;
			s_player_pos = transform.position;
			m_rel_pos = s_player_pos - camera_movement.s_camera_transform.position;
			return;
		}

		float dt = Time.unscaledDeltaTime;
		Vector3 target = m_screen_pos;
		if (IsAlive())
			target = GetInputTarget(dt);
		target.x = Mathf.Clamp(target.x, s_min_touch_pos_x, s_max_touch_pos_x);
		target.y = Mathf.Clamp(target.y, 0f, s_max_touch_pos_y);
		target.z = 0f;

		if (m_tutorial_step >= 0 && GetTutorialAction() == TutorialActionType.TA_FINGER_MOVE && (target - m_screen_pos).sqrMagnitude > 400f)
			SetTutorialActionDone(true);

		m_screen_pos = Vector3.SmoothDamp(m_screen_pos, target, ref m_screen_speed, 0.06f, Mathf.Infinity, dt);

		float half_width = PlatformUtils.GetScreenWidth() * 0.5f;
		s_camera_out_death_zone = Mathf.Clamp(Mathf.Abs(m_screen_pos.x - half_width) - half_width * 0.5f, 0f, s_camera_out_death_zone_max);

		Vector3 world_pos;
		if (ScreenToPlayerPlane(m_screen_pos, out world_pos))
		{
			Vector3 rel_target = world_pos - camera_movement.s_camera_transform.position;
			m_prev_rel_pos = m_rel_pos;
			m_rel_pos = m_max_speed > 0f ? Vector3.MoveTowards(m_rel_pos, rel_target, m_max_speed * dt) : rel_target;
		}
		transform.position = camera_movement.s_camera_transform.position + m_rel_pos;
		transform.rotation = Quaternion.Euler(0f, camera_movement.s_camera_transform.eulerAngles.y, 0f);
		s_player_pos = transform.position;

		// Banking follows the sideways speed.
		float side_speed = dt > 0f ? (m_rel_pos.x - m_prev_rel_pos.x) / dt : 0f;
		m_roll = Mathf.Lerp(m_roll, Mathf.Clamp(-side_speed * 0.5f, -max_roll_degrees, max_roll_degrees), Mathf.Clamp01(dt * 8f));
	}

	Vector3 GetInputTarget(float _dt)
	{
		Vector3 target = m_screen_pos;
		Vector3 mouse = Input.mousePosition;
		Vector3 mouse_move = mouse - m_prev_mouse_pos;
		m_prev_mouse_pos = mouse;
		if (PlayerControllerTester.s_instance)
		{
			PlayerControllerTester.s_instance.UpdateInternal();
			return PlayerControllerTester.s_instance.m_smooth_screen_pos;
		}

		float height = PlatformUtils.GetScreenHeight();
		int finger_id = PlatformUtils.GetTouchFingerId();
		if (s_controlls_type == eControlls.Tilt)
		{
			Vector3 acc = Vector3.zero;
			if (PlatformUtils.GetAccelerationInput(ref acc))
			{
				// The tilt from the calibrated zero moves the plane: a quarter of tilt at 0.35
				// sensitivity crosses 0.7 of the screen height a second.
				target.x += acc.x * s_controls_sensitivity * 8f * height * _dt;
				target.y += (acc.y - s_controls_zero_pos) * s_controls_sensitivity * 8f * height * _dt;
				m_use_controlls_type = eControlls.Tilt;
				return target;
			}
		}
		if (finger_id != -1)
		{
			Vector2 touch = PlatformUtils.GetMovingTouchPos();
			if (s_controlls_type == eControlls.RelativeTouch)
			{
				// The plane moves by the finger's drag, scaled, from where it was when the finger
				// went down.
				if (finger_id != m_relative_finger_id)
				{
					m_relative_finger_id = finger_id;
					m_relative_finger_start = touch;
					m_relative_screen_start = m_screen_pos;
				}
				target = m_relative_screen_start + (Vector3)(touch - m_relative_finger_start) * gui_settings.s_relative_sensitivity;
				m_use_controlls_type = eControlls.RelativeTouch;
			}
			else
			{
				target = new Vector3(touch.x, touch.y + m_finger_touch_offset_y, 0f);
				m_use_controlls_type = eControlls.Touch;
			}
			return target;
		}
		m_relative_finger_id = -2;

		float axis_x = Input.GetAxis("Horizontal");
		float axis_y = Input.GetAxis("Vertical");
		if (Mathf.Abs(axis_x) > 0.01f || Mathf.Abs(axis_y) > 0.01f)
		{
			float sensitivity = s_controlls_type == eControlls.iCade ? gui_settings.s_joypad_sensitivity : gui_settings.s_keyboard_sensitivity;
			target.x += axis_x * sensitivity * 1.2f * height * _dt;
			target.y += axis_y * sensitivity * 1.2f * height * _dt;
			m_use_controlls_type = s_controlls_type == eControlls.iCade ? eControlls.iCade : eControlls.Keyboard;
			return target;
		}

		if (PlatformUtils.IsStandalone())
		{
			// The mouse steers once it moves or while its button is held: the plane goes to the
			// cursor, or by the scaled mouse move without the system sensitivity.
			if (mouse_move.sqrMagnitude > 0.01f || Input.GetMouseButton(0))
			{
				if (gui_settings.s_mouse_use_system)
					target = new Vector3(mouse.x, mouse.y, 0f);
				else
					target += mouse_move * gui_settings.s_mouse_sensitivity;
				m_use_controlls_type = eControlls.Mouse;
			}
		}
		return target;
	}

	/// <summary>
	/// Blends the player from where a camera event found it back into normal flight, and the
	/// camera's offset above it; after a spline also the camera and its field of view.
	/// </summary>
	void UpdateLerp()
	{
		if (s_lerp_timer <= 0f || s_lerp_len <= 0f)
		{
			s_lerp_timer = 0f;
			// A blend started with no start position given starts from where the player is.
			s_lerp_start_player_pos = transform.position;
			s_lerp_start_player_rot = transform.rotation;
			return;
		}
		s_lerp_timer = Mathf.Max(0f, s_lerp_timer - Time.deltaTime);
		// Runs from 1 at the start to 0 at the end.
		float coef = Mathf.SmoothStep(0f, 1f, s_lerp_timer / s_lerp_len);
		Vector3 cam_delta = camera_movement.GetFramePositionDelta();

		s_player_cam_offset_y = Mathf.Lerp(s_lerp_end_player_cam_offset_y, s_lerp_start_player_cam_offset_y, coef);

		if (!m_animated_transform)
		{
			s_lerp_start_player_pos += cam_delta;
			transform.position = Vector3.Lerp(transform.position, s_lerp_start_player_pos, coef);
			transform.rotation = Quaternion.Slerp(transform.rotation, s_lerp_start_player_rot, coef);
			s_player_pos = transform.position;
		}

		if (s_lerp_end_fov > 0f && !camera_movement.s_spline_cam && camera_movement.s_camera)
		{
			s_lerp_start_cam_pos += cam_delta;
			camera_movement.s_camera_transform.position = Vector3.Lerp(camera_movement.s_camera_transform.position, s_lerp_start_cam_pos, coef);
			camera_movement.s_camera_transform.rotation = Quaternion.Slerp(camera_movement.s_camera_transform.rotation, s_lerp_start_cam_rot, coef);
			camera_movement.s_camera.fieldOfView = Mathf.Lerp(s_lerp_end_fov, s_lerp_start_fov, coef);
		}

		if (s_lerp_timer == 0f)
		{
			s_player_cam_offset_y = s_lerp_end_player_cam_offset_y;
			s_lerp_roll_degrees = 0f;
			s_lerp_end_fov = 0f;
		}
	}

	void UpdatePerspectiveCorrection()
	{
		if (!s_perspective_correction || !camera_movement.s_camera || PlayerSpecialWeapon.s_main_menu_preview)
		{
			s_perspective_correction_euler_angle_y = 0f;
			return;
		}
		// The screen offset from the centre as a yaw toward the vanishing point, smaller as the
		// camera looks down.
		Camera cam = camera_movement.s_camera;
		float view_x = cam.WorldToViewportPoint(s_player_pos).x;
		float angle = (view_x - 0.5f) * cam.fieldOfView * PlatformUtils.GetScreenWidth() / Mathf.Max(1f, PlatformUtils.GetScreenHeight());
		angle *= Mathf.Cos(Mathf.Asin(Mathf.Clamp01(Mathf.Abs(camera_movement.s_camera_transform.forward.y))));
		s_perspective_correction_euler_angle_y = angle;
	}

	void UpdatePlaneRotation()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		if (!model || m_animated_transform)
			return;
		float roll = m_roll;
		if (s_lerp_timer > 0f && s_lerp_len > 0f)
			roll += s_lerp_roll_degrees * (1f - s_lerp_timer / s_lerp_len);
		model.transform.localRotation = Quaternion.Euler(0f, s_perspective_correction_euler_angle_y, roll);
	}

	void UpdateDistance()
	{
		float delta_z = camera_movement.GetFramePositionDelta().z;
		if (delta_z > 0f)
			m_distance += delta_z;
		int distance = (int)m_distance;
		if (distance != globals.s_traveled_distance)
		{
			globals.s_traveled_distance = distance;
			Stats.StatsEnemyKilled(eEnemyType.DISTANCE);
		}
	}

	void HandleBombInput(PlayerPlaneModel _model)
	{
		m_special_weapon_timer += Time.deltaTime;
		bool bomb_key = PlatformUtils.GetTouchDoubleTap() || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.JoystickButton0);
		if (!bomb_key || m_special_weapon_timer < s_special_weapons_delay || _model.IsBombReloading())
			return;
		if (globals.s_tutorial && GetTutorialAction() != TutorialActionType.TA_DROP_BOMB)
			return;
		m_special_weapon_timer = 0f;
		_model.ActivateBomb();
		_model.SidePlanesOnBombFire();
		if (globals.s_tutorial)
			SetTutorialActionDone(true);
	}

	void UpdateHitFlash(PlayerPlaneModel _model)
	{
		if (m_hit_timer <= 0f || !_model || !_model.plane_renderer)
			return;
		m_hit_timer -= Time.deltaTime;
		if (m_hit_timer <= 0f && m_plane_material)
		{
			_model.plane_renderer.sharedMaterial = m_plane_material;
			m_plane_material = null;
		}
	}

	//---------------------------------------------------------------------
	public virtual PlayerPlaneModel GetActivePlaneModel()
	{
		if (m_active_plane_model)
			return m_active_plane_model;
		if (plane_models_list == null || plane_models_list.Length == 0)
			return null;
		return plane_models_list[Mathf.Clamp(s_plane_model_ix, 0, plane_models_list.Length - 1)];
	}

	public virtual PlayerPlaneModel GetPlayerPlaneModel(PlayerPlaneType _plane_type)
	{
		if (plane_models_list == null)
			return null;
		for (int i = 0; i < plane_models_list.Length; i++)
		{
			if (plane_models_list[i] && plane_models_list[i].plane_type == _plane_type)
				return plane_models_list[i];
		}
		return null;
	}

	public virtual Transform GetPlaneModelTransform()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		return model ? model.transform : transform;
	}

	/// <summary>
	/// Shows plane s_plane_model_ix, hides the others and initialises it; the choice is kept for the
	/// next run.
	/// </summary>
	public virtual void UpdatePlaneModel()
	{
		if (plane_models_list == null || plane_models_list.Length == 0)
			return;
		s_plane_model_ix = Mathf.Clamp(s_plane_model_ix, 0, plane_models_list.Length - 1);
		PlayerPrefs.SetInt("last_selected_plane", s_plane_model_ix);
		ActivatePlaneModelIx(s_plane_model_ix);
	}

	public virtual void UpdatePlaneModelByType(PlayerPlaneType _plane_type)
	{
		if (plane_models_list == null)
			return;
		for (int i = 0; i < plane_models_list.Length; i++)
		{
			if (plane_models_list[i] && plane_models_list[i].plane_type == _plane_type)
			{
				s_plane_model_ix = i;
				ActivatePlaneModelIx(i);
				return;
			}
		}
	}

	void ActivatePlaneModelIx(int _ix)
	{
		if (m_plane_material && m_active_plane_model && m_active_plane_model.plane_renderer)
			m_active_plane_model.plane_renderer.sharedMaterial = m_plane_material;
		m_plane_material = null;
		m_hit_timer = 0f;
		for (int i = 0; i < plane_models_list.Length; i++)
		{
			if (plane_models_list[i])
				plane_models_list[i].gameObject.SetActive(i == _ix && !m_plane_hidden);
		}
		m_active_plane_model = plane_models_list[_ix];
		if (m_active_plane_model)
		{
			m_active_plane_model.InitPlaneModel();
			if (m_bullets_speed_ratio != 1f)
				m_active_plane_model.SetBulletsSpeedRatio(m_bullets_speed_ratio);
			if (m_bullets_firerate_ratio != 1f)
				m_active_plane_model.SetBulletsFirerateRatio(m_bullets_firerate_ratio);
		}
		OnWeaponUpgrade();
	}

	/// <summary>
	/// Hides the plane for the tail gunner or vehicle gunner view, and shows it again with its
	/// main weapon and escort planes.
	/// </summary>
	public virtual void ActivatePlaneModelForTailGunner(bool _activate)
	{
		m_plane_hidden = !_activate;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (!model)
			return;
		if (_activate)
		{
			model.gameObject.SetActive(true);
			if (m_shooting_enabled)
				model.ActivateMainWeapon();
			model.ActivateSidePlanes(true);
		}
		else
		{
			model.DeactivateMainWeapon();
			model.ActivateSidePlanes(false);
			if (model.shadow)
				model.shadow.gameObject.SetActive(false);
			foreach (Renderer plane_renderer in model.GetComponentsInChildren<Renderer>())
				plane_renderer.enabled = false;
			return;
		}
		foreach (Renderer plane_renderer in model.GetComponentsInChildren<Renderer>(true))
			plane_renderer.enabled = true;
		if (model.shadow)
			model.shadow.gameObject.SetActive(true);
	}

	public virtual void DeactivateTailGunner()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		PlayerSpecialWeaponTailGunner tail_gunner = model ? model.FindWeapon(eSpecialWeaponType.SW_TAIL_GUNNER) as PlayerSpecialWeaponTailGunner : null;
		if (tail_gunner && tail_gunner.IsWeaponActive())
		{
			// Its timed coroutine would switch the view back later.
			tail_gunner.StopAllCoroutines();
			tail_gunner.DeactivateTailGunner();
		}
	}

	public virtual void EnableShooting(bool _enable)
	{
		m_shooting_enabled = _enable;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (!model)
			return;
		if (_enable)
			model.ActivateMainWeapon();
		else
			model.DeactivateMainWeapon();
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		m_bullets_speed_ratio = _bullets_speed_ratio;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
			model.SetBulletsSpeedRatio(_bullets_speed_ratio);
	}

	public virtual void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		m_bullets_firerate_ratio = _bullets_firerate_ratio;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
			model.SetBulletsFirerateRatio(_bullets_firerate_ratio);
	}

	/// <summary>
	/// The plane's top speed relative to the camera, units a second; 0 is unlimited.
	/// </summary>
	public virtual void SetMaxSpeed(float _max_speed)
	{
		m_max_speed = _max_speed;
	}

	/// <summary>
	/// Reads the main weapon's upgrade and whether the escort planes fly; the HUD is updated.
	/// </summary>
	public virtual void OnWeaponUpgrade()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		PlayerSpecialWeapon main_weapon = GetMainWeapon(model);
		weapon_upgrade = main_weapon ? Mathf.Max(0, main_weapon.upgrade) : 0;
		weapon_upgrade_side_planes = -1;
		if (model && model.side_planes != null && model.side_planes.Length != 0 && model.side_planes[0] && model.side_planes[0].upgrade >= 0 && model.side_planes[0].IsWeaponActive())
			weapon_upgrade_side_planes = model.side_planes[0].upgrade;
		s_score_need_update = true;
	}

	public virtual int GetMaxWeaponUpgrade()
	{
		PlayerSpecialWeapon main_weapon = GetMainWeapon(GetActivePlaneModel());
		return main_weapon ? main_weapon.max_upgrade : 0;
	}

	PlayerSpecialWeapon GetMainWeapon(PlayerPlaneModel _model)
	{
		if (!_model || _model.weapons_main == null)
			return null;
		PlayerSpecialWeapon first = null;
		for (int i = 0; i < _model.weapons_main.Length; i++)
		{
			if (!_model.weapons_main[i])
				continue;
			if (_model.weapons_main[i].IsWeaponActive())
				return _model.weapons_main[i];
			if (!first)
				first = _model.weapons_main[i];
		}
		return first;
	}

	public virtual void UpdateSpecialWeaponTextures()
	{
		GuiHud.UpdateGui();
	}

	public virtual void RecalcAllSpecialWeaponTextures(eButtonLayout _buttons_layout)
	{
		if (GuiHud.s_instance)
			GuiHud.s_instance.UpdateButtonsLayout();
		UpdateSpecialWeaponTextures();
	}

	public virtual void UpdateShadow()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		if (!model || !model.shadow || !model.shadow.gameObject.activeSelf)
			return;
		model.shadow.position = s_player_pos + shadow_offset;
		model.shadow.rotation = Quaternion.Euler(0f, transform.eulerAngles.y + s_perspective_correction_euler_angle_y, 0f);
	}

	public virtual void StartPositionLerp()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model && model.gameObject.activeInHierarchy)
			StartCoroutine(model.StartPositionLerp());
	}

	public virtual void ResetPlaneRotation()
	{
		m_roll = 0f;
		s_lerp_roll_degrees = 0f;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
			model.transform.localRotation = Quaternion.Euler(0f, s_perspective_correction_euler_angle_y, 0f);
	}

	/// <summary>
	/// Binds the player to an animated transform (an attack's cut scene); null blends it back into
	/// normal flight over a second.
	/// </summary>
	public virtual void SetAnimatedTransform(Transform _animated_transform)
	{
		if (!_animated_transform && m_animated_transform)
		{
			s_lerp_timer = 1f;
			s_lerp_len = 1f;
			s_lerp_start_player_pos = transform.position;
			s_lerp_start_player_rot = transform.rotation;
			s_lerp_start_player_cam_offset_y = s_player_cam_offset_y;
			s_lerp_end_player_cam_offset_y = s_player_cam_offset_y;
		}
		m_animated_transform = _animated_transform;
	}

	public virtual bool IsAnimated()
	{
		return m_animated_transform != null;
	}

	public virtual bool IsAlive()
	{
		return health > 0f && !m_dying;
	}

	public virtual void SetInvulnerable(bool _invulnerable)
	{
		m_invulnerable = _invulnerable;
	}

	public virtual void SetFullHealth()
	{
		if (!m_dying)
			health = max_health;
		s_score_need_update = true;
	}

	public virtual Vector3 GetScreenPos()
	{
		return m_screen_pos;
	}

	/// <summary>
	/// The player's position relative to the camera.
	/// </summary>
	public virtual Vector3 GetRelPos()
	{
		return m_rel_pos;
	}

	//---------------------------------------------------------------------
	public virtual void OnDamage(float _damage)
	{
		if (!m_in_mission || !IsAlive() || s_paused || m_invulnerable || m_invulnerable_timer > 0f || m_animated_transform || PlayerSpecialWeapon.IsPlayerInvulnerable())
			return;
		health -= _damage * DamageManager.s_enemy_attack_power_mp;
		StartHitFlash();
		// The tutorial cannot be lost.
		if (globals.s_tutorial)
			health = Mathf.Max(health, 1f);
		s_score_need_update = true;
		if (health <= 0f)
		{
			health = 0f;
			StartCoroutine(DieCR());
		}
	}

	void StartHitFlash()
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		if (!model || !model.material_hit || !model.plane_renderer)
			return;
		if (!m_plane_material)
			m_plane_material = model.plane_renderer.sharedMaterial;
		model.plane_renderer.sharedMaterial = model.material_hit;
		m_hit_timer = 0.1f;
	}

	/// <summary>
	/// A life is lost: the plane goes down and its main weapon and escort lose an upgrade. With
	/// lives left it comes back, shortly invulnerable; without, the game is over.
	/// </summary>
	IEnumerator DieCR()
	{
		m_dying = true;
		lifes_cnt = lifes_cnt.ToInt() - 1;
		s_score_need_update = true;
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
		{
			DowngradeWeapons(model.weapons_main);
			DowngradeWeapons(model.side_planes);
			model.DeactivateAllWeapons();
			model.gameObject.SetActive(false);
		}
		if (lifes_cnt.ToInt() <= 0)
		{
			yield return new WaitForSeconds(2f);
			if (!globals.IsInsideMissionVictory())
				globals.GameFinished(GameFinishedReason.GFR_GAME_OVER);
			yield break;
		}
		yield return new WaitForSeconds(1.5f);
		health = max_health;
		m_dying = false;
		m_invulnerable_timer = respawn_invulnerable_time;
		if (model)
		{
			model.gameObject.SetActive(!m_plane_hidden);
			model.InitWeapons();
			model.ActivateSidePlanes(true);
		}
		OnWeaponUpgrade();
	}

	void DowngradeWeapons(PlayerSpecialWeapon[] _weapons)
	{
		if (_weapons == null)
			return;
		for (int i = 0; i < _weapons.Length; i++)
		{
			if (_weapons[i])
			{
				_weapons[i].DowngradeWeaponOnDeath();
				_weapons[i].UpdateWeaponByUpgrade();
			}
		}
	}

	/// <summary>
	/// Score, scaled by the score multiplier.
	/// </summary>
	public virtual void OnAddScore(int _score)
	{
		globals.s_player_score = globals.s_player_score + (int)(_score * PlayerInventory.GetScoreMP());
		Stats.StatsEnemyKilled(eEnemyType.SCORE);
		s_score_need_update = true;
	}

	public virtual void OnBonusPickUp(eBonusType _bonus_type)
	{
		PlayerPlaneModel model = GetActivePlaneModel();
		switch (_bonus_type)
		{
		case eBonusType.BONUS_HEALTH:
			health = Mathf.Min(max_health, health + health_bonus);
			break;
		case eBonusType.BONUS_LIFE:
			lifes_cnt = Mathf.Min(s_max_lifes_cnt, lifes_cnt.ToInt() + 1);
			break;
		case eBonusType.BONUS_WEAPON:
			if (model)
				model.UpgradeWeapon(eBonusType.BONUS_WEAPON);
			OnWeaponUpgrade();
			break;
		case eBonusType.BONUS_BOMB:
			if (model && model.weapons_active != null && model.weapons_active.Length > 0 && model.weapons_active[0] && model.weapons_active[0].UsingAmmo())
				model.weapons_active[0].AddAmmo(1);
			break;
		case eBonusType.BONUS_POINTS:
			OnAddScore(50);
			break;
		case eBonusType.BONUS_BOSS_5:
			OnAddScore(500);
			break;
		case eBonusType.BONUS_BOSS_10:
			OnAddScore(1000);
			break;
		case eBonusType.BONUS_GEM:
			PlayerInventory.AddGems(1);
			PlayerInventory.s_game_collected_gems++;
			break;
		case eBonusType.BONUS_SW_SHIELD:
			if (model)
				model.ActivateShieldWeapon();
			break;
		case eBonusType.BONUS_SW_ROCKETS:
			AddWeaponBonus(model, eSpecialWeaponType.SW_ROCKETS_CORSAIR);
			break;
		case eBonusType.BONUS_SW_TIMEWARP:
			AddWeaponBonus(model, eSpecialWeaponType.SW_TIMEWARP);
			break;
		case eBonusType.BONUS_SW_LIGHTING:
			AddWeaponBonus(model, eSpecialWeaponType.SW_LIGHTING);
			break;
		default:
			int coins = GetBonusCoins(_bonus_type);
			if (coins > 0)
			{
				PlayerInventory.AddCoinsInGame(coins);
				PlayerInventory.s_game_collected_coins += coins;
				Stats.StatsEnemyKilled(eEnemyType.COINS);
			}
			break;
		}
		s_score_need_update = true;
	}

	void AddWeaponBonus(PlayerPlaneModel _model, eSpecialWeaponType _weapon_type)
	{
		PlayerSpecialWeapon weapon = _model ? _model.FindWeapon(_weapon_type) : null;
		if (!weapon)
			return;
		if (weapon.UsingAmmo())
			weapon.AddAmmo(1);
		else if (weapon.IsActivable())
			weapon.ActivateWeapon();
	}

	static int GetBonusCoins(eBonusType _bonus_type)
	{
		switch (_bonus_type)
		{
		case eBonusType.BONUS_COIN: return 1;
		case eBonusType.BONUS_COIN_10: return 10;
		case eBonusType.BONUS_COIN_50: return 50;
		case eBonusType.BONUS_COIN_100: return 100;
		case eBonusType.BONUS_COIN_200: return 200;
		case eBonusType.BONUS_GROUND_COIN_10: return 10;
		case eBonusType.BONUS_GROUND_COIN_50: return 50;
		case eBonusType.BONUS_GROUND_COIN_100: return 100;
		case eBonusType.BONUS_GROUND_COIN_200: return 200;
		case eBonusType.BONUS_COIN_5_HALF: return 5;
		case eBonusType.BONUS_COIN_25_HALF: return 25;
		case eBonusType.BONUS_COIN_50_HALF: return 50;
		case eBonusType.BONUS_COIN_100_HALF: return 100;
		}
		return 0;
	}

	public virtual void OnTriggerEnter(Collider _other)
	{
		if (IsAlive() && _other)
			_other.gameObject.SendMessage("OnPlayerTriggerEnter", null, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A survival round is won: the mission loads again for the next, harder round, with the
	/// inventory kept.
	/// </summary>
	public virtual void OnSurvivalLevelReload()
	{
		globals.s_survival_next_round = true;
		globals.IncreaseDifficulty();
		SaveInventoryState();
		Missions.LoadPreparedMission();
	}

	//---------------------------------------------------------------------
	public virtual void SaveInventoryState()
	{
		if (PlayerInventory.s_instance)
			PlayerInventory.s_instance.SaveState();
		if (plane_models_list != null)
		{
			for (int i = 0; i < plane_models_list.Length; i++)
			{
				if (plane_models_list[i])
					plane_models_list[i].SaveState();
			}
		}
		VelvoNia.Wrappers.CloudPrefsWrapper.SaveItemsOnDevice();
	}

	/// <summary>
	/// Forgets the saved inventory and reloads the defaults into the active plane.
	/// </summary>
	public virtual void ClearInventorySavedState()
	{
		if (plane_models_list != null)
		{
			for (int i = 0; i < plane_models_list.Length; i++)
			{
				if (plane_models_list[i])
					plane_models_list[i].ClearSavedState();
			}
		}
		if (PlayerInventory.s_instance)
		{
			PlayerInventory.s_instance.ClearSavedState();
			PlayerInventory.s_instance.LoadState();
		}
		PlayerPlaneModel model = GetActivePlaneModel();
		if (model)
			model.InitWeapons();
		OnWeaponUpgrade();
	}

	//---------------------------------------------------------------------
	/// <summary>
	/// The tutorial's current step: move, drop a bomb, fire the super cannon, the tail gunner.
	/// </summary>
	public virtual TutorialActionType GetTutorialAction()
	{
		if (!globals.s_tutorial || m_tutorial_step < 0 || m_tutorial_step >= s_tutorial_steps.Length)
			return TutorialActionType.TA_NONE;
		return s_tutorial_steps[m_tutorial_step];
	}

	public virtual void SetTutorialActionDone(bool _done)
	{
		if (_done && m_tutorial_step >= 0 && m_tutorial_step < s_tutorial_steps.Length)
			m_tutorial_step++;
	}

	//---------------------------------------------------------------------
	public static void SetControllsType(int _controlls_type)
	{
		s_controlls_type = (eControlls)_controlls_type;
		m_use_controlls_type = s_controlls_type;
	}

	public static void SetControllsZeroPos(float _zero_pos)
	{
		s_controls_zero_pos = _zero_pos;
	}

	public static void SetControllsSensitivity(float _sensitivity)
	{
		s_controls_sensitivity = _sensitivity;
	}

	/// <summary>
	/// Stops or restarts the world: time stands still while paused, and the time scale from before
	/// comes back.
	/// </summary>
	public static void WorldPause(bool _pause, bool _use_ngui)
	{
		if (_pause)
		{
			if (Time.timeScale > 0f)
				s_time_scale_before_pause = Time.timeScale;
			s_paused = true;
			Time.timeScale = 0f;
			if (!_use_ngui)
				GUIMy.ShowCursor();
		}
		else
		{
			s_paused = false;
			Time.timeScale = s_time_scale_before_pause > 0f ? s_time_scale_before_pause : Mathf.Max(1f, globals.s_game_time_scale);
			s_time_scale_before_pause = 0f;
			PlatformUtils.TouchInternalReset();
		}
	}

	public static void PauseMusicAndSounds()
	{
		AudioListener.pause = true;
		AudioSource music = gui_settings.GetMusic();
		if (music)
			music.Pause();
	}

	/// <summary>
	/// With _resync the music seeks to the place the camera has reached.
	/// </summary>
	public static void PlayMusicAndSounds(bool _resync)
	{
		AudioListener.pause = false;
		if (_resync)
			gui_settings.ResyncMusic();
		else
		{
			AudioSource music = gui_settings.GetMusic();
			if (music)
				music.UnPause();
		}
	}

	/// <summary>
	/// What enemies aim at: the tail gunner's cockpit while it plays, else the plane.
	/// </summary>
	public static Vector3 GetPlayerOrTailGunnerPos()
	{
		if (globals.s_gameplay_type == (int)eGameplayType.GT_TAIL_GUNNER && TailGunnerController.s_instance && TailGunnerController.s_instance.gameObject.activeInHierarchy)
			return TailGunnerController.s_last_cam_pos;
		return s_player_pos;
	}
}
