/*
 * Swaps an intact object for its destroyed version when damaged. OnDamage hides this object and,
 * for a FallingBuildingRoot marked runtime_clone, makes a clone that takes this object's pose,
 * scale and lightmap data. It then prepares colliders, shows the destroyed object and forwards the
 * explosion and damage by SendMessage. A shared house counter spawns a coin after a set number of
 * destructions. SolveDynamicAttach is an empty hook for subclasses, called after the destroyed
 * object is shown.
 */
using System;
using UnityEngine;
using VelvoNia.Helpers;

[Serializable]
public class DestroyableSimple : MonoBehaviour {
	public GameObject destroyed_object;
	public Vector3 orig_position = Vector3.zero;
    public bool dynamic_shadow_caster;

    /// <summary>
    /// Set through OnSetExplosion; used to filter damage and forwarded to the destroyed object.
    /// </summary>
    protected ExplosionVolumetric m_last_volumetric_explosion;

    #region STATIC
    [NonSerialized]
    public static bool s_buildings_destroyable = true;

    /// <summary>
    /// Puts the global destroyable switch back to true.
    /// </summary>
    public static void ClearStaticData() { s_buildings_destroyable = true; }
    #endregion


    public virtual void OnSetExplosion(ExplosionVolumetric _explosion_volumetric) { m_last_volumetric_explosion = _explosion_volumetric; }
	public virtual void OnDamage(float _damage) {
		if (!destroyed_object || s_buildings_destroyable == false) return;
        // Damage from an explosion on layer 30 is ignored while
        // globals.s_plane_fall_building_part_cnt is zero.
        if (globals.s_plane_fall_building_part_cnt == 0 && m_last_volumetric_explosion != null && m_last_volumetric_explosion.gameObject.layer == 30) return;
		
		// ACTUAL DESTROY METHOD
		gameObject.SetActive(false);

		FallingBuildingRoot falling_root = destroyed_object.GetComponent(typeof(FallingBuildingRoot)) as FallingBuildingRoot;
		if (falling_root) {
            // On-The-Fly creation process
            if (falling_root.runtime_clone) {
                // After cloning, destroyed_object refers to the clone, not the prefab.
                falling_root = (FallingBuildingRoot)Instantiate(falling_root, transform.position, transform.rotation);
			    destroyed_object = falling_root.gameObject;

                destroyed_object.SetActive(false);		// to prevent the parts falling when their colliders are assigned
			    destroyed_object.transform.localScale = transform.localScale;

                // Moves the clone root by the offset from its base object to this object. E.g.
                // this at (10,0,0) and base at (12,0,0) put the root at (8,0,0), so a base that
                // moves with the root lands at (10,0,0).
                if (falling_root.base_object) destroyed_object.transform.position = 2f * (transform.position) - falling_root.base_object.transform.position;

                // copy lightmaping data
                var destr_renderer = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
                if (destr_renderer) {
                    Renderer falling_renderer = null;
                    // The lightmap index and tiling offset are copied so the fragments sample the
                    // same baked lightmap region as the intact mesh.
                    int lightmap_idx = destr_renderer.lightmapIndex;
                    Vector4 lightmap_tiling_offset = destr_renderer.lightmapTilingOffset;

                    var falling_root_falling_parts_count = falling_root.falling_parts.Length;
                    // Null entries in falling_parts are skipped.
                    for (int i = 0; i < falling_root_falling_parts_count; ++i) if (falling_root.falling_parts[i]) {
                            falling_renderer = falling_root.falling_parts[i].renderer;
                            if (falling_renderer) {
                                falling_renderer.lightmapIndex = lightmap_idx;
                                falling_renderer.lightmapTilingOffset = lightmap_tiling_offset;
                            }
                        }
                    if (falling_root.base_object) {
                        falling_renderer = falling_root.base_object.renderer;
                        if (falling_renderer) {
                            falling_renderer.lightmapIndex = lightmap_idx;
                            falling_renderer.lightmapTilingOffset = lightmap_tiling_offset;
                        }
                    }
                }
            }

			// preparation is needed on building's fracture
			falling_root.OnPrepareColliders();
		}

		destroyed_object.SetActive(true);
        // Called after activation so subclasses attach to the live destroyed object.
        SolveDynamicAttach();
		
		// special case for tail gunner
		if (PlayerSpecialWeapon.s_damage_weapon_type == eSpecialWeaponType.SW_TAIL_GUNNER) m_last_volumetric_explosion = particle_damage_raycast.s_explosion_volumetric;

        // The explosion is sent before OnSetMaxDestroyDist and OnDamage so receivers have it when
        // damage arrives; a missing receiver is not an error.
        if (m_last_volumetric_explosion) destroyed_object.SendMessage("OnSetExplosion", m_last_volumetric_explosion, SendMessageOptions.DontRequireReceiver);
        destroyed_object.SendMessage("OnSetMaxDestroyDist", null, SendMessageOptions.DontRequireReceiver);

		destroyed_object.SendMessage("OnDamage", _damage, SendMessageOptions.DontRequireReceiver);
		// Each destruction lowers the shared counter. At 0 or below, a coin spawns at this object
		// and the counter resets, e.g. a frequency of 3 gives a coin on every third destruction.
		--globals.s_house_bonus_cnt;

		if (globals.s_house_bonus_cnt <= 0) {
			bonus.SpawnGroundBonus(eBonusType.BONUS_COIN, gameObject.transform.position);
			globals.s_house_bonus_cnt = globals.s_house_bonus_freq;
		}
	}
    public virtual void SolveDynamicAttach() {}

	/// <summary>
	/// Returns the root's enemy_type when set. An unset type on a root in layer 16 counts as HOUSE.
	/// Without a root, the result is NONE.
	/// </summary>
	public virtual eEnemyType GetEnemyType() {
		if (!destroyed_object) return eEnemyType.NONE;
		
		FallingBuildingRoot falling_root = destroyed_object.GetComponent(typeof(FallingBuildingRoot)) as FallingBuildingRoot;
		if (falling_root) {
			if (falling_root.enemy_type == eEnemyType.NONE) {
				if (falling_root.gameObject.layer == 16) return eEnemyType.HOUSE;
            } else return falling_root.enemy_type;
		}
		
		return eEnemyType.NONE;
    }

    public virtual void Main() { }
}
