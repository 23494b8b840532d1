/*
 * Runs a three-second timed effect that raises the player's bullet fire rate and drops a bomb from
 * the active plane model about every third of a second, then restores the rate and deactivates. A
 * separate coroutine plays the warp sound and dips the music: it fades out, pauses for one second,
 * then fades back in.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerSpecialWeaponTimewarp : PlayerSpecialWeapon
{
	public AudioSource timewarp_sound;

    public override void ActivateWeapon()
	{
		StartCoroutine(ActivateTimeWarp());
	}
	
    public override IEnumerator ActivateTimeWarp()
	{
		base.ActivateWeapon();
		
		float special_weapon_len = 3.0f;
		float special_weapon_timer = special_weapon_len;
		float min_time_scale = 0.30f;
		// 1 / 0.30 gives a ratio of about 3.33; it is set back to 1 once the timer ends.
		player_controller.s_instance.SetBulletsFirerateRatio(1.0f / min_time_scale);
		
		float bomb_timer = 0;
		while (special_weapon_timer > 0)
		{
            if (Time.timeScale != 0)
            {
                bomb_timer += Time.deltaTime;
                // Resetting to 0 drops the overshoot, so each gap is at least 0.33333 s and the
                // three seconds give at most nine bombs.
                if (bomb_timer >= 0.33333f)
                {
                    bomb_timer = 0;
                    player_controller.s_instance.GetActivePlaneModel().ActivateBomb();
                }

                special_weapon_timer -= Time.deltaTime;
            }
            
			yield return null;
		}

		player_controller.s_instance.SetBulletsFirerateRatio(1.0f);
		base.DeactivateWeapon();
		player_controller.s_instance.UpdateSpecialWeaponTextures();
	}

    public override IEnumerator PlayTimeWarpSoundEffects()
	{
		if (AudioListener.volume != 0 && timewarp_sound)
			timewarp_sound.Play();
		float fade_time = 1.0f;
		float new_volume;
		while (fade_time > 0)
		{
            if (Time.timeScale != 0)
            {
                new_volume = Mathf.Lerp(0.0f, gui_settings.GetMusicVolume(), fade_time);
                gui_settings.SetMusicVolume(new_volume);
                // Dividing by timeScale counts real seconds: at timeScale 0.5, a 0.01 frame takes
                // 0.02 off. The timeScale check prevents a division by zero while paused.
                fade_time -= Time.deltaTime / Time.timeScale;
            }
            
            yield return null;
		}
		// We are at ZERO volume
		gui_settings.GetMusic().Pause();
		yield return new WaitForSeconds(1.0f);
		// Restore the music
		gui_settings.GetMusic().Play();
		fade_time = 0.5f;
		while (fade_time > 0)
		{
            if (Time.timeScale != 0)
            {
                // The blend goes from 0 to 1 as fade_time falls from 0.5; at 0.25 it is 0.5.
                new_volume = Mathf.Lerp(0.0f, gui_settings.GetMusicVolume(), 2.0f * (0.5f - fade_time));
                gui_settings.SetMusicVolume(new_volume);
                fade_time -= Time.deltaTime / Time.timeScale;
            }
            
            yield return null;
		}
		gui_settings.SetMusicVolume(gui_settings.GetMusicVolume());
	}
}
