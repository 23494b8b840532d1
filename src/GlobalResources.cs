/*
 * Lazily creates one persistent GlobalResources object and, when CollectResources is called,
 * stores in it every Shader that Resources.FindObjectsOfTypeAll returns.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalResources : MonoBehaviour
{
	private Shader[] m_loaded_shaders;
	[NonSerialized]
	private static GlobalResources s_instance;
	public static GlobalResources GetInstance()
	{
		if ( s_instance == null )
		{
			// DontDestroyOnLoad keeps this object across scene loads, so later calls reuse the
			// same instance.
			GameObject go = new GameObject( "zzz_GlobalResources" );
			s_instance = go.AddComponent( typeof( GlobalResources ) ) as GlobalResources;
			DontDestroyOnLoad( go );
		}
		return s_instance;
	}
	private void CollectResourcesInternal()
	{
		// Each call replaces the previous array with a fresh search.
		m_loaded_shaders = Resources.FindObjectsOfTypeAll( typeof( Shader ) ) as Shader[];
	}
	public static void CollectResources()
	{
		GetInstance().CollectResourcesInternal();
	}
}
