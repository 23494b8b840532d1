/*
 * Unity component holding references to a counter's sprite and label.
 */
using UnityEngine;

namespace VelvoNia.Objects
{
	public class ChallengesCounter : MonoBehaviour 
	{
		public UISprite counter_sprite;
		public UILabel counter_label;

	}
}
