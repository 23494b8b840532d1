/*
 * Holds inspector data only: template pairs of intact and destroyed objects with per-template
 * options, name pairs for shared lightmaps, and tile root, spacing, count and batching settings.
 * The component's own methods do nothing with these fields.
 */
using System;
using UnityEngine;

[Serializable]
public class DestroyableTemplateInfo {
	public GameObject normal_object = null;
	public GameObject destroyed_object = null;

	public bool create_instance = false;
    public bool set_position = true;
	public bool use_for_all_instances = false;
	public bool use_for_normal_object = false;		// creates planned instance of destroyed object if true
	public bool replace_instanced_geometry = false;
	
	public string instances_name_prefix;
	public bool use_box_collider = true;
    public bool shared_lightmap_atlas = false;
	public bool set_layer = false;
	public bool set_material = true;
}

[Serializable]
public class DestroyableSharedLightmaps {
	public string normal_object_name;
	public string destroyed_object_name;
}

[Serializable]
public class DestroyableTemplatesList : MonoBehaviour {
	public DestroyableTemplateInfo[] destroyable_list;
	public DestroyableSharedLightmaps[] shared_lightmap_list;
	public GameObject tile_root;
	public float tile_distance_z = 500f;
	public int tiles_cnt = 1;
	public bool tiles_static_batching;

	
	public virtual void Main() {
	}
}
