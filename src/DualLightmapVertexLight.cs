/*
 * Drives one light for dual-lightmapped surfaces by pushing a colour and a position vector into
 * shaders. The values go out as a global colour, onto a deduplicated set of shared materials, or
 * per renderer through a material property block. Start runs PrepareMaterials, which sets cookie
 * textures and builds the shared set; for non-dynamic lights it also applies the values once and
 * switches the component off in play mode. Dynamic lights repeat the work every Update and can
 * flicker the intensity and scroll the cookie. OnDestroyMy pushes a zero colour and restores
 * normal materials.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode()]
public class DualLightmapVertexLight : MonoBehaviour
{
    /// <summary>
    /// Alpha acts as intensity: the pushed colour is rgb * 4 * alpha with alpha forced to 1, so
    /// white at alpha 1 becomes (4, 4, 4, 1).
    /// </summary>
    public Color color;
    /// <summary>
    /// Without a cookie texture the shader receives 1 / radius² in the position's w, so the default
    /// 10 gives 0.01; with a cookie w is 1 and radius has no effect.
    /// </summary>
    public float radius;
    /// <summary>
    /// False makes PrepareMaterials apply the light once and then disable the component while
    /// playing.
    /// </summary>
    public bool dynamic;
    /// <summary>
    /// Branch priority in Update and PrepareMaterials: a global colour wins over shared materials,
    /// shared materials win over dual materials, and dual materials win over the plain per-renderer
    /// block.
    /// </summary>
    public bool set_global_color;
    public bool use_shared_materials;
    public bool use_dual_materials;
    public float collect_radius;
    public Texture2D cookie_texture;
    /// <summary>
    /// Scroll speeds in UV units per second; when both are zero, PrepareMaterials writes a fixed
    /// zero UV into the materials instead.
    /// </summary>
    public float cookie_u_shift;
    public float cookie_v_shift;
    /// <summary>
    /// Cookie UV used in place of the scrolled one while editing in the Windows editor outside play
    /// mode.
    /// </summary>
    public float cookie_debug_u;
    public float cookie_debug_v;
    public float min_intensity;
    public float max_intensity;
    /// <summary>
    /// Zero turns the flicker off and leaves color.a as set.
    /// </summary>
    public float cross_fade_speed;
    public Renderer[] renderers_list;
    /// <summary>
    /// Distinct shared materials of renderers_list. It is filled only when use_shared_materials is
    /// set and stays null otherwise, and then the shared branches do nothing.
    /// </summary>
    private Material[] m_shared_materials_list;
    private Transform m_transform;
    private MaterialPropertyBlock material_property_block;
    private float m_cross_fade;
    /// <summary>
    /// Accumulated cookie scroll offset, kept in [0, 1) by Mathf.Repeat.
    /// </summary>
    private Vector2 m_cookie_uv;
    public DualLightmapVertexLight()
    {
        this.color = Color.white;
        this.radius = 10.0f;
        this.dynamic = true;
        this.collect_radius = 20.0f;
        this.max_intensity = 1.0f;
        this.m_cookie_uv = Vector2.zero;
    }
    public virtual void Start()
    {
        this.PrepareMaterials();
    }
    public virtual void Awake()
    {
        this.m_transform = this.transform;
    }
    public virtual void Update()
    {
        // Re-caches the transform if it is missing, because the light position is read from it
        // below.
        if (!(this.m_transform))
        {
            this.m_transform = this.transform;
        }
        if (this.cross_fade_speed !=0)
        {
            // SmoothStep eases m_cross_fade toward a new random target each frame. The target
            // range reaches one unit past both bounds, so with min 0 and max 1 it is drawn from
            // -1..2. Only the colour alpha is clamped, so the clamped intensity can rest at either
            // bound while the raw value drifts beyond it.
            this.m_cross_fade = Mathf.SmoothStep(this.m_cross_fade, UnityEngine.Random.Range(this.min_intensity - 1.0f, this.max_intensity + 1.0f), this.cross_fade_speed * Time.deltaTime);
            this.color.a = Mathf.Clamp(this.m_cross_fade, this.min_intensity, this.max_intensity);
        }
        // Same conversion as DualLightmapMaterialPair.Init: RGB = rgb * 4 * a, with alpha then
        // forced to 1.
        Color new_color = (this.color * 2.0f) * this.color.a * 2.0f;
        new_color.a = 1.0f;
        if (this.set_global_color)
        {
            // A global colour reaches every shader that reads the property, so no position is sent
            // in this mode.
            Shader.SetGlobalColor("_LanvoraDualLMLightColor", new_color);
        
        }
        else
        {
            if (this.use_shared_materials)
            {
                if (this.m_shared_materials_list!=null)
                {
                    // w carries 1 / radius² without a cookie and 1 with one.
                    Vector4 light_pos = new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!(bool)(UnityEngine.Object)this.cookie_texture) ? (1.0f / (this.radius * this.radius)) : 1.0f);
                    Material[] m_shared_materials_list = this.m_shared_materials_list;
                    int i;
                    for (i = 0; i < Extensions.get_length((System.Array)m_shared_materials_list); i++)
                    {
                        // Writing to shared materials changes every renderer that uses them, not
                        // only those in renderers_list.
                        this.m_shared_materials_list[i].SetColor("_LanvoraDualLMLightColor", new_color);
                        this.m_shared_materials_list[i].SetVector("_LanvoraDualLMLightPos", light_pos);
                    }
                }
            }
            else
            {
                if (this.use_dual_materials)
                {
                    if (this.material_property_block==null)
                    {
                        this.material_property_block = new MaterialPropertyBlock();
                    }
                    // Cleared and refilled each frame so the block holds only the current values.
                    this.material_property_block.Clear();
                    this.material_property_block.AddColor("_LanvoraDualLMLightColor", new_color);
                    float light_x = (this.m_transform.position).x;
                    float light_y = (this.m_transform.position).y;
                    Vector3 light_position = this.m_transform.position;
                    this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(light_x, light_y, light_position.z, (!(bool)((UnityEngine.Object)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                    // Without a DualLightmapMaterials instance that has a list, nothing is applied
                    // in this mode.
                    if (!object.ReferenceEquals(DualLightmapMaterials.s_instance, null) && !(RuntimeServices.EqualityOperator(DualLightmapMaterials.s_instance.materials_list, null)))
                    {
                        Renderer[] renderers_list = this.renderers_list;
                        int i;
                        for (i = 0; i < Extensions.get_length((System.Array)renderers_list); i++)
                        {
                            if ((UnityEngine.Object)this.renderers_list[i])
                            {
                                // Only renderers whose current material is not the dual half of a
                                // listed pair receive the block; renderers already showing a dual
                                // material are not touched here.
                                Material normal_mat = DualLightmapMaterials.s_instance.FindNormalMaterial(this.renderers_list[i].sharedMaterial);
                                if (!(bool)((UnityEngine.Object)normal_mat))
                                {
                                    this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (this.material_property_block==null)
                    {
                        this.material_property_block = new MaterialPropertyBlock();
                    }
                    this.material_property_block.Clear();
                    this.material_property_block.AddColor("_LanvoraDualLMLightColor", new_color);
                    float light_x = (this.m_transform.position).x;
                    float light_y = (this.m_transform.position).y;
                    Vector3 light_position = this.m_transform.position;
                    this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(light_x, light_y, light_position.z, (!(bool)((UnityEngine.Object)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                    if ((bool)(UnityEngine.Object)this.cookie_texture)
                    {
                        // While editing in the Windows editor outside play mode, PrepareMaterials
                        // runs every frame to keep the cookie texture assigned, and the debug UV
                        // replaces the scrolled one.
                        if (Application.platform == RuntimePlatform.WindowsEditor && !(Application.isPlaying))
                        {
                            this.PrepareMaterials();
                            this.material_property_block.AddVector("_LanvoraDualLMCookieUV", new Vector2(this.cookie_debug_u, this.cookie_debug_v));
                        }
                        else
                        {
                            // With no scroll speed no UV goes into the block, and the zero UV that
                            // PrepareMaterials wrote into the material is used instead.
                            if ((double)this.cookie_u_shift !=0 || (double)this.cookie_v_shift!=0)
                            {
                                // Mathf.Repeat wraps into [0, 1): starting at 0.9 with speed 10
                                // and a 0.02 s frame, 0.9 + 0.2 gives 0.1.
                                this.m_cookie_uv.x = Mathf.Repeat(this.m_cookie_uv.x + Time.deltaTime * this.cookie_u_shift, 1.0f);
                                this.m_cookie_uv.y = Mathf.Repeat(this.m_cookie_uv.y + Time.deltaTime * this.cookie_v_shift, 1.0f);
                                this.material_property_block.AddVector("_LanvoraDualLMCookieUV", this.m_cookie_uv);
                            }
                        }
                    }
                    Renderer[] renderers_list = this.renderers_list;
                    int i;
                    for (i = 0; i < Extensions.get_length((System.Array)renderers_list); i++)
                    {
                        if ((UnityEngine.Object)this.renderers_list[i])
                        {
                            // SetPropertyBlock overrides these values per renderer without
                            // changing the shared material.
                            this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Called from Start and, in the editor cookie case, every frame from Update, so each step
    /// overwrites rather than accumulates.
    /// </summary>
    public virtual void PrepareMaterials()
    {
        // The cookie texture goes onto each renderer's shared material, so every user of that
        // material sees it.
        if ((bool)(UnityEngine.Object)this.cookie_texture)
        {
            int i;
            for (i = 0; i < Extensions.get_length((System.Array)this.renderers_list); i++)
            {
                if ((UnityEngine.Object)this.renderers_list[i])
                {
                    this.renderers_list[i].sharedMaterial.SetTexture("_LanvoraDualLMCookieTexture", this.cookie_texture);
                    // A static cookie gets a zero UV on the material once; a scrolling cookie gets
                    // its UV through the property block each frame instead.
                    if ((double)this.cookie_u_shift==0 && (double)this.cookie_v_shift==0)
                    {
                        this.renderers_list[i].sharedMaterial.SetVector("_LanvoraDualLMCookieUV", Vector2.zero);
                    }
                }
            }
        }
        if (this.use_shared_materials)
        {
            // The linear search keeps duplicates out, so a material shared by several renderers is
            // written only once per pass.
            List<Material> materials_list = new List<Material>();
            int i;
            for (i = 0; i < Extensions.get_length((System.Array)this.renderers_list); i++)
            {
                if ((UnityEngine.Object)this.renderers_list[i])
                {
                    bool contains_already = false;
                    int j = 0;
                    for (j = 0; j < materials_list.Count; j++)
                    {
                        if ((UnityEngine.Object)materials_list[j] == (UnityEngine.Object)this.renderers_list[i].sharedMaterial)
                        {
                            contains_already = true;
                            break;
                        }
                    }
                    if (!contains_already)
                    {
                        materials_list.Add(this.renderers_list[i].sharedMaterial);
                    }
                }
            }
            this.m_shared_materials_list = materials_list.ToArray();
        
        }
        // Non-dynamic lights apply once here the same values Update would send, using the same
        // branch priority.
        if (!(this.dynamic))
        {
            if (!(bool)(UnityEngine.Object)this.m_transform)
            {
                this.m_transform = this.transform;
            }
            Color color = (this.color * 2.0f) * this.color.a * 2.0f;
            color.a = 1.0f;
            if (this.set_global_color)
            {
                Shader.SetGlobalColor("_LanvoraDualLMLightColor", color);
            }
            else
            {
                if (this.use_shared_materials)
                {
                   
                    if (this.m_shared_materials_list!=null)
                    {
                        Vector4 light_pos = new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1);
                        int i;
                        for (i = 0; i < Extensions.get_length((System.Array)this.m_shared_materials_list); i++)
                        {
                            this.m_shared_materials_list[i].SetColor("_LanvoraDualLMLightColor", color);
                            this.m_shared_materials_list[i].SetVector("_LanvoraDualLMLightPos", light_pos);
                        }
                    }
                }
                else
                {
                    if (this.use_dual_materials)
                    {
                        if (this.material_property_block==null)
                        {
                            this.material_property_block = new MaterialPropertyBlock();
                        }
                        this.material_property_block.Clear();
                        this.material_property_block.AddColor("_LanvoraDualLMLightColor", color);
                        this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                        if (!object.ReferenceEquals(DualLightmapMaterials.s_instance, null) && !(RuntimeServices.EqualityOperator(DualLightmapMaterials.s_instance.materials_list, null)))
                        {
                            Renderer[] renderers_list = this.renderers_list;
                            int i;
                            for (i = 0; i < Extensions.get_length((System.Array)renderers_list); i++)
                            {
                                if ((UnityEngine.Object)this.renderers_list[i])
                                {
                                    Material normal_mat = DualLightmapMaterials.s_instance.FindNormalMaterial(this.renderers_list[i].sharedMaterial);
                                    // Here a renderer showing a dual material is switched back to
                                    // its normal material, and only the others receive the
                                    // property block.
                                    if ((bool)((UnityEngine.Object)normal_mat))
                                    {
                                        this.renderers_list[i].sharedMaterial = normal_mat;
                                    }
                                    else
                                    {
                                        this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (this.material_property_block==null)
                        {
                            this.material_property_block = new MaterialPropertyBlock();
                        }
                        this.material_property_block.Clear();
                        this.material_property_block.AddColor("_LanvoraDualLMLightColor", color);
                        this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                        int i;
                        Renderer[] renderers_list_0 = this.renderers_list;
                        for (i = 0; i < Extensions.get_length((System.Array)renderers_list_0); i++)
                        {
                            if ((UnityEngine.Object)this.renderers_list[i])
                            {
                                this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                            }
                        }
                    }
                }
            }
            // In play mode the component disables itself so Update stops. In edit mode it stays
            // enabled and Update keeps running.
            if ((bool)(Application.isPlaying))
            {
                this.enabled = false;
            }
        }
    }
    
        /// <summary>
        /// Turns the light off through whichever non-global path is configured. In dual mode it
        /// returns renderers to their normal materials, and afterwards it disables the component.
        /// </summary>
        public virtual void OnDestroyMy()
        {
            if (!((bool)((UnityEngine.Object)this.m_transform)))
            {
                this.m_transform = this.transform;
            }
            // The block may not exist yet if no property block path ever ran.
            if (this.material_property_block == null)
            {
                this.material_property_block = new MaterialPropertyBlock();
            }
            // Black with alpha 0 doubled is still (0, 0, 0, 0), so shaders receive a zero light
            // colour.
            Color black_color = Color.black;
            black_color.a = 0;
            if(this.use_shared_materials)
            {
                if(this.m_shared_materials_list!=null)
                {
                    Vector4 light_pos = new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1);
                    int i = 0;
                    for (i = 0; i < Extensions.get_length((System.Array)this.m_shared_materials_list); i++)
                    {
                        this.m_shared_materials_list[i].SetColor("_LanvoraDualLMLightColor", (black_color * 2.0f));
                        this.m_shared_materials_list[i].SetVector("_LanvoraDualLMLightPos", light_pos);
                    }
                }
            }
            else
            {
                if(this.use_dual_materials)
                {
                    this.material_property_block.Clear();
                    this.material_property_block.AddColor("_LanvoraDualLMLightColor", (black_color * 2.0f));
                    this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                    if(!object.ReferenceEquals(DualLightmapMaterials.s_instance,null) &&  !(RuntimeServices.EqualityOperator(DualLightmapMaterials.s_instance.materials_list, null)))
                    {
                        int i = 0;
                        for (i = 0; i < Extensions.get_length((System.Array)this.renderers_list); i++)
                        {
                            if ((UnityEngine.Object)this.renderers_list[i])
                            {
                                Material Normal_mat = DualLightmapMaterials.s_instance.FindNormalMaterial(this.renderers_list[i].sharedMaterial);
                                if ((bool)((UnityEngine.Object)Normal_mat))
                                {
                                    // Swapping back to the normal material removes the dual
                                    // material from view instead of zeroing its light.
                                    this.renderers_list[i].sharedMaterial = Normal_mat;
                                }
                                else
                                {
                                    this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.material_property_block.Clear();
                    this.material_property_block.AddColor("_LanvoraDualLMLightColor", (black_color * 2.0f));
                    this.material_property_block.AddVector("_LanvoraDualLMLightPos", new Vector4(this.m_transform.position.x, this.m_transform.position.y, this.m_transform.position.z, (!((bool)this.cookie_texture)) ? ((float)1 / (this.radius * this.radius)) : (float)1));
                    int i;
                    Renderer[] renderers_list = this.renderers_list;
                    for (i = 0; i < Extensions.get_length((System.Array)renderers_list); i++)
                    {
                        if ((UnityEngine.Object)this.renderers_list[i])
                        {
                            this.renderers_list[i].SetPropertyBlock(this.material_property_block);
                        }
                    }
                }
            }
            // Disabled after the reset so Update does not push the light back on.
            this.enabled = false;
        }
    }
