/*
 * Each time the page is enabled, shows only the pad for the player's current league (GoldLeaguePad
 * for 1, SilverLeaguePad for 2, BronzeLeaguePad for 3). It shows the silver or gold label only
 * when that league differs from the one stored under "last_league".
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.UIParts
{
	public class GuiRankUpPage : MonoBehaviour 
	{
		public Transform BronzeLeaguePad;
		public Transform SilverLeaguePad;
		public Transform GoldLeaguePad;

		public Transform SilverLabel;
		public Transform GoldLabel;

		void OnEnable()
		{
			if(GoldLeaguePad)
			{
				NGUITools.SetActive(GoldLeaguePad.gameObject, SocialEx.GetPlayerLeague() == 1);
			}

			if(SilverLeaguePad)
			{
				NGUITools.SetActive(SilverLeaguePad.gameObject, SocialEx.GetPlayerLeague() == 2);
			}

			if(BronzeLeaguePad)
			{
				NGUITools.SetActive(BronzeLeaguePad.gameObject, SocialEx.GetPlayerLeague() == 3);
			}

			if(SilverLabel)
			{
				// With no stored value the default 3 applies, so a player in league 2 sees the
				// label unless 2 is already stored.
				NGUITools.SetActive(SilverLabel.gameObject, SocialEx.GetPlayerLeague() == 2 && SocialEx.GetPlayerLeague() != ObscuredPrefs.GetInt("last_league", 3));
			}

			if(GoldLabel)
			{
				NGUITools.SetActive(GoldLabel.gameObject, SocialEx.GetPlayerLeague() == 1 && SocialEx.GetPlayerLeague() != ObscuredPrefs.GetInt("last_league", 3));
			}
		}
	}
}
