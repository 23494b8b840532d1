// Stand-in for Google Play Games' PlayGamesPlatform and PlayGamesLocalUser (the plug-in is not here): a sign-in service whose user is not signed in.
using System.Collections;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesLocalUser : SignedOutUser
	{
		// Loads the signed-in player's picture; with nobody signed in there is none to load.
		public IEnumerator LoadImage()
		{
			yield break;
		}
	}

	public class PlayGamesPlatform : SignedOutPlatform
	{
		static PlayGamesPlatform s_instance;
		static PlayGamesClientConfiguration s_configuration;

		public static bool DebugLogEnabled;

		PlayGamesPlatform() : base(new PlayGamesLocalUser())
		{
		}

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = new PlayGamesPlatform();
				return s_instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_configuration = configuration;
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}
	}
}
