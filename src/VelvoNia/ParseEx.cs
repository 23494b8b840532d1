/*
 * Keeps one ParseEx alive across scene loads; any later copy destroys its own game object in
 * Awake.
 */
using UnityEngine;
using VelvoNia.Wrappers;
using Parse;
using VelvoNia.Objects;
using VelvoNia.Helpers;

namespace VelvoNia {
	public class ParseEx : MonoBehaviour {
		public ParseEx() {
		}

		private static ParseEx s_instance = null;


		public void Awake() 
		{
			if (s_instance)
			{
				Destroy(gameObject);
			}
			else
			{
				s_instance = this;
				DontDestroyOnLoad(gameObject);
			}
		}
	}
}
