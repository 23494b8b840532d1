/*
 * Keeps a square render texture as the target of the parent's camera and renders that camera with
 * a replacement shader when OnRenderMy is called. Every LateUpdate it publishes the texture, a
 * colour and a world-to-texture matrix as global shader values. The texture is created lazily, can
 * be resized or swapped in from outside, and is destroyed on disable. While use_clouds is on, the
 * cloud globals mirror the shadow globals, and a coroutine can fade the shared cloud shadow colour
 * to white.
 */
using Boo.Lang.Runtime;
using System;
using Boo.Lang;

using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode()]
public class DynamicShadowsRenderer : MonoBehaviour
{
    public bool use_clouds;
	public Color clouds_shadow_color;
	public int shadow_map_size;
	public FilterMode shadow_map_filter_mode;
    private Vector2 m_uv;
	private Matrix4x4 texMatrix;
	private RenderTexture m_shadow_map_rt;
	private Camera m_shadow_camera;
	
	public DynamicShadowsRenderer()
	{
		this.use_clouds = true;
		this.clouds_shadow_color = new Color(0.5f, 0.5f, 0.5f, 1f);
		this.shadow_map_size = 1024;
		this.shadow_map_filter_mode = FilterMode.Bilinear;
        this.m_uv = Vector2.zero;
        this.texMatrix = Matrix4x4.identity;
    }

