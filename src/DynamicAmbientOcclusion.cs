/*
 * Each frame, picks two neighbouring lightmaps out of fifteen from the parent's z rotation and
 * sets the material alpha for blending between them.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DynamicAmbientOcclusion : MonoBehaviour
{
    public float rot_speed;
    public float rot_acc;	
    public Transform rot_object;	
    public int axis_front_right_up; 
    public Texture[] lightmap_textures;
    private bool alive;
    private Vector3 rot_axis;

    public DynamicAmbientOcclusion()
    {
        this.rot_speed = 1f;
    }
    public virtual void Awake()
    {
    }
	// Update is called once per frame
    public virtual void Update()
	{
        int lm_index = -1;
        float z_angle = this.transform.parent.eulerAngles.z;
        if (!(z_angle <= 180))
        {
            z_angle-= 360;
            
        }
        // The angle, first mapped to (-180, 180], is offset by 70 and cut into 10-degree steps.
        // For example, parent z 355 gives -5, then -75, index 7, and alpha (75 % 10) * 0.1 = 0.5.
        // At least 15 textures are needed.
        z_angle -= 70;
        lm_index = (int)(-z_angle * 0.1f);
        lm_index = Mathf.Clamp(lm_index, 0, 14);
        this.renderer.material.SetTexture("_LightMap", this.lightmap_textures[lm_index]);
        // The second lightmap is the next index, held at 14 for the last one.
        this.renderer.material.SetTexture("_LightMap2", this.lightmap_textures[(lm_index >= 14) ? lm_index : (lm_index + 1)]);
        float alpha = Mathf.Clamp((-z_angle % 10) * 0.1f, 0, 1.0f);
        MonoBehaviour.print("alpha: "+ alpha.ToString());
        Color material_color = this.renderer.material.color;
        material_color.a = 1f - alpha;
        this.renderer.material.color = material_color;
    }
}
