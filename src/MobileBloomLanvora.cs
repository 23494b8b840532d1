/*
 * Applies a bloom image effect to the camera output at quarter resolution, unless a global quality
 * setting has bloom turned off. Start runs its setup in a fixed order: it checks that setting,
 * then finds the shader, checks platform support and builds the material. CheckSupport relies on
 * FindShaders having set bloomShader first. Each frame, OnRenderImage runs shader pass 1 from the
 * source into one quarter-size texture and pass 2 from that into a second. Pass 0 then draws the
 * source to the destination with the second texture bound as _Bloom.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Mobile Bloom")]
[RequireComponent(typeof(Camera))]
[System.Serializable]
public class MobileBloomLanvora : MonoBehaviour
{
	[Range(0.0f, 1.5f)]
	public float threshhold = 0.25f;	
	[Range(0.0f, 2.5f)]
	public float intensity = 0.75f;
	public Shader bloomShader;
		
	private Material apply;
	/// <summary>
	/// Falls back to ARGB32, and CheckSupport switches it to ARGBHalf when the platform supports
	/// that format.
	/// </summary>
	private RenderTextureFormat rtFormat = RenderTextureFormat.ARGB32;
	
	public virtual void Start()
	{
		if (RenderSettingsMy.s_instance!=null && RenderSettingsMy.s_instance.GetQualityInfo()!=null)
		{
			if (!RenderSettingsMy.s_instance.GetQualityInfo().use_bloom)
			{
				enabled = false;
				return;
			}
		}
			
		FindShaders ();
		CheckSupport ();
		CreateMaterials ();
	}

	// Called when start
	public virtual void FindShaders () {
		if (!bloomShader) bloomShader = Shader.Find("Hidden/MobileBloomLanvora");
	}
	
	// Called when start
	public virtual void CreateMaterials () {
		if (!apply)
		{
			apply = new Material(bloomShader);
			apply.hideFlags = HideFlags.DontSave;
		}
	}
	
	public virtual bool Supported () {
		bool yes = SystemInfo.supportsImageEffects;
		if (yes) yes = SystemInfo.supportsRenderTextures;
		// bloomShader must already be set, which is why Start calls FindShaders before
		// CheckSupport.
		if (yes) yes = bloomShader.isSupported;
		return yes;
	}
	
	public virtual bool CheckSupport () {
		if (!Supported ()) {
			enabled = false;
			return false;
		}

		rtFormat = SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf) ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.ARGB32;
		return true;
	}	

	public virtual void OnDisable () {
		if (apply) {
			DestroyImmediate(apply);
			apply = null;
		}
	}
	
	public virtual void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// The quality setting is checked again every frame, so switching bloom off at runtime
		// disables the component on its next render.
		if (RenderSettingsMy.s_instance!=null && RenderSettingsMy.s_instance.GetQualityInfo()!=null)
		{
			if (!RenderSettingsMy.s_instance.GetQualityInfo().use_bloom)
			{
				enabled = false;
				return;
			}
		}

		if (!enabled)
			return;
		
		if (!apply)
			return;
		
		// Integer division, so a 1920x1080 source gives 480x270 intermediate textures.
		int w = source.width/4;
		int h = source.height/4;	
		
		RenderTexture v0 = RenderTexture.GetTemporary(w, h, 0, rtFormat);
		RenderTexture v1 = RenderTexture.GetTemporary(w, h, 0, rtFormat);
		
		// threshhold and intensity travel to the shader in the z and w components of _Parameter.
		apply.SetVector ("_Parameter", new Vector4 (1.0f, 0.0f, threshhold, intensity));
		Graphics.Blit (source, v0, apply, 1);	
		
		Graphics.Blit (v0, v1, apply, 2);
		
		apply.SetTexture ("_Bloom", v1);
		Graphics.Blit (source, destination, apply, 0);

		// Both temporaries are released after the final blit, so none are held between frames.
		RenderTexture.ReleaseTemporary (v0);
		RenderTexture.ReleaseTemporary (v1);
	}
}
