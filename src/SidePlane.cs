/*
 * Drives a companion plane that follows either an animated transform, if one is set, or a position
 * the caller passes in each frame. In the second case it turns itself and its model, either by a
 * camera-based yaw correction or by copying the player's rotation. It also keeps its shadow under
 * it and passes activation, fire and bullet tuning on to up to two side weapons. Awake marks both
 * weapons as side weapons and initializes them. ActivateSidePlane switches on only weapon_1.
 * OnDamage plays the explosion and hides the plane.
 */
using System;
using UnityEngine;

[Serializable]
public class SidePlane : MonoBehaviour
{

	public ExplosionBase m_explosion;

	public Transform plane_model;

	public Transform shadow;

	public PlayerSpecialWeapon weapon_1;

	public PlayerSpecialWeapon weapon_2;

	private weapons m_active_weapons;

	private Transform m_transform;

	private Transform m_animated_trans;

	[NonSerialized]
	private static Vector3 s_shadow_pos;

	public virtual void Awake()
	{
		m_active_weapons = (weapons)gameObject.GetComponent(typeof(weapons));
		m_transform = transform;
		// The inspector reference is overwritten with what CreatePrefabInstance returns, and
		// OnDamage later uses that result.
		m_explosion = ExplosionBase.CreatePrefabInstance(m_explosion);
		if ((bool)weapon_1)
		{
			weapon_1.SetSideWeapon(true);
			weapon_1.InitWeapon();
		}
		if ((bool)weapon_2)
		{
			weapon_2.SetSideWeapon(true);
			weapon_2.InitWeapon();
		}
	}

	public virtual void UpdateInternal(Vector3 side_pos)
	{
		// An animated transform takes priority: side_pos, the yaw correction and the player
		// rotation are all ignored while it is set.
		if ((bool)m_animated_trans)
		{
			m_transform.position = m_animated_trans.position;
			m_transform.rotation = m_animated_trans.rotation;
			if ((bool)plane_model)
			{
				plane_model.localRotation = Quaternion.identity;
			}
		}
		else
		{
			m_transform.position = side_pos;
			float y = 0f;
			// The yaw correction applies only with perspective correction on, outside the main
			// menu preview, and only for the two listed plane types.
			bool flag = player_controller.s_perspective_correction;
			if (flag)
			{
				flag = !PlayerSpecialWeapon.s_main_menu_preview;
			}
			if (flag)
			{
				flag = player_controller.s_instance.GetActivePlaneModel().plane_type == PlayerPlaneType.PPT_SPITFIRE;
				if (!flag)
				{
					flag = player_controller.s_instance.GetActivePlaneModel().plane_type == PlayerPlaneType.PPT_P40_TIGER_SHARK;
				}
			}
			if (flag)
			{
				// Yaw follows the plane's horizontal screen offset from center, scaled by fov
				// times aspect. For example, viewport x 0.75, fov 60 and a 16:9 screen give
				// 0.25*60*1.78 ≈ 26.7 degrees.
				y = (camera_movement.s_camera.WorldToViewportPoint(side_pos).x - 0.5f) * camera_movement.s_camera.fieldOfView * (float)Screen.width / (float)Screen.height;
				// cos(asin(|forward.y|)) is the horizontal length of the camera forward vector. A
				// forward.y of 0.5 scales the yaw by 0.866, so 26.7 becomes about 23.1 before the
				// camera yaw is added.
				y *= Mathf.Cos(Mathf.Asin(Mathf.Abs(camera_movement.s_camera_transform.forward.y)));
				y += camera_movement.s_camera_transform.eulerAngles.y;
				m_transform.eulerAngles = new Vector3(0f, y, 0f);
			}
			else
			{
				m_transform.rotation = player_controller.s_player_transform.rotation;
			}
			if ((bool)plane_model)
			{
				// The model copies the player's model rotation, including its banking; with
				// correction active only its yaw is then replaced.
				plane_model.rotation = player_controller.s_instance.GetPlaneModelTransform().rotation;
				if (flag)
				{
					Vector3 euler = plane_model.eulerAngles;
					euler.y = y;
					plane_model.eulerAngles = euler;
				}
			}
		}
		// The shadow is only moved while its object is enabled. ActivateSidePlane enables it only
		// when graphic quality is above zero.
		if ((bool)shadow && shadow.gameObject.active)
		{
			s_shadow_pos = m_transform.position + player_controller.s_instance.shadow_offset;
			shadow.position = s_shadow_pos;
		}
	}

