/*
 * Fires a lightning beam for up to seven seconds. Each frame it casts a level ray along the
 * player's forward direction and sends OnDamage to everything hit. Activation costs one upgrade
 * level, never going below 0, and sets this weapon's bit in s_special_weapons_flags. The loop also
 * ends early if that bit is cleared elsewhere. On exit it stops the sound, hides the effect,
 * clears the bit and refreshes the textures.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class PlayerSpecialWeaponLightning : PlayerSpecialWeapon
{
	public ParticleEmitter special_weapon_lighting;
	public AudioSource lighting_sound;
	/// <summary>
	/// Layer mask parsed from a binary string; rays only hit colliders on the layers whose bits are
	/// set.
	/// </summary>
	[NonSerialized] public static int s_lighting_layer_mask = Convert.ToInt32( "1001000000000", 2 );

	public override void  InitWeapon()
	{
		base.InitWeapon();
		if (special_weapon_lighting)
			special_weapon_lighting.gameObject.active = false;
	}

	public override void  ActivateWeapon()
	{
		StartCoroutine(ActivateLightning());
	}

	public override IEnumerator ActivateLightning()
	{
		if (!special_weapon_lighting)
			yield break;
		PlatformUtils.LockFingerId();
		PlatformUtils.ClearDoubleTapTimer();

		// Example: upgrade 2 becomes 1, and upgrade 0 stays 0 while the beam still fires.
		upgrade = Mathf.Max(0, upgrade - 1);
		s_special_weapons_flags |= m_weapon_flag;
		player_controller.s_instance.UpdateSpecialWeaponTextures();

		if (AudioListener.volume != 0)
			lighting_sound.Play();

		Vector3 fwd;
		var beam_life_time = 7f;
		var life_time = beam_life_time;
		special_weapon_lighting.gameObject.active = true;
		special_weapon_lighting.Emit(1);
		
		Transform t = special_weapon_lighting.transform;

		RaycastHit[] hits = null;
		// Runs until seven seconds of frame time have passed or this weapon's flag bit is cleared
		// by other code.
		while (life_time > 0 && (s_special_weapons_flags & m_weapon_flag) != 0) {
			life_time -= Time.deltaTime;

			fwd = player_controller.s_player_transform.forward;
			fwd.y = 0; // No vertical change is allowed, to control beam orientation
			// RaycastAll returns every collider along 200 units, not just the nearest, so the beam
			// passes through targets.
			hits = Physics.RaycastAll (player_controller.s_player_transform.position, fwd.normalized, 200, s_lighting_layer_mask);
			
			if (hits.Length != 0)
				for (int ii = 0;ii < hits.Length;++ii)
					hits[ii].collider.gameObject.SendMessage("OnDamage", Time.deltaTime*5, SendMessageOptions.DontRequireReceiver);

			// The beam effect is turned to the same flattened direction used for the ray.
			t.forward = fwd;
			yield return null;
		}

		lighting_sound.Stop();
		special_weapon_lighting.ClearParticles();
		special_weapon_lighting.gameObject.active = false;

		s_special_weapons_flags &= ~m_weapon_flag;
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}
}
