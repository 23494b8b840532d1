/*
 * Maps a hit layer and decal type to a decal prefab and an explosion effect. DecalCast takes a
 * physics hit and probes the surface around it to sort the spot into flat, an edge on layer 16
 * (corner decal), or a roof. It spawns the decal through CreateDecal, parents it to the hit object
 * and damages a destroyable linked through ObjectReference. Awake registers the singleton and
 * swaps each explosion prefab for an instance, so it must run before DecalCast.
 */
using System;
using UnityEngine;

[Serializable]
public class DecalInfo {
    public ExplosionBase hit_explosion;
	public GameObject hit_decal;
	public LayerMask layer_mask;
	public eDecalType decal_type;
	public bool random_rotation;
}

[Serializable]
public class DecalSet : MonoBehaviour {
	public DecalInfo[] decal_list;


    #region STATIC
    [NonSerialized]
    public static DecalSet s_instance = null;

    public static void ClearStaticData() { s_instance = null; }
    #endregion

    public virtual void Awake() {
        s_instance = this;

        // Each hit_explosion reference is replaced by the instance returned from
        // CreatePrefabInstance, so later OnExplosion calls go to that instance.
        for (int i = 0; i < decal_list.Length; ++i) decal_list[i].hit_explosion = ExplosionBase.CreatePrefabInstance(decal_list[i].hit_explosion);
    }

	public virtual DecalInfo GetDecalInfo(int _layer, eDecalType _decal_type) {
		// The layer is masked to 0..31 and turned into a single bit, e.g. layer 16 becomes 65536.
		// The first entry whose mask and type both match wins, so list order sets priority.
		int layer_bit = 1 << (_layer & 31);
		
		// search for decal set info
		for (int i = 0; i < decal_list.Length; ++i) if ((decal_list[i].layer_mask.value & layer_bit) != 0) if (decal_list[i].decal_type == _decal_type)
				return decal_list[i];
		
		return null;
	}
	/// <summary>
	/// Even when no decal is cast, the explosion fires for any matching entry. A decal is made only
	/// when the entry has a prefab and _cast_decal is true, facing along the normal with an
	/// optional random spin about it.
	/// </summary>
	public virtual GameObject CreateDecal(Vector3 _pos, Vector3 _normal, int _layer, eDecalType _decal_type, bool _cast_decal) {
		DecalInfo decal_info = GetDecalInfo(_layer, _decal_type);
		GameObject decal = null;
		
		if (decal_info != null) {
			if (decal_info.hit_decal) {
                if (_cast_decal) {
				    decal = (GameObject)Instantiate(decal_info.hit_decal, _pos, Quaternion.LookRotation(_normal));
				    if (decal_info.random_rotation) decal.transform.RotateAround(_normal, UnityEngine.Random.Range(0f, 360f));
                }
			}

            if (decal_info.hit_explosion) decal_info.hit_explosion.OnExplosion(_pos);
		}
		
		return decal;
	}

