/*
 * On Awake, writes each listed texture's mip map bias. In the Windows editor this happens only
 * when globals.s_mip_map_bias_enabled_in_editor is set.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TextureMipMap : MonoBehaviour {
	public MipMapBiasInfo[] mip_map_bias;
	public virtual void Awake() {
		if (Application.platform == RuntimePlatform.WindowsEditor && !globals.s_mip_map_bias_enabled_in_editor) {
			return;
		}
		ApplyMipMapBias();
	}
	public virtual void ApplyMipMapBias() {
		int loop_to = System.Linq.Enumerable.Count(mip_map_bias) - 1;
		for (int i = 0; i <= loop_to; i++) {
			// Entries with no texture assigned are skipped.
			if (!!mip_map_bias[i].m_texture) {
				mip_map_bias[i].m_texture.mipMapBias = mip_map_bias[i].m_mip_map_bias;
			}
		}
	}
}
