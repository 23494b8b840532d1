/*
 * Shows and hides a tail gunner's objects in step with the TailGunnerController singleton and the
 * base weapon's active state, in one of three ways: timed, with a screen fade, or directly.
 * ActivateWeapon runs the timed path for m_attack_time, but only when a controller exists. The
 * other activate and deactivate methods come in pairs, and each ends by refreshing the player's
 * special weapon textures. Entries of special_weapon_gos are not null-checked, so each must be
 * set.
 */
using System;
using System.Collections;

[Serializable]
public class PlayerSpecialWeaponTailGunner : PlayerSpecialWeapon
{
    public UnityEngine.GameObject[] special_weapon_gos;

    public override void InitWeapon()
    {
        base.InitWeapon();
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
    }

    public override void ActivateWeapon()
    {
        if(TailGunnerController.s_instance)
            StartCoroutine(ActivateTailGunnerTimed());
    }

    public override IEnumerator ActivateTailGunnerTimed()
    {
        base.ActivateWeapon();
        // The fade-in is started without waiting, so the objects appear as it begins; the fade-out
        // below is awaited before the base weapon deactivates.
        StartCoroutine(TailGunnerController.s_instance.TailGunnerActivateScreenFadeCR(true));
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(true);
        yield return new UnityEngine.WaitForSeconds(m_attack_time);
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
        yield return StartCoroutine(TailGunnerController.s_instance.TailGunnerActivateScreenFadeCR(false));
        base.DeactivateWeapon();
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

    public override void ActivateTailGunnerScreenFade()
    {
        // Ammo is read before base.ActivateWeapon; if it was above zero, one is added back after
        // the call.
        bool is_timer_restarted = GetAmmo() > 0;
        base.ActivateWeapon();
        if (is_timer_restarted)
            AddAmmo(1);
        StartCoroutine(TailGunnerController.s_instance.TailGunnerActivateScreenFadeCR(true));
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(true);
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

    public override IEnumerator DeactivateTailGunnerScreenFade()
    {
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
        // The fade-out finishes before the base weapon is deactivated and the textures refresh.
        yield return StartCoroutine(TailGunnerController.s_instance.TailGunnerActivateScreenFadeCR(false));
        base.DeactivateWeapon();
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }


    public override void ActivateTailGunner()
    {
        // Switches the controller directly, with no fade or timer.
        base.ActivateWeapon();
        TailGunnerController.s_instance.TailGunnerActivate(true);
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(true);
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

    public override void DeactivateTailGunner()
    {
        for (var i = 0; i < special_weapon_gos.Length; i++)
            special_weapon_gos[i].SetActive(false);
        TailGunnerController.s_instance.TailGunnerActivate(false);
        base.DeactivateWeapon();
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

}