	public static void DecalCast(RaycastHit _raycast_hit, float _damage_HACK) {
		// Without a registered instance, neither a decal nor damage is applied.
		if (!s_instance) return;
		
		int hit_layer = _raycast_hit.collider.gameObject.layer;
		DecalInfo decal_info = s_instance.GetDecalInfo(hit_layer, eDecalType.DECAL_NORMAL);
		
		// no decal info ... exit
		if (decal_info == null) return;
		// no decal prefab ... have explosion prefab -> trigger it and exit
		if (!decal_info.hit_decal) {
			// Without a decal prefab the damage step below is skipped as well.
			if (decal_info.hit_explosion) decal_info.hit_explosion.OnExplosion(_raycast_hit.point);
			return;
		}
		
		// normal decal configuration
		const float check_dist = 1f;
		// The reference axis is switched to -right when the normal is within about 26 degrees of
		// up or down, so the cross product below does not degenerate.
		var axis = Mathf.Abs(Vector3.Dot(_raycast_hit.normal, Vector3.up)) <= 0.9f ? Vector3.up : -Vector3.right;
		// Builds two tangents at right angles to the normal. E.g. normal (0,0,1) keeps axis up,
		// which gives up = (-1,0,0) and right = (0,1,0).
		var up = Vector3.Cross(axis, -_raycast_hit.normal);
		up.Normalize();
        var right = Vector3.Cross(-_raycast_hit.normal, up);
		right.Normalize();
		
        var raycast_dirs = new Vector3[] {up, -up, right, -right};
		int raycast_idx;
		var decal_spawn_point = _raycast_hit.point;
		var decal_normal = _raycast_hit.normal;
		eDecalType decal_type = eDecalType.DECAL_NORMAL;
		
		// raycast perpendicular to _raycast_hit.normal to get space for more decals to be spawned
		for (raycast_idx = 0; raycast_idx < raycast_dirs.Length; ++raycast_idx) {
			// Each probe starts 1 unit along a tangent and 2 units above the surface, then casts
			// back against the same collider only, up to 5 units.
			var imaginary_ray = new Ray(_raycast_hit.point + raycast_dirs[raycast_idx] * check_dist + 2f * _raycast_hit.normal, -_raycast_hit.normal);
			RaycastHit imaginary_raycast_hit = new RaycastHit();
			// A probe fails if it misses or finds a normal more than about 26 degrees off (dot 0.9
			// or less). The first failure ends the loop; if all four pass, raycast_idx ends at 4,
			// which marks a flat area.
			if (!_raycast_hit.collider.Raycast(imaginary_ray, out imaginary_raycast_hit, 5f) || Vector3.Dot(_raycast_hit.normal, imaginary_raycast_hit.normal) <= 0.9f) {	// we hit a corner or an edge
                    // simply adds the terrain normal to the normal of the existing surface, then cast a new raycast
                    if (hit_layer == 16 && raycast_idx <= 1) {
                        imaginary_ray.direction = -raycast_dirs[raycast_idx];
                        // The second ray starts at the probe point, half a unit below the surface
                        // plane, and aims back toward the hit along 1 unit to find the side face.
                        imaginary_ray.origin = _raycast_hit.point + raycast_dirs[raycast_idx] * check_dist - _raycast_hit.normal * (check_dist * 0.5f);
                        
                        if (_raycast_hit.collider.Raycast(imaginary_ray, out imaginary_raycast_hit, check_dist)) {
                            // Blends the two face normals, e.g. top (0,1,0) and side (1,0,0) give
                            // about (0.707,0.707,0).
                            decal_normal = imaginary_raycast_hit.normal + _raycast_hit.normal;
                            decal_normal.Normalize();
		                    axis = Vector3.Cross(axis, -decal_normal);
		                    axis.Normalize();
	                        var up_1 = Vector3.Cross(-decal_normal, axis);
		                    up_1.Normalize();
		                    
                            var raycast_dirs_1 = new Vector3[] {axis, -axis, up_1, -up_1};
                            // Steps back from the side hit by 0.5 * 0.7071, about 0.354 units,
                            // along the rebuilt basis direction that matches this probe index.
                            var decal_final_pos = imaginary_raycast_hit.point - raycast_dirs_1[raycast_idx] * check_dist * 0.5f * 0.7071f;
                            
                            decal_spawn_point = decal_final_pos;
                            decal_type = eDecalType.DECAL_CORNER;
                        }
                    }
                    // The loop stops at the first failing probe whether or not a corner was found.
                    // The decal is then cast only for a full flat pass or a resolved corner. Of
                    // the flat results, layer 16 hits with |normal.y| above 0.2 become roof
                    // decals.
                    break;
			}
		}
		
        // roof detection
		if (decal_type == eDecalType.DECAL_NORMAL && hit_layer == 16 && Mathf.Abs(decal_normal.y) > 0.2f) decal_type = eDecalType.DECAL_ROOF;
		
		// decal spawn
		GameObject decal_go = s_instance.CreateDecal(decal_spawn_point, decal_normal, hit_layer, decal_type,
			raycast_idx == raycast_dirs.Length || decal_type == eDecalType.DECAL_CORNER);
		// decal_go is null when no entry matched or no decal was cast, and then no damage is
		// applied.
		if (!decal_go) return;
		// Parenting to the hit transform makes the decal follow the object it landed on.
		decal_go.transform.parent = _raycast_hit.transform;


        // damage
		ObjectReference obj_ref = (ObjectReference)_raycast_hit.transform.gameObject.GetComponent(typeof(ObjectReference));
		// Damage goes to the destroyable on the referenced object, not on the collider that was
		// hit.
		if (obj_ref && obj_ref.object_reference != null) {
			destroyable dest = (destroyable)obj_ref.object_reference.GetComponent(typeof(destroyable));
			if (dest) {
				obj_ref.object_reference.active = true;
                // Lethal damage, e.g. health 30 against 50, turns on the whole referenced
                // hierarchy, hides the hit object and forces destruction. Smaller damage goes to
                // OnDamage.
                if (dest.GetHealth() <= _damage_HACK) {
					obj_ref.object_reference.SetActiveRecursively(true);
					_raycast_hit.transform.gameObject.active = false;

                    dest.OnForcedDestroy();
				} else dest.OnDamage(_damage_HACK);
				
				// Reparents the decal to the first physical child so it moves with that fragment.
				if (decal_go && dest.physical_child_list.Length != 0) decal_go.transform.parent = dest.physical_child_list[0].transform;
			}
		}
	}
	
	public virtual void Main() {}
}
