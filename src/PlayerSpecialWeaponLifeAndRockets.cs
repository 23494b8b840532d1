/*
 * Two special weapons built on PlayerSpecialWeapon: the life one does nothing on activation or on
 * death. The rockets one spends an upgrade level, sets its bit in the special weapon flags and
 * enables its launcher. It then runs a salvo coroutine that disables the launcher, clears the bit
 * and refreshes the textures once firing ends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerSpecialWeaponLife : PlayerSpecialWeapon
{
    public override void InitWeapon()
    {
        base.InitWeapon();
    }

    public override void ActivateWeapon()
    {
        // nada
    }

    public override void DowngradeWeaponOnDeath()
    {
        // nada
    }
}

[System.Serializable]
public class PlayerSpecialWeaponRockets : PlayerSpecialWeapon
{
    public weapons special_weapon_rockets;

    public override void ActivateWeapon()
    {
        if(!special_weapon_rockets)
            return;

        PlatformUtils.LockFingerId();
        PlatformUtils.ClearDoubleTapTimer();

        // Clamped at zero, so activating with upgrade 0 still fires and leaves it at 0.
        upgrade = Mathf.Max(0, upgrade - 1);

        s_special_weapons_flags |= m_weapon_flag; 

        special_weapon_rockets.gameObject.active = true;
        StartCoroutine(FireSalvo());

        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }

    private IEnumerator FireSalvo()
    {
        yield return StartCoroutine(special_weapon_rockets.SpreadCannonFire());
        special_weapon_rockets.gameObject.active = false;

        // The flag stays set until the salvo has finished, so other code sees it while the rockets
        // fire.
        s_special_weapons_flags &= ~m_weapon_flag; 
        player_controller.s_instance.UpdateSpecialWeaponTextures();
    }
}
