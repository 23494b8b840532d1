// Stand-in for Google Play Games' PlayGamesPlatform and PlayGamesLocalUser (the plug-in is not here): a sign-in service
// that signs in the account the device names (the start's --google-play ID, with its friends from --friends ID,ID), and
// nobody when it names none. The account's id is also its name; there is no picture.
using System;
using System.Collections;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	// A player of the service: the signed-in account's friend.
	public class PlayGamesUserProfile : IUserProfile
	{
		readonly string m_id;

		public PlayGamesUserProfile(string id)
		{
			m_id = id;
		}

		public string userName { get { return m_id; } }
		public string id { get { return m_id; } }
		public Texture2D image { get { return null; } }
	}

	public class PlayGamesLocalUser : ILocalUser
	{
		// The account signed in on the device and its friends' ids; null: no account.
		public static string s_account_id;
		public static string[] s_friend_ids = new string[0];

		bool m_authenticated;
		IUserProfile[] m_friends = new IUserProfile[0];

		public bool authenticated { get { return m_authenticated && s_account_id != null; } }
		public string userName { get { return authenticated ? s_account_id : string.Empty; } }
		public string id { get { return authenticated ? s_account_id : string.Empty; } }
		public Texture2D image { get { return null; } }
		public IUserProfile[] friends { get { return m_friends; } }

		public void Authenticate(Action<bool> callback)
		{
			m_authenticated = s_account_id != null;
			if (callback != null)
				callback(m_authenticated);
		}

		public void LoadFriends(Action<bool> callback)
		{
			m_friends = authenticated ? Array.ConvertAll(s_friend_ids, f => (IUserProfile)new PlayGamesUserProfile(f)) : new IUserProfile[0];
			if (callback != null)
				callback(authenticated);
		}

		// Loads the signed-in player's picture; the accounts here have none.
		public IEnumerator LoadImage()
		{
			yield break;
		}
	}

	public class PlayGamesPlatform : SignedOutPlatform
	{
		static PlayGamesPlatform s_instance;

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
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}
	}
}
