/*
 * Shows the active plane model's shield object for m_attack_time seconds and makes it blink during
 * the last blick_time seconds. Afterward it hides the shield and deactivates the weapon. The
 * shield object is looked up in InitWeapon, so activating before InitWeapon makes the coroutine
 * exit at once.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class PlayerSpecialWeaponShield : PlayerSpecialWeapon
{
	public AudioSource shield_sound;
	public float       blick_time = 1.1f;

	private GameObject m_shield_go;

	public override void  InitWeapon()
	{
		base.InitWeapon();
		// The shield object is taken from the plane model selected by s_plane_model_ix at init
		// time.
		m_shield_go = player_controller.s_instance.plane_models_list[player_controller.s_plane_model_ix].shield;
		if (m_shield_go)
			m_shield_go.active = false;
	}
	
	public override void  ActivateWeapon()
	{
		StartCoroutine(ActivateShield());
	}

	public override IEnumerator  ActivateShield()
	{
		if (!m_shield_go)
			yield break;
		base.ActivateWeapon();

		if (AudioListener.volume != 0 && shield_sound)
			shield_sound.Play();

		m_shield_go.active = true;
			
		float special_weapon_timer = m_attack_time;
		float blik_delta_time = 0;
		while (special_weapon_timer > 0) {					
			special_weapon_timer -= Time.deltaTime;
			// Each time more than 0.1 s has accumulated, visibility toggles. With blick_time 1.1
			// that gives about ten toggles before the end.
			if (special_weapon_timer < blick_time) {
				blik_delta_time += Time.deltaTime;
				if (blik_delta_time > .1f) {
					blik_delta_time = 0;
					m_shield_go.active = !m_shield_go.active;
				}
			}
			yield return null;
		}

		if (shield_sound)
			shield_sound.Stop();
		
		// Forced off after blinking, whatever state the last toggle left.
		m_shield_go.active = false;

		base.DeactivateWeapon();
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}
}
