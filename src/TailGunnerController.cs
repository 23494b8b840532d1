/*
 * Switches the player between normal flight and a tail-gunner view, and while that view is active
 * it drives the camera sweep and aims the cabin, cannon and crosshair models on each call of
 * UpdateInternal. Awake keeps the first instance in s_instance across scene loads. Start hides the
 * object until TailGunnerActivate or its fading coroutine turns it on. Activation sets
 * globals.s_gameplay_type, swaps the visible plane model and enables shooting on the first cannon
 * only. Static flags block a second activation while one is running. UpdateInternal publishes the
 * cannon and camera positions in the static s_last_* fields.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TailGunnerController : MonoBehaviour {
	public Transform canon_trans;
	public Transform canon2_trans;
	public bool animated_camera;
	public Transform camera_trans;
	public Transform cabine_model_root;
	public Transform cannons_1_models_root;
	public Transform cannons_2_models_root;
	public Transform cross_hair_model_root;
	public Texture selection_texture;
	/// <summary>
	/// Gains in degrees per unit of normalized pointer offset: x scales pitch and y (plus
	/// yaw_gain_add) scales yaw. With the pointer at the right screen edge the yaw target is 1, so
	/// the camera turns about 25 degrees plus the gain.
	/// </summary>
	public Vector3 camera_rot = new Vector3(25f, 25f, 0f);
	public bool plane_visible;
	public bool toggle;
	/// <summary>
	/// Cleared in Start and copied from plane_visible in UpdateGameType. PrepareScene reads it to
	/// choose between stopping the player's shooting and hiding the plane model.
	/// </summary>
	public static bool s_plane_visible;
	public static TailGunnerController s_instance;
	public static int s_dogfight_cnt;
	/// <summary>
	/// Set for the whole fade in TailGunnerActivateScreenFadeCR, so any call made during the fade
	/// returns at once.
	/// </summary>
	private static bool s_inside_activation_cr;
	/// <summary>
	/// Set only between its two assignments in TailGunnerActivate, so a call made re-entrantly
	/// during the switch does nothing.
	/// </summary>
	private static bool s_inside_activation;
	/// <summary>
	/// While true, UpdateInternal returns early. The coroutine keeps it true through the whole
	/// fade-out.
	/// </summary>
	private bool m_is_starting;
	public EventScreenFade screen_fade;
	private Vector3 m_euler_rot;
	private Vector3 m_screen_pos;
	/// <summary>
	/// A quarter of the screen height on non-standalone platforms. It stays 0 on standalone builds.
	/// </summary>
	private float m_finger_touch_offset_y;
	/// <summary>
	/// y holds the accumulated sweep yaw in degrees and is reset to zero on each activation.
	/// </summary>
	private Vector3 m_cam_rotation;
	private Vector3 m_prev_model_dir;
	private Vector3 m_prev_cannon_dir;
	private Transform m_transform;
	private Camera m_camera;
	private int m_weapon_ix;
	private float m_default_camera_rotation_speed;
	/// <summary>
	/// Signed sweep speed in degrees per second. It starts at -3, so the first activation flips it
	/// to +3, and each later activation reverses the sweep direction again.
	/// </summary>
	private float m_camera_rotation_speed_2;
	public static int s_ground_layer_mask = 0x04000000;
	public static int s_tail_gunner_plane_ix = 1;
	public static int s_dogfight_freq = 5;
	public static Vector3 s_last_cam_pos = Vector3.zero;
	public static Vector3 s_last_cannon_pos = Vector3.zero;
	/// <summary>
	/// Holds Vector3.one, which is not a unit vector, until UpdateInternal first writes the
	/// cannon's forward.
	/// </summary>
	public static Vector3 s_last_cannon_dir = Vector3.one;
	
	public TailGunnerController() {
		this.m_euler_rot = Vector3.zero;
		this.m_screen_pos = Vector3.zero;
		this.m_cam_rotation = Vector3.zero;
		this.m_prev_model_dir = Vector3.forward;
		this.m_prev_cannon_dir = Vector3.forward;
		this.m_default_camera_rotation_speed = 3f;
		this.m_camera_rotation_speed_2 = -(this.m_default_camera_rotation_speed);
	}
	
	public virtual void Awake() {
		// Unity's object-to-bool test treats a destroyed instance as absent. A duplicate destroys
		// its own GameObject, so only the first instance survives scene loads.
		if (TailGunnerController.s_instance) {
			UnityEngine.Object.Destroy(this.gameObject);
		} else {
			TailGunnerController.s_instance = this;
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			this.m_transform = this.transform;
			// camera_trans must carry a Camera. Its fov and ScreenPointToRay are used later.
			this.m_camera = this.camera_trans.camera;
		}
	}
	
	public static void ClearStaticData() {
	}
	
	public virtual void Start() {
		if (!(PlatformUtils.IsStandalone())) {
			this.m_finger_touch_offset_y = PlatformUtils.GetScreenHeight() * 0.250f;
		}
		TailGunnerController.s_plane_visible = false;
		// The object stays inactive until an activation call turns it on.
		this.gameObject.SetActive(false);
	}
	
	public virtual void PrepareScene() {
		// When toggle is false the scene is set up for the gunner: only the first cannon gets
		// OnEnableShooting, and the second is always disabled.
		if (!(this.toggle)) {
			if (TailGunnerController.s_plane_visible) {
				player_controller.s_instance.EnableShooting(false);
			} else {
				player_controller.s_instance.ActivatePlaneModelForTailGunner(false);
			}
			this.canon_trans.SendMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.canon2_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
		}
		// UpdateInternal skips the orbit while camera_movement reports an animation playing.
		if (this.animated_camera) {
			camera_movement.s_camera_transform.animation.Play();
			camera_movement.s_speed = 0;
		}
		if (this.toggle) {
			this.gameObject.SetActive(false);
		}
	}
	
	public virtual IEnumerator TailGunnerActivateScreenFadeCR(bool _activate) {
		// A call made while a fade is running exits at once, even one with the opposite _activate.
		if (TailGunnerController.s_inside_activation_cr) {
			yield break;
		}
		if (_activate) {
			this.gameObject.SetActive(true);
			this.m_is_starting = true;
			this.m_cam_rotation = Vector3.zero;
			this.m_camera_rotation_speed_2 = -(this.m_camera_rotation_speed_2);
			TailGunnerController.s_dogfight_cnt = TailGunnerController.s_dogfight_freq;
			// 32 degrees in landscape and 35 in portrait.
			this.m_camera.fov = !(PlatformUtils.IsLandscape()) ? 35 : 32;
		}
		TailGunnerController.s_inside_activation_cr = true;
		StartCoroutine(this.screen_fade.OnRunEvent());
		// The mode switch below runs only after fade_out_len seconds.
		yield return new WaitForSeconds(this.screen_fade.fade_out_len);
		if (_activate) {
			globals.s_gameplay_type = (int)eGameplayType.GT_TAIL_GUNNER;
			this.cabine_model_root.gameObject.SetActive(true);
			PlayerInventory.s_instance.DeactivateAllWeaponsExcept(eSpecialWeaponType.SW_TAIL_GUNNER);
			Stats.s_weapon_type = eSpecialWeaponType.SW_TAIL_GUNNER;
			player_controller.s_instance.ActivatePlaneModelForTailGunner(false);
			this.canon_trans.SendMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.canon2_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
			// Cleared only now, so UpdateInternal stays idle during the fade-out.
			this.m_is_starting = false;
		} else {
			globals.s_gameplay_type = (int)eGameplayType.GT_AIRPLANE;
			this.cabine_model_root.gameObject.SetActive(false);
			player_controller.s_instance.ActivatePlaneModelForTailGunner(true);
			Stats.s_weapon_type = eSpecialWeaponType.SW_NONE;
			this.canon_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.canon2_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
		}
		yield return new WaitForSeconds(this.screen_fade.fade_in_len);
		// The flag is cleared before the object is deactivated. Deactivating the GameObject stops
		// this coroutine, so deactivating first would leave the flag set.
		TailGunnerController.s_inside_activation_cr = false;
		if (!(_activate)) {
			this.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Does the same switch with no fade, and returns if the object is already in the requested
	/// state. Unlike the coroutine, it leaves Stats.s_weapon_type unchanged.
	/// </summary>
	public virtual void TailGunnerActivate(bool _activate) {
		if (TailGunnerController.s_inside_activation) {
			return;
		}
		if (_activate == this.gameObject.activeSelf) {
			return;
		}
		if (_activate) {
			this.gameObject.SetActive(true);
			this.m_is_starting = true;
			this.m_cam_rotation = Vector3.zero;
			this.m_camera_rotation_speed_2 = -(this.m_camera_rotation_speed_2);
			TailGunnerController.s_dogfight_cnt = TailGunnerController.s_dogfight_freq;
			this.m_camera.fov = !(PlatformUtils.IsLandscape()) ? 35 : 32;
		}
		TailGunnerController.s_inside_activation = true;
		if (_activate) {
			globals.s_gameplay_type = (int)eGameplayType.GT_TAIL_GUNNER;
			this.cabine_model_root.gameObject.SetActive(true);
			PlayerInventory.s_instance.DeactivateAllWeaponsExcept(eSpecialWeaponType.SW_TAIL_GUNNER);
			player_controller.s_instance.ActivatePlaneModelForTailGunner(false);
			this.canon_trans.SendMessage("OnEnableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.canon2_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.m_is_starting = false;
		} else {
			globals.s_gameplay_type = (int)eGameplayType.GT_AIRPLANE;
			this.cabine_model_root.gameObject.SetActive(false);
			player_controller.s_instance.ActivatePlaneModelForTailGunner(true);
			this.canon_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
			this.canon2_trans.SendMessage("OnDisableShooting", null, SendMessageOptions.DontRequireReceiver);
		}
		TailGunnerController.s_inside_activation = false;
		if (!(_activate)) {
			this.gameObject.SetActive(false);
			// Also clears the coroutine flag, because deactivating the object stops any running
			// fade coroutine before that coroutine can clear the flag itself.
			TailGunnerController.s_inside_activation_cr = false;
		}
	}
	
	public virtual void DeactivateStaticPlayer() {
		this.cabine_model_root.gameObject.SetActive(false);
		TailGunnerController.s_inside_activation = false;
		TailGunnerController.s_inside_activation_cr = false;
		this.m_is_starting = false;
		// Resetting to -3 means the next activation again sweeps at +3.
		this.m_camera_rotation_speed_2 = -(this.m_default_camera_rotation_speed);
		this.gameObject.SetActive(false);
	}
	
	public virtual void UpdateGameType() {
		if (this.toggle) {
			return;
		}
		// Only plane index 1 uses this mode. For any other plane this object is switched off.
		if (player_controller.s_plane_model_ix == TailGunnerController.s_tail_gunner_plane_ix) {
			globals.s_gameplay_type = (int)eGameplayType.GT_TAIL_GUNNER;
			TailGunnerController.s_plane_visible = this.plane_visible;
		} else {
			this.gameObject.SetActive(false);
		}
	}
	
	public virtual void OnDamage(float _damage) {
	}
	
	public virtual void UpdateInternal() {
		// Does nothing while time is stopped, the game is paused, activation is still in progress,
		// or the mode is not tail gunner.
		if (Time.timeScale == 0 || player_controller.s_paused || this.m_is_starting) {
			return;
		}
		if (globals.s_gameplay_type != (int)eGameplayType.GT_TAIL_GUNNER) {
			return;
		}
		m_screen_pos = player_controller.s_instance.GetScreenPos();
		// Maps the pointer to a range of -1 to 1 across the screen. With width 1000 and x 750 the
		// target is 2*(250/1000)=0.5. A lerp factor of deltaTime*5 eases toward it.
		m_euler_rot.y = Mathf.Lerp(m_euler_rot.y, 2f * ((m_screen_pos.x - Screen.width * 0.5f) / Screen.width), Time.deltaTime * 5f);
		// Inverted so that a pointer above the centre gives a negative x angle, which pitches the
		// view up.
		m_euler_rot.x = Mathf.Lerp(m_euler_rot.x, 2f * ((Screen.height * 0.5f - m_screen_pos.y) / Screen.height), Time.deltaTime * 5f);
		m_euler_rot.z = 0;
		m_cam_rotation.y = m_cam_rotation.y + Time.deltaTime * this.m_camera_rotation_speed_2;
		// The direction flips only while still moving outward, so it does not flip every frame
		// beyond ±90. At 3 degrees per second a full swing takes 60 seconds.
		if (m_cam_rotation.y > 90f && this.m_camera_rotation_speed_2 > 0) {
			this.m_camera_rotation_speed_2 = -(this.m_camera_rotation_speed_2);
		} else if (m_cam_rotation.y < -90f && this.m_camera_rotation_speed_2 < 0) {
			this.m_camera_rotation_speed_2 = -(this.m_camera_rotation_speed_2);
		}
		camera_movement.s_camera_pos = camera_movement.s_camera_transform.position;
		bool cam_anim_playing = camera_movement.s_instance.IsPlayingAnimation();
		// Adds between 0 and 2 to the yaw gain when the dead-zone value lies between 0 and its
		// maximum.
		float yaw_gain_add = 2f * player_controller.s_camera_out_death_zone / player_controller.s_camera_out_death_zone_max;
		if (!(cam_anim_playing)) {
			// Pitch grows with the size of the sweep yaw: at 40 degrees of yaw the camera tilts
			// down 12 degrees.
			float sweep_pitch = 0.3f * Mathf.Abs(m_cam_rotation.y <= 180f ? m_cam_rotation.y : (m_cam_rotation.y - 360f));
			// Pivot 300 units ahead. After the yaw and pitch, the camera is moved back 300 units
			// along its new forward so it orbits that point. It is then pulled back horizontally
			// by sweep_pitch * 3.33333, so 27 degrees gives about 90 units.
			Vector3 pivot_pos = camera_movement.s_camera_transform.position + 300f * camera_movement.s_camera_transform.forward;
			Vector3 vector_2 = camera_movement.s_camera_transform.forward;
			// Taken before rotating, so the pull-back uses the original horizontal heading.
			Vector3 flat_forward = new Vector3(vector_2.x, 0f, vector_2.z);
			Vector3 vector_12 = camera_movement.s_camera_transform.rotation.eulerAngles;
			vector_12.y += m_cam_rotation.y;
			// Yaw and pitch are applied as two separate Euler steps: the new yaw is read back
			// before the pitch is added.
			camera_movement.s_camera_transform.rotation = Quaternion.Euler(vector_12);
			Vector3 vector_13 = camera_movement.s_camera_transform.rotation.eulerAngles;
			vector_13.x += sweep_pitch;
			camera_movement.s_camera_transform.rotation = Quaternion.Euler(vector_13);
			camera_movement.s_camera_transform.position = pivot_pos - 300f * camera_movement.s_camera_transform.forward - flat_forward.normalized * (sweep_pitch * 3.33333f);
			// Pointer look is added last, about local axes, on top of the orbit.
			camera_movement.s_camera_transform.Rotate(Vector3.right, m_euler_rot.x * camera_rot.x);
			camera_movement.s_camera_transform.Rotate(Vector3.up, m_euler_rot.y * (camera_rot.y + yaw_gain_add));
		} else {
			camera_movement.s_camera_transform.Rotate(Vector3.right, m_euler_rot.x * camera_rot.x);
			camera_movement.s_camera_transform.Rotate(Vector3.up, m_euler_rot.y * (camera_rot.y + yaw_gain_add));
		}
		Quaternion cam_rot = camera_movement.s_camera_transform.rotation;
		this.m_transform.position = camera_movement.s_camera_transform.position;
		this.m_transform.rotation = cam_rot;
		
		// Zeroing the world rotation makes the ray direction relative to the camera's own frame,
		// so it can be applied directly as local model rotations.
		this.camera_trans.rotation = Quaternion.identity;
		Ray ray_1 = m_camera.ScreenPointToRay(this.m_screen_pos);
		this.m_prev_model_dir = Vector3.Slerp(this.m_prev_model_dir, ray_1.direction, Time.deltaTime * 5f);
		Quaternion quaternion_2 = Quaternion.LookRotation(this.m_prev_model_dir);
		Vector3 aim_euler = quaternion_2.eulerAngles;
		Quaternion quaternion_3 = this.cabine_model_root.localRotation;
		Vector3 vector_3 = quaternion_3.eulerAngles;
		// The cabin takes only the yaw of the aim, while the cannons and crosshair below take only
		// its pitch.
		vector_3.y = aim_euler.y;
		quaternion_3.eulerAngles = vector_3;
		this.cabine_model_root.localRotation = quaternion_3;
		Quaternion quaternion_5 = this.cannons_1_models_root.localRotation;
		Vector3 vector_5 = quaternion_5.eulerAngles;
		vector_5.x = aim_euler.x;
		quaternion_5.eulerAngles = vector_5;
		this.cannons_1_models_root.localRotation = quaternion_5;
		Quaternion quaternion_7 = this.cannons_2_models_root.localRotation;
		Vector3 vector_7 = quaternion_7.eulerAngles;
		vector_7.x = aim_euler.x;
		quaternion_7.eulerAngles = vector_7;
		this.cannons_2_models_root.localRotation = quaternion_7;
		Quaternion quaternion_9 = this.cross_hair_model_root.localRotation;
		Vector3 vector_9 = quaternion_9.eulerAngles;
		vector_9.x = aim_euler.x;
		quaternion_9.eulerAngles = vector_9;
		this.cross_hair_model_root.localRotation = quaternion_9;
		// Restores alignment with the parent after the ray cast.
		this.camera_trans.localRotation = Quaternion.identity;
		if (!(globals.s_instance.oculus_rift)) {
			camera_movement.s_camera_transform.rotation = Quaternion.identity;
			ray_1 = camera_movement.s_camera_transform.camera.ScreenPointToRay(this.m_screen_pos);
			this.canon_trans.position = camera_movement.s_camera_transform.position;
			this.m_prev_cannon_dir = Vector3.Slerp(this.m_prev_cannon_dir, ray_1.direction, Time.deltaTime * 5f);
			this.canon_trans.rotation = cam_rot * Quaternion.LookRotation(this.m_prev_cannon_dir);
			this.canon2_trans.position = this.canon_trans.position;
			this.canon2_trans.rotation = this.canon_trans.rotation;
			TailGunnerController.s_last_cannon_pos = this.canon_trans.position;
			TailGunnerController.s_last_cannon_dir = this.canon_trans.forward;
			// Wraps the angle to a signed range: 350 becomes -10. Landscape then exaggerates it by
			// 1.8.
			float cannon_pitch = this.canon_trans.localRotation.eulerAngles.x;
			if (cannon_pitch > 180f) {
				cannon_pitch -= 360f;
			} else if (cannon_pitch < -180f) {
				cannon_pitch += 360f;
			}
			if (PlatformUtils.IsLandscape()) {
				cannon_pitch *= 1.8f;
			}
			float model_pitch = aim_euler.x;
			if (model_pitch > 180f) {
				model_pitch -= 360f;
			} else if (model_pitch < -180f) {
				model_pitch += 360f;
			}
			// Blends the model pitch and the cannon pitch halfway: -10 and -20 give -15. This
			// replaces the pitch set on both cannon roots earlier, but the crosshair keeps the
			// model pitch.
			cannon_pitch = Mathf.LerpAngle(model_pitch, cannon_pitch, 0.5f);
			Quaternion quaternion_10 = this.cannons_1_models_root.localRotation;
			Vector3 vector_10 = quaternion_10.eulerAngles;
			vector_10.x = cannon_pitch;
			quaternion_10.eulerAngles = vector_10;
			this.cannons_1_models_root.localRotation = quaternion_10;
			Quaternion quaternion_11 = this.cannons_2_models_root.localRotation;
			Vector3 vector_11 = quaternion_11.eulerAngles;
			vector_11.x = cannon_pitch;
			quaternion_11.eulerAngles = vector_11;
			this.cannons_2_models_root.localRotation = quaternion_11;
			// Puts back the camera rotation that was zeroed for the ray.
			camera_movement.s_camera_transform.rotation = cam_rot;
		}
		Vector3 vector2_3 = camera_movement.s_camera_transform.right;
		// A point 30 units ahead of the camera and 5 below it, shifted 3 units sideways to the
		// left when the sweep speed is positive or zero and to the right otherwise.
		TailGunnerController.s_last_cam_pos = (camera_movement.s_camera_transform.position + vector2_3 * ((this.m_camera_rotation_speed_2 >= 0) ? (-(this.m_default_camera_rotation_speed)) : this.m_default_camera_rotation_speed) - camera_movement.s_camera_transform.up * 5f) + camera_movement.s_camera_transform.forward * 30f;
	}
	
	public virtual float GetFingerTouchOffset() {
		return this.m_finger_touch_offset_y;
	}
	
	public virtual void Main() {
	}
}
