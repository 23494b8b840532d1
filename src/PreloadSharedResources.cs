/*
 * Keeps one deactivated GameObject holding these asset references alive across scene loads; any
 * later copy destroys itself in Awake.
 */
using UnityEngine;

[System.Serializable]
public class PreloadSharedResources : MonoBehaviour
{
	public GUISkin		gui_skin;
	public Texture[]	textures;
	public AudioClip[]	sounds;
	public Material[]	materials_load;

	[System.NonSerialized]
	private static GameObject s_undestroyable_instance = null;

	public virtual void Awake()
	{
		// The first instance to wake becomes the kept one.
		if( s_undestroyable_instance && s_undestroyable_instance != gameObject)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);

			s_undestroyable_instance = gameObject;

			s_undestroyable_instance.SetActive(false);

		}
	}

}
