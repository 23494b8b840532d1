/*
 * Pairs a texture with the mip map bias that TextureMipMap assigns.
 */
using System;
using UnityEngine;

[Serializable]
public class MipMapBiasInfo {
	public Texture m_texture;
	public float m_mip_map_bias;
}
