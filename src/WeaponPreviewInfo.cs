/*
 * Names one previewed weapon: a slot and an index into its weapons, with the active slot as the
 * default.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class WeaponPreviewInfo  {
public WeaponPreviewInfo() {
    slot_type = eWeaponSlotType.WST_ACTIVE;
}
public eWeaponSlotType slot_type /*as eWeaponSlotType*/;
public int weapon_ix /*as int*/;
}
