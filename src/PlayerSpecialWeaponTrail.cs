/*
 * Drives a special weapon whose objects, with all their children, follow a toggle rather than a
 * plain on switch. Index 0 is the main object, and the side-plane handlers touch only indices from
 * 1 up.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponTrail : PlayerSpecialWeapon
{
    public GameObject[] special_weapon_gos;

    public override void InitWeapon()
    {
        base.InitWeapon();
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActiveRecursively(false);
            num++;
        }
    }

    public override void SidePlanesDestroyed()
    {
        int num = 1;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActiveRecursively(false);
            num++;
        }
    }

    public override void SidePlanesActivated()
    {
        int num = 1;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActiveRecursively(true);
            num++;
        }
    }

    public override void ActivateWeapon()
    {
        PlatformUtils.LockFingerId();
        PlatformUtils.ClearDoubleTapTimer();
        // Flips this weapon's bit in the shared flag mask: a set bit is cleared and a clear bit is
        // set, so two calls in a row return to the starting state.
        PlayerSpecialWeapon.s_special_weapons_flags = ((PlayerSpecialWeapon.s_special_weapons_flags & this.m_weapon_flag) != 0) ? (PlayerSpecialWeapon.s_special_weapons_flags & ~this.m_weapon_flag) : (PlayerSpecialWeapon.s_special_weapons_flags | this.m_weapon_flag);
        player_controller.s_instance.UpdateSpecialWeaponTextures();
        player_controller.s_instance.OnWeaponUpgrade();
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            if (num == 0 || player_controller.s_instance.weapon_upgrade_side_planes != -1)
            {
                // Shows or hides each object to match the bit just written, so toggling off also
                // hides the objects.
                this.special_weapon_gos[num].SetActiveRecursively(0L != (PlayerSpecialWeapon.s_special_weapons_flags & this.m_weapon_flag));
            }
            num++;
        }
    }
}
