/*
 * Before the camera renders, draws a user-assigned render_texture through pass 0 of a shader
 * material, unless the global quality setting has bloom turned off. Start checks that setting,
 * then finds the shader, checks support and creates the material, in that order. OnPreRender binds
 * render_texture as _Blur and blits it with a null destination.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Mobile Doodle Lanvora")]
[RequireComponent(typeof(Camera))]
[System.Serializable]
public class MobileDoodleLanvora : MonoBehaviour
{
	[Range(0.0f, 1.5f)]
	public float threshhold = 0.25f;	
	[Range(0.0f, 2.5f)]
	public float intensity = 0.75f;
	public Shader bloomShader;
	/// <summary>
	/// When left null, OnPreRender draws nothing.
	/// </summary>
	public RenderTexture render_texture = null;
		
	private Material apply;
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
		if (!bloomShader) bloomShader = Shader.Find("Hidden/MobileDoodleLanvora");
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
		// bloomShader must already be set, which is why Start runs FindShaders before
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
	
	public virtual void OnPreRender() {
		// apply is null when Start returned early or OnDisable destroyed it, and in either case
		// nothing is drawn.
		if (!apply)
			return;

		if (render_texture)
		{
			apply.SetTexture ("_Blur", render_texture);
			Graphics.Blit (render_texture, null, apply, 0);
		}
	}
}
