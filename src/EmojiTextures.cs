/*
 * Unity component that holds a UITexture prefab, a string list and a texture dictionary keyed by
 * string.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmojiTextures: MonoBehaviour
{

    public UITexture TexturePref;
	public List<string> list;         


	public Dictionary<string, Texture> textures {
		get;set;
	}
}
