using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Objects;
using VelvoNia.Wrappers;

namespace VelvoNia
{
	/// <summary>
	/// The social layer's shared state: the player, the social services and the friend lists.
	/// </summary>
	public static class GlobalEx
	{
		public static SocialPlayerInfo player;
		public static SocialWrapper socialWrapper;
		public static FacebookWrapper facebook;
		public static List<SocialPlayerInfo> Friends;
		public static List<SocialPlayerInfo> FriendsNotPlayers;
		public static Dictionary<string, ScoreList> FriendsScore;
		public static List<string> UnreadedChatMessagesSenders = new List<string>();
		// True until SocialEx's first start is through.
		public static bool isGameJustStarted = true;
		public static string currentCountry;
		public static string gameVersion = Application.version;
		public static bool s_debug = false;

		public static bool HasFacebook()
		{
			return facebook != null;
		}
	}
}