	public virtual void OnEnable()
	{
        // Uses the parent's camera when there is a parent, otherwise a camera on this object.
        this.m_shadow_camera = (!(bool)(UnityEngine.Object)this.transform.parent) ? this.camera : ((Component)this.transform.parent).camera;
		
		return;
	}
    public virtual void SetShadowMapSize(int _new_shadow_map_size)
    {
        // An existing texture with an unchanged size is left alone; otherwise the texture is
        // rebuilt at the size clamped to 32..2048, so 4096 becomes 2048.
        if ((bool)(UnityEngine.Object)this.m_shadow_map_rt && _new_shadow_map_size == this.shadow_map_size)
        {
            return;
        }
        if ((bool)(UnityEngine.Object)this.m_shadow_map_rt)
        {
            UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.m_shadow_map_rt);
        }
        this.shadow_map_size = Mathf.Clamp(_new_shadow_map_size, 32, 2048);
        this.CreateShadowMapRenderTexture();
    }
    public virtual void CreateShadowMapRenderTexture()
    {
        this.m_shadow_map_rt = new RenderTexture(this.shadow_map_size, this.shadow_map_size, 0, RenderTextureFormat.ARGB32);
        ((UnityEngine.Object)this.m_shadow_map_rt).name = RuntimeServices.op_Addition("__ShadowMap", ((UnityEngine.Object)this).GetInstanceID());
        this.m_shadow_map_rt.isPowerOfTwo = true;
        this.m_shadow_map_rt.filterMode = this.shadow_map_filter_mode;
        this.m_shadow_map_rt.useMipMap = false;
        ((UnityEngine.Object)this.m_shadow_map_rt).hideFlags = HideFlags.HideAndDontSave;
        ((Component)this.transform.parent).camera.targetTexture = this.m_shadow_map_rt;
    }
    public virtual void OnDisable()
	{
		if ((bool)(UnityEngine.Object)this.m_shadow_map_rt)
		{
            if (this.m_shadow_camera != null)
                this.m_shadow_camera.targetTexture = null;

			Shader.SetGlobalTexture("_ShadowTextureGlobalLANVORA", null);
			UnityEngine.Object.DestroyImmediate((UnityEngine.Object)this.m_shadow_map_rt);
			this.m_shadow_map_rt = null;
		}
		return;
	}

	public virtual void OnSetRenderTexture(RenderTexture _render_texture)
	{
		// The passed texture is now held here, and OnDisable will destroy it.
		this.m_shadow_map_rt = _render_texture;
        ((Component)this.transform.parent).camera.targetTexture = this.m_shadow_map_rt;
		return;
	}

	public virtual void OnRenderMy()
	{

        if (!(bool)(UnityEngine.Object)this.m_shadow_camera)
            return;
        // Requires a CameraReplacementShader on the parent; objects are matched to replacement
        // passes by their RenderType tag.
        CameraReplacementShader camera_replacement_shader = (CameraReplacementShader)((Component)this.transform.parent).GetComponent(typeof(CameraReplacementShader));
        this.m_shadow_camera.RenderWithShader(camera_replacement_shader.replacement_shader, "RenderType");
    
		return;
	}

	public virtual void LateUpdate()
	{
		if (!((bool)(UnityEngine.Object)this.m_shadow_camera))
		{
			return;
		}
		if (!((bool)(UnityEngine.Object)this.m_shadow_map_rt))
		{
			// The render texture is recreated here whenever it is missing, such as after OnDisable
			// or on first use.
			this.CreateShadowMapRenderTexture();
		}
		// Scale 0.5 and offset 0.5 on x, y and z map clip space -1..1 to texture space 0..1: clip
		// x -1 gives u 0 and clip x 1 gives u 1.
		this.texMatrix = Matrix4x4.identity;
        this.texMatrix[0,0] = 0.5f;
        this.texMatrix[1,1] = 0.5f;
        this.texMatrix[2,2] = 0.5f;
        this.texMatrix[0,3] = 0.5f;
        this.texMatrix[1,3] = 0.5f;
        this.texMatrix[2,3] = 0.5f;
		// Applied right to left: world to camera, then projection, then the bias, so a world
		// position goes straight to shadow map coordinates.
		Matrix4x4 _cam_matrix = this.texMatrix*this.m_shadow_camera.projectionMatrix*this.m_shadow_camera.worldToCameraMatrix;
		
		Shader.SetGlobalColor("_ShadowColorGlobalLANVORA", this.clouds_shadow_color);
		Shader.SetGlobalTexture("_ShadowTextureGlobalLANVORA", this.m_shadow_map_rt);
		Shader.SetGlobalMatrix("_ShadowMatrixGlobalLANVORA", _cam_matrix);
		
		if (this.use_clouds)
		{
			Shader.SetGlobalColor("_CloudShadowColorGlogal", this.clouds_shadow_color);
			Shader.SetGlobalTexture("_CloudTex", this.m_shadow_map_rt);
			Shader.SetGlobalMatrix("_CloudProjectionMatrix", _cam_matrix);
		}
		return;
	}
	
	public virtual void OnSetUseCloudsTrue()
	{
		this.use_clouds = true;
		return;
	}
	
	public virtual void OnSetUseCloudsTrueSmooth()
	{
		// Does nothing when no RenderSettingsMy instance exists.
		if ((bool)(UnityEngine.Object)RenderSettingsMy.s_instance)
		{
			this.StartCoroutine_Auto(this.OnSetUseCloudsTrueSmoothCR());
		}
		return;
	}
	
	private IEnumerator OnSetUseCloudsTrueSmoothCR()
	{	
		Color start_color;

		float timer = 2f;
		start_color = RenderSettingsMy.s_instance.clouds_shadow_color;
		while (timer > 0f)
		{
			timer -= Time.deltaTime;
			// The lerp weight timer * 0.5 falls from about 1 (the stored colour) to 0 (white) over
			// two seconds; use_clouds is set only once the fade ends.
			RenderSettingsMy.s_instance.clouds_shadow_color = Color.Lerp(Color.white, start_color, timer * 0.5f);
			yield return null;
		}
		RenderSettingsMy.s_instance.clouds_shadow_color = Color.white;
		this.use_clouds = true;
		yield break;
	}
	
	public virtual void OnSetUseCloudsFalse()
	{
		this.use_clouds = false;
		return;
	}
	
}
