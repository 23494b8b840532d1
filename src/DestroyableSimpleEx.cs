/*
 * Extends DestroyableSimple with a per-object destroyable switch and a flag set by the first
 * accepted damage. It can align a destroyed object already placed in the scene to this object's
 * pose. It also reparents other destroyables' destroyed objects under named children of this one's
 * destroyed object. OnDestroyMy, OnForcedDestroy, OnSetDestroyable and OnSetUndestroyable are
 * message entry points that lead into OnDamage.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyableSimpleAttachInfo {
	public DestroyableSimple attach_destroyable;
	public string to_child_with_name = string.Empty;
	public bool destroy_attached_object = true;


	public virtual void Attach(GameObject _destroyed_object) {
		// Needs a target that has a destroyed object and a non-empty child name; Find looks the
		// name up under _destroyed_object.
		if (attach_destroyable && attach_destroyable.destroyed_object && !string.IsNullOrEmpty(to_child_with_name)) {
			Transform dest_child = _destroyed_object.transform.Find(to_child_with_name);
			
			if (dest_child) {
				attach_destroyable.destroyed_object.transform.parent = dest_child;
				// Once reparented, the attached destroyed object gets OnForcedDestroy when
				// destroy_attached_object is set.
				if (destroy_attached_object) attach_destroyable.destroyed_object.gameObject.SendMessage("OnForcedDestroy", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

[Serializable]
public class DestroyableSimpleEx : DestroyableSimple {
	public bool is_destroyable = true;
    public bool update_position;
    public bool update_rotation;

	public DestroyableSimpleAttachInfo[] dynamic_attach_list;

	private bool   m_destroyed;


	/// <summary>
	/// Makes sure the destroyed object has an ExplosionVolumetric, adding one if missing, and
	/// stores it. This gives the base damage filter and forwarding a value from the start.
	/// </summary>
	public virtual void Awake() {
		if (destroyed_object) {
			ExplosionVolumetric explosion_volumetric = destroyed_object.GetComponent(typeof(ExplosionVolumetric)) as ExplosionVolumetric;

			if (!explosion_volumetric) explosion_volumetric = destroyed_object.AddComponent(typeof(ExplosionVolumetric)) as ExplosionVolumetric;

			OnSetExplosion(explosion_volumetric);
		}
	}

	public override void OnDamage(float _damage) {
		if (!is_destroyable || s_buildings_destroyable == false) return;
        if (globals.s_plane_fall_building_part_cnt == 0 && m_last_volumetric_explosion != null && m_last_volumetric_explosion.gameObject.layer == 30) return;
		
		// Set before the broadcast so this object's own OnDestroyMy returns at its m_destroyed
		// check.
		m_destroyed = true;
		gameObject.SendMessage("OnDestroyMy", null, SendMessageOptions.DontRequireReceiver);	// causes the destroyed object advent, however does not "destroy" again by calling OnDamage
		
        if (destroyed_object) if (update_position || update_rotation) {
            FallingBuildingRoot falling_root = destroyed_object.GetComponent(typeof(FallingBuildingRoot)) as FallingBuildingRoot;
		    // Runtime clones are skipped because the base class positions them itself.
		    if (falling_root && falling_root.runtime_clone == false) {
                if (update_rotation) destroyed_object.transform.rotation = transform.rotation;

                // sets rotation & position
                if (falling_root.base_object) destroyed_object.transform.position = transform.position + (destroyed_object.transform.position - falling_root.base_object.transform.position);
                else destroyed_object.transform.position = transform.position;
            }
        }

        // The base class does the swap and checks destroyed_object and the global switch again.
        base.OnDamage(_damage);
    }
    public override void SolveDynamicAttach() {
		if (dynamic_attach_list != null && dynamic_attach_list.Length != 0 && destroyed_object) {
			for (int i = 0; i != dynamic_attach_list.Length; ++i)
				dynamic_attach_list[i].Attach(destroyed_object);
		}
	}

	/// <summary>
	/// Applies 100 damage at most once, and only while destroyable.
	/// </summary>
	public virtual void OnDestroyMy() {
		if (!is_destroyable) return;
		if (m_destroyed) return;

		OnDamage(100);
	}
    /// <summary>
    /// Forces the object destroyable first, but still does nothing if it is already destroyed.
    /// </summary>
    public virtual void OnForcedDestroy() {
        is_destroyable = true;

        OnDestroyMy();
    }
	public virtual void OnSetDestroyable() { is_destroyable = true; }
	public virtual void OnSetUndestroyable() { is_destroyable = false; }

	public override eEnemyType GetEnemyType() { return is_destroyable ? base.GetEnemyType() : eEnemyType.NONE; }
}
