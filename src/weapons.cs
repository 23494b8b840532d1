using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A cannon: emits bullets from this transform through a pooled BulletsManager or a particle
/// emitter. While shooting is enabled it fires on its own at firerate shots per second (player
/// cannons, the bosses' sphere); enemies set the attack parameters first (firerate, direction,
/// delay, time), and turrets and bombs call the fire methods themselves.
/// </summary>
[Serializable]
public class weapons : MonoBehaviour
{
	public eBulletType bullet_type = eBulletType.BULLET_NONE;
	public BulletsManager bullet_canon_mng;
	public ParticleEmitter bullet_particle;
	/// <summary>0 uses the bullet prefab's own speed.</summary>
	public float bullet_speed = 0;
	public float firerate = 5.0f;
	public float shoot_delay = 0;
	/// <summary>Bullets per salvo; above 1 each shot is a spread.</summary>
	public int spread_cnt = 1;
	/// <summary>Yaw range of a spread in degrees, centred on the cannon's forward.</summary>
	public float spread_angle = 30.0f;
	/// <summary>Seconds a spread takes to sweep its range; 0 fires it at once.</summary>
	public float spread_rot_time = 0;
	public float bomb_reload_time = 1.0f;

	protected float m_spread_rot_time;
	protected Transform m_transform;
	protected bool m_shooting;
	protected float m_fire_timer;
	protected float m_delay_left;
	protected float m_shoot_time_left;
	protected float m_firerate_ratio = 1.0f;
	protected float m_speed_ratio = 1.0f;
	protected bool m_bomb_reloading;
	protected WeaponAttackParams m_attack_params;
	protected bool m_inside_spread;

	public virtual void Awake()
	{
		m_transform = transform;
		if (!bullet_canon_mng && !bullet_particle && bullet_type != eBulletType.BULLET_NONE)
			BulletSet.SetWeaponBullet(this);
		bullet_canon_mng = BulletsManager.CreatePrefabInstance(bullet_canon_mng);
	}

	public virtual void OnEnable()
	{
		m_delay_left = GetShootDelay();
		m_bomb_reloading = false;
		m_inside_spread = false;
	}

	public virtual void EnableShooting(bool _enable)
	{
		m_shooting = _enable;
		m_fire_timer = 0;
		m_delay_left = GetShootDelay();
		m_shoot_time_left = m_attack_params != null ? m_attack_params.shoot_time : 0;
	}

	public virtual void OnEnableShooting() { EnableShooting(true); }
	public virtual void OnDisableShooting() { EnableShooting(false); }

	/// <summary>Enemy attack settings; shooting starts after their delay.</summary>
	public virtual void SetAttackParams(WeaponAttackParams _params)
	{
		m_attack_params = _params;
		EnableShooting(true);
	}

	public virtual void SetShootDelayForChain(float _delay_ratio)
	{
		m_delay_left = _delay_ratio / Mathf.Max(0.001f, GetFirerate());
	}

	public virtual void OnSetBulletsSpeedRatio(float _ratio) { m_speed_ratio = _ratio; }
	public virtual void OnSetBulletsFirerateRatio(float _ratio) { m_firerate_ratio = _ratio; }

	public virtual float GetBulletSpeed()
	{
		if (bullet_speed != 0)
			return bullet_speed;
		bullet b = bullet_canon_mng ? bullet_canon_mng.GetBullet() : null;
		return b ? b.speed : 0;
	}

	float GetFirerate() { return (m_attack_params != null && m_attack_params.firerate > 0) ? m_attack_params.firerate : firerate; }
	float GetShootDelay() { return m_attack_params != null ? m_attack_params.shoots_delay : shoot_delay; }

