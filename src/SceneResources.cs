/*
 * Holds private arrays for textures, meshes and audio clips plus a static instance slot; the
 * static release and collect methods and the internal collector have empty bodies.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class SceneResources : MonoBehaviour
{
	private Texture[] m_loaded_textures;

	private Mesh[] m_loaded_meshes;

	private AudioClip[] m_loaded_audio;

	[NonSerialized()]
	private static SceneResources s_instance;

	public static void ReleaseResources()
	{
	}

	public static void CollectResources()
	{
	}

	public virtual void CollectResourcesInternal()
	{
	}

	public virtual void Main()
	{
	}
}
