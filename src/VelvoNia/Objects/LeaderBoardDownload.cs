using Parse;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.Objects
{
	public partial class LeaderBoard
	{
		/// <summary>
		/// Fills Players with the best score_type scores of this board's players: the top_count
		/// places, then the player's own place with before_player and after_player places around it.
		/// </summary>
		public IEnumerator DownloadLeaderBoard()
		{
			return DownloadScores(ParseObject.GetQuery("GameScore_Android").WhereEqualTo("score_type", score_type.ToString()));
		}

		/// <summary>
		/// As DownloadLeaderBoard, for the scores of event_id; outside Friends, only those in the
		/// player's league for the event.
		/// </summary>
		public IEnumerator DownloadEventLeaderBoard()
		{
			ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore_Android")
				.WhereEqualTo("score_type", ScoreTypes.Events.ToString())
				.WhereEqualTo("event_id", event_id);
			if (leaderboard_type != LeaderboardTypes.Friends)
				query = query.WhereEqualTo("league", ScorePrefs.GetLeague(event_id));
			return DownloadScores(query);
		}

		private IEnumerator DownloadScores(ParseQuery<ParseObject> query)
		{
			Downloading = true;
			ParseQuery<ParseObject> players = ParseObject.GetQuery("PlayerInfo_Android");
			if (leaderboard_type == LeaderboardTypes.Local)
				query = query.WhereMatchesQuery("playerInfo", players.WhereEqualTo("country", GlobalEx.player.CountryCode));
			else if (leaderboard_type == LeaderboardTypes.Friends)
			{
				List<string> ids = GlobalEx.Friends == null ? new List<string>() : GlobalEx.Friends.Select(f => f.ID).ToList();
				ids.Add(player_id);
				query = query.WhereMatchesQuery("playerInfo", players.WhereContainedIn("player_id", ids));
			}

			// All the rows, a page at a time, best first; then one place per player, at the best score.
			List<DBObject> scores = new List<DBObject>();
			List<DBObject> page;
			do
			{
				page = null;
				ParseDBAdapter.GetAllDBObjects(query.OrderByDescending("score_value").Skip(scores.Count).Limit(1000), result => page = result, 2);
				while (page == null) yield return null;
				scores.AddRange(page);
			} while (page.Count == 1000);
			scores = scores.Where(row => PlayerObjectId(row) != null).GroupBy(PlayerObjectId).Select(g => g.First()).ToList();

			int ownPlace = scores.FindIndex(row => PlayerObjectId(row) == GlobalEx.player.ObjectId);
			List<int> places = Enumerable.Range(0, scores.Count)
				.Where(i => i < top_count || (ownPlace >= 0 && i >= ownPlace - before_player && i <= ownPlace + after_player)).ToList();

			List<DBObject> infos = null;
			players = players.WhereContainedIn("objectId", places.Select(i => PlayerObjectId(scores[i])).ToList());
			ParseDBAdapter.GetAllDBObjects(players, result => infos = result, 2);
			while (infos == null) yield return null;

			List<LeaderBoardPlayerInfo> list = new List<LeaderBoardPlayerInfo>();
			foreach (int i in places)
			{
				DBObject info = infos.FirstOrDefault(row => row["objectId"].ToString() == PlayerObjectId(scores[i]));
				if (info != null)
					list.Add(new LeaderBoardPlayerInfo(info, int.Parse(scores[i]["score_value"].ToString()), i + 1));
			}
			Players = list;
		}

		private static string PlayerObjectId(DBObject scoreRow)
		{
			object pointer;
			scoreRow.TryGetValue("playerInfo", out pointer);
			return pointer is ParseObject ? ((ParseObject)pointer).ObjectId : null;
		}
	}
}
