using System;
using UnityEngine;

/// <summary>
/// A turret that turns toward the player (or the tail gunner) and fires its cannons at firerate
/// shots per second once aimed, after shoot_delay. The bosses switch it on and set the rate and
/// delay with SetFirerate and SetShootDelay.
/// </summary>
[Serializable]
public class turret_controller : MonoBehaviour
{
	/// <summary>The part that turns; none turns this transform.</summary>
	public Transform turret_transform;
	/// <summary>The cannons fired; empty uses the weapons in the children.</summary>
	public weapons[] weapons_list;
	public float rotation_speed = 90.0f;
	public float firerate = 1.0f;
	public float shoot_delay = 0;
	public float max_distance = 400.0f;
	/// <summary>Fires only when the player is within this many degrees of the turret's aim.</summary>
	public float aim_angle = 15.0f;

	float m_fire_timer;

	public virtual void Awake()
	{
		if (!turret_transform)
			turret_transform = transform;
		if (weapons_list == null || weapons_list.Length == 0)
			weapons_list = GetComponentsInChildren<weapons>(true);
	}

	public virtual void OnEnable()
	{
		m_fire_timer = shoot_delay;
	}

	public virtual void SetFirerate(float _firerate) { firerate = _firerate; }

	public virtual void SetShootDelay(float _shoot_delay)
	{
		shoot_delay = _shoot_delay;
		m_fire_timer = _shoot_delay;
	}

	public virtual void Update()
	{
		if (Time.deltaTime == 0 || player_controller.s_paused || !player_controller.s_player_transform)
			return;
		Vector3 to = player_controller.GetPlayerOrTailGunnerPos() - turret_transform.position;
		if (to.sqrMagnitude > max_distance * max_distance || to.sqrMagnitude < 0.0001f)
			return;
		Quaternion look = Quaternion.LookRotation(to);
		turret_transform.rotation = Quaternion.RotateTowards(turret_transform.rotation, look, rotation_speed * Time.deltaTime);
		m_fire_timer -= Time.deltaTime;
		if (m_fire_timer > 0 || Quaternion.Angle(turret_transform.rotation, look) > aim_angle)
			return;
		m_fire_timer = 1.0f / Mathf.Max(0.001f, firerate);
		for (int i = 0; i < weapons_list.Length; i++)
			if (weapons_list[i] && weapons_list[i].gameObject.activeInHierarchy)
				weapons_list[i].OnCannonFire();
	}
}
