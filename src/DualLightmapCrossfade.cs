/*
 * Runs in edit mode too and sets global shader values every frame. These are a randomly wandering
 * crossfade value clamped to the intensity range, a scrolling noise UV offset, and two global
 * textures. Start turns off all children while keeping this object active, then writes a doubled
 * colour into each listed material.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class DualLightmapCrossfade : MonoBehaviour {
	public float min_intensity = 0f;
	public float max_intensity = 1f;
	public float cross_fade_speed = 1f;
	public float u_shift = 1f;
	public float v_shift = 1f;
	public Texture2D noise_texture;
	public float debug_intensity = 1f;
	public float debug_u = 0f;
	public float debug_v = 0f;
	public Texture crossfade_texture;
	public Material[] materials_list;

	private Vector2 m_uv = Vector2.zero;
	private float m_cross_fade = 0f;


	public virtual void Start() {
		// Turning the whole hierarchy off and then only this object back on leaves every child
		// inactive.
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
		
		PrepareMaterials ();
	}

	public virtual void PrepareMaterials() {
		for (int i = 0; i < materials_list.Length; ++i) {
			Color color = materials_list[i].GetColor("_Color");
			float alpha = color.a;
			// Doubles RGB and keeps alpha, e.g. (0.4,0.3,0.2,0.5) becomes (0.8,0.6,0.4,0.5).
			color*=2;
			color.a = alpha;
			materials_list[i].SetVector("_ColorDouble", color);
		}
	}
	public virtual void Update () {
		// Random targets reach 1 past each end of the range, so after the clamp the value often
		// rests at min or max; cross_fade_speed * deltaTime is the SmoothStep factor.
		m_cross_fade = Mathf.SmoothStep(m_cross_fade, UnityEngine.Random.Range(min_intensity-1f, max_intensity+1f), cross_fade_speed*Time.deltaTime);
		Shader.SetGlobalFloat("_LM_Dual_Crossfade", Mathf.Clamp(m_cross_fade, min_intensity, max_intensity));
		
		// Wraps each coordinate into [0,1) so the offset scrolls without growing.
		m_uv.x = Mathf.Repeat(m_uv.x + Time.deltaTime*u_shift, 1f);
		m_uv.y = Mathf.Repeat(m_uv.y + Time.deltaTime*v_shift, 1f);
		Shader.SetGlobalVector("_FlamesNoiseUVGlobal", m_uv);
		Shader.SetGlobalTexture("_FlameNoiseTexGlobal", noise_texture);
		Shader.SetGlobalTexture("_LM_Dual_Crossfade_Texture", crossfade_texture);
	}
	
	public virtual void Main() {}
}
