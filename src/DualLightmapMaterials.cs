/*
 * Keeps a serialized list of pairs, each linking a normal material to a dual-lightmap material,
 * and publishes the owning component through a static instance set in Awake. On Awake each pair
 * writes its light colour into its dual material. The two lookup methods then let other code, such
 * as the vertex light, translate a material in either direction by scanning the list.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class DualLightmapMaterialPair
{
    public Material normal_material;
    public Material dual_lm_material;
    public Color dual_lm_color; 
    public DualLightmapMaterialPair()
    {
        // Default light colour; Init turns it into (1.5, 1.0, 0, 1).
        dual_lm_color = new Color(0.75f, 0.5f, 0.0f, 0.5f);
    }
    public virtual void Init()
    {
        if ((bool)(UnityEngine.Object)this.dual_lm_material)
        {
            // Multiplying a Color by a float scales all four channels, so RGB becomes rgb * 4 * a
            // and alpha is then forced to 1. Alpha acts as an intensity: 0.25 leaves RGB unchanged
            // and 0 turns it black.
            Color v = (this.dual_lm_color * 2.0f) * this.dual_lm_color.a * 2.0f;
            v.a = 1.0f;
            this.dual_lm_material.SetColor("_LanvoraDualLMLightColor", v);
        }
    }
}
[System.Serializable]
[ExecuteInEditMode()]
public class DualLightmapMaterials : MonoBehaviour
{
    public DualLightmapMaterialPair[] materials_list;
    [NonSerialized]
    public static DualLightmapMaterials s_instance;

    public DualLightmapMaterials()
    {

    }
    static DualLightmapMaterials()
    {
        DualLightmapMaterials.s_instance = null;
    }

    public virtual void Awake()
    {
        // Whichever component wakes last takes the static slot.
        DualLightmapMaterials.s_instance = this;
        if (this.materials_list != null)
        {
            DualLightmapMaterialPair[] materials_list = this.materials_list;
            int i;
            for (i = 0; i < Extensions.get_length((System.Array)materials_list); i++)
            {
                this.materials_list[i].Init();
            }
        }
    }
    /// <summary>
    /// Returns the dual material of the first pair whose normal material matches, so later
    /// duplicates are never reached; a null list or no match returns null.
    /// </summary>
    public virtual Material FindDualMaterial(Material _normal_mat)
    {
        
        if (this.materials_list!=null)
        {
            DualLightmapMaterialPair[] materials_list = this.materials_list;
            int i;
            for (i = 0; i < Extensions.get_length((System.Array)materials_list); i++)
            {
                if ((UnityEngine.Object)this.materials_list[i].normal_material == (UnityEngine.Object)_normal_mat)
                {
                    return this.materials_list[i].dual_lm_material;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Reverse lookup with the same first-match rule; a null result tells callers the material is
    /// not the dual half of any pair.
    /// </summary>
    public virtual Material FindNormalMaterial(Material _dual_lm_mat)
    {
        if (this.materials_list!=null)
        {
            DualLightmapMaterialPair[] materials_list = this.materials_list;
            int i;
            for (i = 0; i < Extensions.get_length((System.Array)materials_list); i++)
            {
                if ((UnityEngine.Object)this.materials_list[i].dual_lm_material == (UnityEngine.Object)_dual_lm_mat)
                {
                    return this.materials_list[i].normal_material;
                }
            }
        }
        return null;
    }
}