	public virtual void UpdateRot(Quaternion _side_rot)
	{
		// Rotation requests are dropped while an animated transform drives the plane.
		if (!m_animated_trans)
		{
			m_transform.rotation = _side_rot;
		}
	}

	public virtual void ActivateSidePlane(bool _activate)
	{
		gameObject.SetActive(_activate);
		if (_activate)
		{
			m_transform.rotation = player_controller.s_player_transform.rotation;
			if ((bool)plane_model)
			{
				plane_model.rotation = Quaternion.identity;
			}
			if ((bool)shadow)
			{
				shadow.gameObject.SetActive(gui_settings.s_graphic_quality > 0);
			}
		}
		if (_activate)
		{
			ActivateWeapon1(_activate);
			// Activation enables weapon 1 and explicitly turns weapon 2 off, so a second weapon
			// needs a separate ActivateWeapon2 call.
			ActivateWeapon2(false);
		}
		else
		{
			DeactivateWeapons();
		}
	}

	public virtual void ActivateWeapon1(bool _activate)
	{
		if ((bool)weapon_1)
		{
			bool activate = _activate;
			if (_activate)
			{
				// A request to enable becomes the plane's own active flag, so a hidden plane never
				// enables its weapon. A request to disable passes through unchanged.
				activate = gameObject.active;
			}
			weapon_1.ActivateWeapon(activate);
		}
	}

	public virtual void ActivateWeapon2(bool _activate)
	{
		if ((bool)weapon_2)
		{
			bool activate = _activate;
			if (_activate)
			{
				activate = gameObject.active;
			}
			weapon_2.ActivateWeapon(activate);
		}
	}

	public virtual void DeactivateWeapons()
	{
		if ((bool)weapon_1)
		{
			weapon_1.ActivateWeapon(false);
		}
		if ((bool)weapon_2)
		{
			weapon_2.ActivateWeapon(false);
		}
	}

	public virtual void OnBombFire()
	{
		if ((bool)weapon_1 && weapon_1.gameObject.active)
		{
			// The coroutines run on this component, so Unity stops them if this plane's object is
			// deactivated.
			StartCoroutine(weapon_1.OnSecondaryFire());
		}
		if ((bool)weapon_2 && weapon_2.gameObject.active)
		{
			StartCoroutine(weapon_2.OnSecondaryFire());
		}
	}

	public virtual void SetBulletsSpeedRatio(float _bullets_speed_ratio)
	{
		// Speed and fire rate ratios reach weapon_1 only.
		if ((bool)weapon_1 && weapon_1.gameObject.active)
		{
			weapon_1.SetBulletsSpeedRatio(_bullets_speed_ratio);
		}
	}

	public virtual void SetBulletsFirerateRatio(float _bullets_firerate_ratio)
	{
		if ((bool)weapon_1 && weapon_1.gameObject.active)
		{
			weapon_1.SetBulletsFirerateRatio(_bullets_firerate_ratio);
		}
	}

	public virtual void SetShootDelay(float _shoot_delay)
	{
	}

	public virtual void OnDamage(float damage)
	{
		if ((bool)m_explosion)
		{
			m_explosion.OnExplosion(m_transform.position);
		}
		gameObject.SetActive(false);
	}

	public virtual void SetAnimatedTransform(Transform _animated_transform)
	{
		// Passing null returns the plane to following side_pos.
		m_animated_trans = _animated_transform;
	}

	public virtual void Main()
	{
	}
}
