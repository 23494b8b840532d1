/*
 * Shows and hides a set of special-weapon objects as the special weapon turns on and off and as
 * side planes appear or are destroyed. ActivateWeapon sets this weapon's bit in the static flag
 * mask shared by all special weapons and refreshes the player controller. It then always shows the
 * first object, and shows the others only when the controller's weapon_upgrade_side_planes is not
 * -1. DeactivateWeapon clears the bit and hides every object.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerSpecialWeaponSphere : PlayerSpecialWeapon
{
    public GameObject[] special_weapon_gos;

    public override void InitWeapon()
    {
        base.InitWeapon();
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActive(false);
            num++;
        }
    }

    public override void SidePlanesDestroyed()
    {
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActive(false);
            num++;
        }
    }

    public override void SidePlanesActivated()
    {
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActive(true);
            // Copies the first object's rotation onto each object so the side copies start aligned
            // with it; for index 0 this changes nothing.
            this.special_weapon_gos[num].transform.localRotation = this.special_weapon_gos[0].transform.localRotation;
            num++;
        }
    }

    public override void ActivateWeapon()
    {
        PlatformUtils.LockFingerId();
        PlatformUtils.ClearDoubleTapTimer();
        PlayerSpecialWeapon.s_special_weapons_flags = PlayerSpecialWeapon.s_special_weapons_flags | this.m_weapon_flag;
        player_controller.s_instance.UpdateSpecialWeaponTextures();
        player_controller.s_instance.OnWeaponUpgrade();
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            if (num == 0 || player_controller.s_instance.weapon_upgrade_side_planes != -1)
            {
                this.special_weapon_gos[num].SetActive(true);
            }
            num++;
        }
    }

    public override void DeactivateWeapon()
    {
        PlayerSpecialWeapon.s_special_weapons_flags = PlayerSpecialWeapon.s_special_weapons_flags & ~this.m_weapon_flag;
        int num = 0;
        while (this.special_weapon_gos.Length > num)
        {
            this.special_weapon_gos[num].SetActive(false);
            num++;
        }
    }
}
