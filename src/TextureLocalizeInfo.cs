/*
 * Gives one material a choice between its original texture and its Chinese texture.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureLocalizeInfo {
	public Material m_material;
	public Texture m_orig_texture;
	public Texture m_chinese_texture;
}
