/*
 * Holds an inspector-set array of TextureCompressionInfo entries and has no behaviour of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class TextureCompressionList : MonoBehaviour {
	public TextureCompressionInfo[] texture_compression;
}
