/*
 * Pairs a texture with a mip map flag that defaults to true.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureCompressionInfo {
	public Texture m_texture;
	public bool m_mip_map = true;
}
