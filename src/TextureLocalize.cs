/*
 * Only in the Windows editor, sets each listed material's main texture to its Chinese or original
 * texture according to globals.s_chinese_version.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class TextureLocalize : MonoBehaviour {
	public TextureLocalizeInfo[] texture_localize_list;
	public virtual void Awake() {
		if (Application.platform != RuntimePlatform.WindowsEditor) {
			return;
		}
		int loop_to = System.Linq.Enumerable.Count(texture_localize_list) - 1;
		for (int i = 0; i <= loop_to; i++) {
			// Entries without a material are skipped, and their textures stay as they were.
			if (!!texture_localize_list[i].m_material) {
				texture_localize_list[i].m_material.mainTexture = !globals.s_chinese_version ? texture_localize_list[i].m_orig_texture : texture_localize_list[i].m_chinese_texture;
			}
		}
	}
}