	public virtual void Update()
	{
		if (!m_shooting || Time.deltaTime == 0 || player_controller.s_paused)
			return;
		if (m_delay_left > 0)
		{
			m_delay_left -= Time.deltaTime;
			if (m_delay_left > 0)
				return;
		}
		// A positive shoot time limits the burst; it runs once the delay is over.
		if (m_attack_params != null && m_attack_params.shoot_time > 0)
		{
			m_shoot_time_left -= Time.deltaTime;
			if (m_shoot_time_left <= 0)
			{
				m_shooting = false;
				return;
			}
		}
		m_fire_timer -= Time.deltaTime * m_firerate_ratio;
		if (m_fire_timer > 0)
			return;
		m_fire_timer += 1.0f / Mathf.Max(0.001f, GetFirerate());
		if (spread_cnt > 1)
		{
			if (!m_inside_spread)
				StartCoroutine(SpreadCannonFire());
		}
		else
			OnCannonFire();
	}

	/// <summary>The direction a shot leaves in, from the attack settings.</summary>
	protected virtual Quaternion GetFireRotation()
	{
		Quaternion rot = m_transform.rotation;
		if (m_attack_params == null)
			return rot;
		switch (m_attack_params.shoot_direction_type)
		{
		case ShootDirectionType.SHOOT_TO_PLAYER:
			rot = LookAt(player_controller.GetPlayerOrTailGunnerPos(), rot);
			break;
		case ShootDirectionType.SHOOT_TO_CAMERA:
			rot = LookAt(camera_movement.s_camera_pos, rot);
			break;
		}
		float yaw = m_attack_params.shoot_rotation + UnityEngine.Random.Range(-m_attack_params.shoot_rotation_spread, m_attack_params.shoot_rotation_spread);
		return yaw == 0 ? rot : Quaternion.Euler(0, yaw, 0) * rot;
	}

	Quaternion LookAt(Vector3 _target, Quaternion _fallback)
	{
		Vector3 dir = _target - m_transform.position;
		return dir.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(dir) : _fallback;
	}

	public virtual void OnCannonFire()
	{
		Fire(GetFireRotation());
	}

	protected virtual void Fire(Quaternion _rot)
	{
		if (!m_transform)
			m_transform = transform;
		float speed = GetBulletSpeed() * m_speed_ratio;
		if (bullet_canon_mng)
			bullet_canon_mng.EmitBullet(m_transform, m_transform.position, _rot, speed);
		else if (bullet_particle)
		{
			bullet_particle.gameObject.SetActive(true);
			bullet_particle.Emit(m_transform.position, _rot * Vector3.forward * speed, bullet_particle.minSize, bullet_particle.maxEnergy, Color.white);
		}
	}

	public virtual void UpdateSpreadAnimatedBulletSpeed(int _spread_ix)
	{
	}

	/// <summary>Fires spread_cnt shots across spread_angle, swept over spread_rot_time.</summary>
	public virtual IEnumerator SpreadCannonFire()
	{
		m_inside_spread = true;
		Quaternion base_rot = GetFireRotation();
		m_spread_rot_time = spread_rot_time;
		float step_time = spread_cnt > 1 ? spread_rot_time / (spread_cnt - 1) : 0;
		for (int i = 0; i < spread_cnt; i++)
		{
			UpdateSpreadAnimatedBulletSpeed(i);
			float k = spread_cnt > 1 ? (float)i / (spread_cnt - 1) : 0.5f;
			Fire(Quaternion.Euler(0, Mathf.Lerp(-0.5f, 0.5f, k) * spread_angle, 0) * base_rot);
			if (step_time > 0 && i < spread_cnt - 1)
			{
				float t = step_time;
				while (t > 0)
				{
					t -= Time.deltaTime;
					m_spread_rot_time = Mathf.Max(0, m_spread_rot_time - Time.deltaTime);
					yield return null;
				}
			}
		}
		m_spread_rot_time = 0;
		m_inside_spread = false;
	}

	public virtual IEnumerator OnBombFire(Quaternion _rot)
	{
		if (m_bomb_reloading)
			yield break;
		m_bomb_reloading = true;
		if (!m_transform)
			m_transform = transform;
		Fire(m_transform.rotation * _rot);
		yield return new WaitForSeconds(bomb_reload_time / Mathf.Max(0.001f, m_firerate_ratio));
		m_bomb_reloading = false;
	}

	public virtual bool IsBombReloading()
	{
		return m_bomb_reloading;
	}
}
