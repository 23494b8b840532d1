using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Parse;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using Logger = VelvoNia.Helpers.Logger;

namespace VelvoNia.Wrappers
{
	/// <summary>
	/// Reads and writes the social layer's tables on the Parse backend. Every member calls its
	/// callback exactly once: with the result, or with null, an empty list, 0 or false when
	/// nothing is found or the call fails. The calls wait for their tasks, so callbacks run on the
	/// calling thread.
	/// </summary>
	public static class ParseDBAdapter
	{
		// No table is named for cheat reports in the code; they go to this one.
		private const string CheatingTable = "Cheating";
		private const int MaxRows = 1000;
		private const int ChatPageSize = 20;

		#region server calls

		/// <summary>
		/// Runs the call, again up to retries times while it fails, and gives its result.
		/// </summary>
		private static bool TryRun<T>(Func<Task<T>> call, int retries, string what, out T result)
		{
			for (int attempt = 0; ; attempt++)
			{
				try
				{
					Task<T> task = call();
					task.Wait();
					result = task.Result;
					return true;
				}
				catch (Exception e)
				{
					if (attempt >= retries)
					{
						LogFailure(what, e);
						result = default(T);
						return false;
					}
				}
			}
		}

		private static void LogFailure(string what, Exception e)
		{
			while (e is AggregateException && e.InnerException != null)
				e = e.InnerException;
			Logger.LogInfo("ParseDBAdapter." + what + " failed: " + e.Message);
		}

		private static bool IsReserved(string key)
		{
			return key == "objectId" || key == "createdAt" || key == "updatedAt";
		}

		/// <summary>
		/// Sets the values (not objectId or the times) on the row and saves it.
		/// </summary>
		private static bool Write(ParseObject row, IDictionary<string, object> values, string what)
		{
			try
			{
				if (values != null)
				{
					foreach (KeyValuePair<string, object> pair in values)
					{
						if (!IsReserved(pair.Key))
							row[pair.Key] = pair.Value;
					}
				}
				row.SaveAsync().Wait();
				return true;
			}
			catch (Exception e)
			{
				LogFailure(what, e);
				return false;
			}
		}

		private static bool Delete(ParseObject row, string what)
		{
			try
			{
				row.DeleteAsync().Wait();
				return true;
			}
			catch (Exception e)
			{
				LogFailure(what, e);
				return false;
			}
		}

		private static ParseObject First(ParseQuery<ParseObject> query, int retries, string what, out bool ok)
		{
			ParseObject row;
			ok = TryRun(() => query.FirstOrDefaultAsync(), retries, what, out row);
			return row;
		}

		private static ParseObject First(ParseQuery<ParseObject> query, string what)
		{
			bool ok;
			return First(query, 0, what, out ok);
		}

		private static List<ParseObject> Find(ParseQuery<ParseObject> query, int retries, string what)
		{
			IEnumerable<ParseObject> rows;
			if (!TryRun(() => query.FindAsync(), retries, what, out rows) || rows == null)
				return new List<ParseObject>();
			return rows.ToList();
		}

		/// <summary>
		/// The row's values and its objectId; with times also createdAt and updatedAt.
		/// </summary>
		private static DBObject ToDBObject(ParseObject row, bool withTimes)
		{
			DBObject dbObject = new DBObject();
			foreach (string key in row.Keys)
				dbObject[key] = row[key];
			dbObject["objectId"] = row.ObjectId;
			if (withTimes)
			{
				if (row.CreatedAt.HasValue)
					dbObject["createdAt"] = row.CreatedAt.Value;
				if (row.UpdatedAt.HasValue)
					dbObject["updatedAt"] = row.UpdatedAt.Value;
			}
			return dbObject;
		}

		private static string CurrentPlayerId
		{
			get { return GlobalEx.player != null ? GlobalEx.player.ID : null; }
		}

		#endregion

		#region generic rows

		public static void GetDBObject(ParseQuery<ParseObject> query, Action<DBObject> callback, int retries = 0)
		{
			bool ok;
			ParseObject row = First(query, retries, "GetDBObject", out ok);
			callback(row == null ? null : ToDBObject(row, false));
		}

		public static void GetAllDBObjects(ParseQuery<ParseObject> query, Action<List<DBObject>> callback, int retries = 0)
		{
			callback(Find(query, retries, "GetAllDBObjects").Select(row => ToDBObject(row, false)).ToList());
		}

		/// <summary>
		/// As GetAllDBObjects, with createdAt and updatedAt in each row.
		/// </summary>
		public static void GetAllDBObjectsWithDbTimes(ParseQuery<ParseObject> query, Action<List<DBObject>> callback, int retries = 0)
		{
			callback(Find(query, retries, "GetAllDBObjectsWithDbTimes").Select(row => ToDBObject(row, true)).ToList());
		}

		public static void GetDBObjectsCount(ParseQuery<ParseObject> query, Action<int> callback, int retries = 0)
		{
			int count;
			TryRun(() => query.CountAsync(), retries, "GetDBObjectsCount", out count);
			callback(count);
		}

		/// <summary>
		/// Inserts a new row; an objectId in the object is not sent.
		/// </summary>
		public static void InsertDBObject(string tableName, DBObject dbObject, Action<bool> callback)
		{
			callback(Write(new ParseObject(tableName), dbObject, "InsertDBObject"));
		}

		public static void InsertDBObjectWithIdRes(string uniqueKey, string tableName, DBObject dbObject, Action<string> callback)
		{
			InsertDBObjectWithIdRes(new List<string> { uniqueKey }, tableName, dbObject, callback);
		}

		/// <summary>
		/// Inserts the row, or updates the row that already holds the same values under the unique
		/// keys (a key missing from the object matches rows without it), and answers the row's
		/// objectId, or null when the write fails.
		/// </summary>
		public static void InsertDBObjectWithIdRes(List<string> uniqueKeys, string tableName, DBObject dbObject, Action<string> callback)
		{
			ParseQuery<ParseObject> query = ParseObject.GetQuery(tableName);
			foreach (string key in uniqueKeys)
			{
				object value;
				dbObject.TryGetValue(key, out value);
				query = query.WhereEqualTo(key, value);
			}

			bool ok;
			ParseObject row = First(query.OrderByDescending("updatedAt"), 0, "InsertDBObjectWithIdRes", out ok);
			if (ok && row == null)
				row = new ParseObject(tableName);

			string objectId = null;
			if (ok && Write(row, dbObject, "InsertDBObjectWithIdRes"))
				objectId = row.ObjectId;
			callback(objectId);
		}

		/// <summary>
		/// Writes the object's values into the row named by its "objectId".
		/// </summary>
		public static void UpdateDBObject(string tableName, DBObject dbObject, Action<bool> callback)
		{
			object objectId;
			bool res = false;
			if (dbObject.TryGetValue("objectId", out objectId) && objectId != null && objectId.ToString() != string.Empty)
				res = Write(ParseObject.CreateWithoutData(tableName, objectId.ToString()), dbObject, "UpdateDBObject");
			callback(res);
		}

		public static void DeleteDBObject(string tableName, string objectId, Action<bool> callback)
		{
			bool res = false;
			if (!string.IsNullOrEmpty(objectId))
				res = Delete(ParseObject.CreateWithoutData(tableName, objectId), "DeleteDBObject");
			callback(res);
		}

		/// <summary>
		/// Removes the named columns from the row the object names by "objectId" (or else by
		/// "player_id"). Column names are escaped as CloudList.SaveItemsToDB writes them.
		/// </summary>
		public static void DeleteColumsInDBObject(string tableName, List<string> columnNames, DBObject dbObject, Action<bool> callback)
		{
			bool res = false;
			object value;
			string objectId = null;
			if (dbObject.TryGetValue("objectId", out value) && value != null)
				objectId = value.ToString();
			if (string.IsNullOrEmpty(objectId) && dbObject.TryGetValue("player_id", out value) && value != null)
			{
				ParseObject found = First(ParseObject.GetQuery(tableName).WhereEqualTo("player_id", value.ToString()).OrderByDescending("updatedAt"), "DeleteColumsInDBObject");
				if (found != null)
					objectId = found.ObjectId;
			}

			if (!string.IsNullOrEmpty(objectId))
			{
				ParseObject row = ParseObject.CreateWithoutData(tableName, objectId);
				foreach (string column in columnNames)
				{
					string name = column.Replace("-", "_a__b_").Replace(" ", "_c__d_");
					if (!IsReserved(name))
						row.Remove(name);
				}
				res = Write(row, null, "DeleteColumsInDBObject");
			}
			callback(res);
		}

		#endregion

		#region players and photos

		private static SocialPlayerInfo ToPlayerInfo(ParseObject row)
		{
			if (row == null)
				return null;
			try
			{
				return new SocialPlayerInfo(ToDBObject(row, false));
			}
			catch (Exception e)
			{
				LogFailure("ToPlayerInfo", e);
				return null;
			}
		}

		private static ParseQuery<ParseObject> PlayerQuery(string playerId)
		{
			return ParseObject.GetQuery(DBTableName.PlayerInfo).WhereEqualTo("player_id", playerId);
		}

		public static void GetPlayerInfo(string playerId, Action<SocialPlayerInfo> callback)
		{
			SocialPlayerInfo player = null;
			if (!string.IsNullOrEmpty(playerId))
				player = ToPlayerInfo(First(PlayerQuery(playerId).OrderByDescending("updatedAt"), "GetPlayerInfo"));
			callback(player);
		}

		public static void GetPlayerInfoBySocialID(SocialTypes socialType, string socialId, Action<SocialPlayerInfo> callback)
		{
			SocialPlayerInfo player = null;
			if (socialType != null && !string.IsNullOrEmpty(socialId))
			{
				ParseQuery<ParseObject> query = ParseObject.GetQuery(DBTableName.PlayerInfo).WhereEqualTo(socialType.ToString(), socialId);
				player = ToPlayerInfo(First(query.OrderByDescending("updatedAt"), "GetPlayerInfoBySocialID"));
			}
			callback(player);
		}

		/// <summary>
		/// Updates the player's row (found by ObjectId, else by player_id) or inserts one, and
		/// answers its objectId, or null when the write fails.
		/// </summary>
		public static void SavePlayerInfo(SocialPlayerInfo player, Action<string> callback)
		{
			bool ok = true;
			ParseObject row = null;
			if (!string.IsNullOrEmpty(player.ObjectId))
				row = First(ParseObject.GetQuery(DBTableName.PlayerInfo).WhereEqualTo("objectId", player.ObjectId), 0, "SavePlayerInfo", out ok);
			if (ok && row == null && !string.IsNullOrEmpty(player.ID))
				row = First(PlayerQuery(player.ID).OrderByDescending("updatedAt"), 0, "SavePlayerInfo", out ok);
			if (ok && row == null)
				row = new ParseObject(DBTableName.PlayerInfo);

			string objectId = null;
			if (ok && Write(row, new DBObject(player), "SavePlayerInfo"))
				objectId = row.ObjectId;
			callback(objectId);
		}

		/// <summary>
		/// Stores the photo as JPG bytes under the player's PhotoID, giving the player a new
		/// PhotoID when it has none. The caller raises PhotoVersion on success.
		/// </summary>
		public static void SavePlayerPhoto(SocialPlayerInfo player, Texture2D photo, Action<bool> callback)
		{
			bool res = false;
			byte[] bytes = null;
			try
			{
				if (photo != null)
					bytes = photo.EncodeToJPG();
			}
			catch (Exception e)
			{
				LogFailure("SavePlayerPhoto", e);
			}

			if (bytes != null)
			{
				if (string.IsNullOrEmpty(player.PhotoID))
					player.PhotoID = GuidMaker.GetUniqueID();

				bool ok;
				ParseObject row = First(ParseObject.GetQuery(DBTableName.PlayerPhoto).WhereEqualTo("photo_id", player.PhotoID), 0, "SavePlayerPhoto", out ok);
				if (ok)
				{
					if (row == null)
						row = new ParseObject(DBTableName.PlayerPhoto);
					Dictionary<string, object> values = new Dictionary<string, object>();
					values["photo_id"] = player.PhotoID;
					values["player_id"] = player.ID;
					values["photo"] = bytes;
					res = Write(row, values, "SavePlayerPhoto");
				}
			}
			callback(res);
		}

		/// <summary>
		/// The photo's bytes, or null when there is no photo under that id.
		/// </summary>
		public static void GetPlayerPhoto(string photoId, Action<byte[]> callback)
		{
			byte[] bytes = null;
			if (!string.IsNullOrEmpty(photoId))
			{
				ParseObject row = First(ParseObject.GetQuery(DBTableName.PlayerPhoto).WhereEqualTo("photo_id", photoId).OrderByDescending("updatedAt"), "GetPlayerPhoto");
				if (row != null)
					row.TryGetValue("photo", out bytes);
			}
			callback(bytes);
		}

		public static IEnumerator DeletePhoto(string photoId)
		{
			if (!string.IsNullOrEmpty(photoId))
			{
				foreach (ParseObject row in Find(ParseObject.GetQuery(DBTableName.PlayerPhoto).WhereEqualTo("photo_id", photoId).Limit(MaxRows), 0, "DeletePhoto"))
					Delete(row, "DeletePhoto");
			}
			yield return null;
		}

		/// <summary>
		/// The players whose id of the given kind is in the list, one per player id.
		/// </summary>
		public static void GetFriendsInfoListBySocialID(SocialTypes socialType, List<string> ids, Action<List<SocialPlayerInfo>> callback)
		{
			List<SocialPlayerInfo> players = new List<SocialPlayerInfo>();
			List<string> wanted = ids == null ? new List<string>() : ids.Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
			if (socialType != null && wanted.Count > 0)
			{
				ParseQuery<ParseObject> query = ParseObject.GetQuery(DBTableName.PlayerInfo)
														.WhereContainedIn(socialType.ToString(), wanted)
														.OrderByDescending("updatedAt")
														.Limit(MaxRows);
				foreach (ParseObject row in Find(query, 0, "GetFriendsInfoListBySocialID"))
				{
					SocialPlayerInfo player = ToPlayerInfo(row);
					if (player != null && !players.Any(p => p.ID == player.ID))
						players.Add(player);
				}
			}
			callback(players);
		}

		/// <summary>
		/// The player with that social id and his scores, or null and null when there is none.
		/// </summary>
		public static void GetScoreListWithPlayerInfo(string socialId, SocialTypes socialType, Action<SocialPlayerInfo, ScoreList> callback)
		{
			SocialPlayerInfo player = null;
			GetPlayerInfoBySocialID(socialType, socialId, found => player = found);
			if (player == null || string.IsNullOrEmpty(player.ObjectId))
			{
				callback(player, null);
				return;
			}

			ScoreList scoreList = new ScoreList(true);
			bool loaded = false;
			scoreList.LoadItemsFromDB(player.ObjectId, items => {
				scoreList.Items = items;
				loaded = true;
			});
			callback(player, loaded ? scoreList : null);
		}

		private static int BestScore(ParseQuery<ParseObject> query, string what)
		{
			ParseObject row = First(query.OrderByDescending("score_value"), what);
			int score = 0;
			object value;
			if (row != null && row.TryGetValue("score_value", out value) && value != null)
				int.TryParse(value.ToString(), out score);
			return score;
		}

		private static ParseQuery<ParseObject> PlayerScoresQuery(string playerId)
		{
			return ParseObject.GetQuery(DBTableName.GameScore).WhereMatchesQuery("playerInfo", PlayerQuery(playerId));
		}

		/// <summary>
		/// The player's best stored score of that type, 0 when there is none.
		/// </summary>
		public static void GetPlayerScore(string playerId, ScoreTypes scoreType, Action<int> callback)
		{
			int score = 0;
			if (!string.IsNullOrEmpty(playerId))
				score = BestScore(PlayerScoresQuery(playerId).WhereEqualTo("score_type", scoreType.ToString()), "GetPlayerScore");
			callback(score);
		}

		public static void GetPlayerEventScore(string playerId, string eventId, Action<int> callback)
		{
			int score = 0;
			if (!string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(eventId))
			{
				ParseQuery<ParseObject> query = PlayerScoresQuery(playerId)
													.WhereEqualTo("score_type", ScoreTypes.Events.ToString())
													.WhereEqualTo("event_id", eventId);
				score = BestScore(query, "GetPlayerEventScore");
			}
			callback(score);
		}

		#endregion

		#region account merge and devices

		/// <summary>
		/// Records that the server account was merged into the local one.
		/// </summary>
		public static void SaveMergeLog(SocialPlayerInfo player, SocialPlayerInfo mergedPlayer)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			values["player_id"] = player.ID;
			values["merged_player_id"] = mergedPlayer.ID;
			values["player"] = new Dictionary<string, object>(new DBObject(player));
			values["merged_player"] = new Dictionary<string, object>(new DBObject(mergedPlayer));
			Write(new ParseObject(DBTableName.Merged), values, "SaveMergeLog");
		}

		private static void MoveToPlayer(string tableName, string key, string fromId, string toId)
		{
			foreach (ParseObject row in Find(ParseObject.GetQuery(tableName).WhereEqualTo(key, fromId).Limit(MaxRows), 0, "MergeDevicesAndChallengesAndChat"))
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				values[key] = toId;
				Write(row, values, "MergeDevicesAndChallengesAndChat");
			}
		}

		/// <summary>
		/// Moves the merged player's devices, challenges and chat messages to the player.
		/// </summary>
		public static IEnumerator MergeDevicesAndChallengesAndChat(string playerId, string mergedPlayerId)
		{
			if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(mergedPlayerId) || playerId == mergedPlayerId)
				yield break;

			MoveToPlayer(DBTableName.Devices, "player_id", mergedPlayerId, playerId);
			yield return null;
			MoveToPlayer(DBTableName.Challenges, "sender_id", mergedPlayerId, playerId);
			MoveToPlayer(DBTableName.Challenges, "recipient_id", mergedPlayerId, playerId);
			yield return null;
			MoveToPlayer(DBTableName.Chat, "sender", mergedPlayerId, playerId);
			MoveToPlayer(DBTableName.Chat, "recip", mergedPlayerId, playerId);
		}

		public static void DeleteDevicesByPlayerID(string playerId, Action<bool> callback)
		{
			bool res = false;
			if (!string.IsNullOrEmpty(playerId))
			{
				IEnumerable<ParseObject> rows;
				res = TryRun(() => ParseObject.GetQuery(DBTableName.Devices).WhereEqualTo("player_id", playerId).Limit(MaxRows).FindAsync(), 0, "DeleteDevicesByPlayerID", out rows);
				if (res)
				{
					foreach (ParseObject row in rows)
						res &= Delete(row, "DeleteDevicesByPlayerID");
				}
			}
			callback(res);
		}

		/// <summary>
		/// One row per device token, holding the player now using the device.
		/// </summary>
		public static void SaveDevice(DeviceDBO device, Action<bool> callback)
		{
			bool res = false;
			if (device != null && !string.IsNullOrEmpty(device.Device_token) && !string.IsNullOrEmpty(device.Player_id))
			{
				bool ok;
				ParseObject row = First(ParseObject.GetQuery(DBTableName.Devices).WhereEqualTo("device_token", device.Device_token), 0, "SaveDevice", out ok);
				if (ok)
				{
					if (row == null)
						row = new ParseObject(DBTableName.Devices);
					Dictionary<string, object> values = new Dictionary<string, object>();
					values["device_token"] = device.Device_token;
					values["player_id"] = device.Player_id;
					res = Write(row, values, "SaveDevice");
				}
			}
			callback(res);
		}

		public static void GetDeviceTokensByPlayerID(string playerId, Action<List<string>> callback)
		{
			List<string> tokens = new List<string>();
			if (!string.IsNullOrEmpty(playerId))
			{
				foreach (ParseObject row in Find(ParseObject.GetQuery(DBTableName.Devices).WhereEqualTo("player_id", playerId).Limit(MaxRows), 0, "GetDeviceTokensByPlayerID"))
				{
					try
					{
						string token = new DeviceDBO(ToDBObject(row, false)).Device_token;
						if (!string.IsNullOrEmpty(token) && !tokens.Contains(token))
							tokens.Add(token);
					}
					catch (Exception e)
					{
						LogFailure("GetDeviceTokensByPlayerID", e);
					}
				}
			}
			callback(tokens);
		}

		#endregion

		#region challenges

		private static ParseObject FindChallenge(string challengeId, string what, out bool ok)
		{
			ok = false;
			if (string.IsNullOrEmpty(challengeId))
				return null;
			return First(ParseObject.GetQuery(DBTableName.Challenges).WhereEqualTo("challenge_id", challengeId), 0, what, out ok);
		}

		/// <summary>
		/// Inserts the challenge under the keys ChallengeDBO(DBObject) reads.
		/// </summary>
		public static void InsertChallenge(ChallengeDBO challenge, Action<bool> callback)
		{
			DBObject values = new DBObject();
			values["challenge_id"] = challenge.ID;
			values["active"] = challenge.Active;
			values["sawResult"] = challenge.SawResult;
			values["recipSawResult"] = challenge.RecipSawResult;
			values["sender_id"] = challenge.SenderId;
			values["sender_score"] = challenge.SenderScore;
			values["recipient_id"] = challenge.RecipientId;
			values["recipient_score"] = challenge.RecipientScore;
			values["price"] = challenge.Price;
			values["event_id"] = challenge.EventId;
			values["event_name"] = challenge.EventName;
			values["sent_time"] = challenge.SentTime;
			values["finished"] = challenge.Finished;
			callback(Write(new ParseObject(DBTableName.Challenges), values, "InsertChallenge"));
		}

		/// <summary>
		/// Closes the challenge with the recipient's final score and finish time. A seen flag is
		/// only ever set, never cleared, so one side cannot undo the other's.
		/// </summary>
		public static void UpdateChallengeFinalScore(ChallengeDBO challenge, Action<bool> callback)
		{
			bool ok;
			bool res = false;
			ParseObject row = FindChallenge(challenge.ID, "UpdateChallengeFinalScore", out ok);
			if (row != null)
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				values["active"] = false;
				values["recipient_score"] = challenge.RecipientScore;
				values["finished"] = challenge.Finished;
				if (challenge.SawResult)
					values["sawResult"] = true;
				if (challenge.RecipSawResult)
					values["recipSawResult"] = true;
				res = Write(row, values, "UpdateChallengeFinalScore");
			}
			callback(res);
		}

		/// <summary>
		/// Marks the result as seen by the sender (asSender) or by the recipient.
		/// </summary>
		public static void SetChallengeAsSeen(string challengeId, bool asSender)
		{
			bool ok;
			ParseObject row = FindChallenge(challengeId, "SetChallengeAsSeen", out ok);
			if (row != null)
			{
				Dictionary<string, object> values = new Dictionary<string, object>();
				values[asSender ? "sawResult" : "recipSawResult"] = true;
				Write(row, values, "SetChallengeAsSeen");
			}
		}

		/// <summary>
		/// The newest challenges the player sent or received.
		/// </summary>
		public static void GetStandardChallenges(string playerId, Action<List<ChallengeDBO>> callback)
		{
			List<ChallengeDBO> challenges = new List<ChallengeDBO>();
			if (!string.IsNullOrEmpty(playerId))
			{
				ParseQuery<ParseObject> query = ParseQuery<ParseObject>.Or(new List<ParseQuery<ParseObject>> {
						ParseObject.GetQuery(DBTableName.Challenges).WhereEqualTo("sender_id", playerId),
						ParseObject.GetQuery(DBTableName.Challenges).WhereEqualTo("recipient_id", playerId)
					}).OrderByDescending("sent_time");
				foreach (ParseObject row in Find(query, 0, "GetStandardChallenges"))
				{
					try
					{
						challenges.Add(new ChallengeDBO(ToDBObject(row, false)));
					}
					catch (Exception e)
					{
						LogFailure("GetStandardChallenges", e);
					}
				}
			}
			callback(challenges);
		}

		/// <summary>
		/// A random other player, not among the excluded ids; localOnly keeps to the player's
		/// country. Null when there is none.
		/// </summary>
		public static void GetRandomChallengePlayer(bool localOnly, List<string> excludedIds, Action<SocialPlayerInfo> callback)
		{
			List<string> excluded = excludedIds == null ? new List<string>() : new List<string>(excludedIds);
			if (!string.IsNullOrEmpty(CurrentPlayerId))
				excluded.Add(CurrentPlayerId);

			ParseQuery<ParseObject> query = ParseObject.GetQuery(DBTableName.PlayerInfo)
													.WhereExists("player_id")
													.WhereNotContainedIn("player_id", excluded);
			if (localOnly && GlobalEx.player != null && !string.IsNullOrEmpty(GlobalEx.player.CountryCode))
				query = query.WhereEqualTo("country", GlobalEx.player.CountryCode);

			SocialPlayerInfo player = null;
			int count;
			if (TryRun(() => query.CountAsync(), 0, "GetRandomChallengePlayer", out count) && count > 0)
			{
				int skip = UnityEngine.Random.Range(0, count);
				player = ToPlayerInfo(First(query.OrderBy("player_id").Skip(skip), "GetRandomChallengePlayer"));
			}
			callback(player);
		}

		#endregion

		#region chat

		private static ParseQuery<ParseObject> ChatBetween(string playerId, string friendId)
		{
			return ParseQuery<ParseObject>.Or(new List<ParseQuery<ParseObject>> {
					ParseObject.GetQuery(DBTableName.Chat).WhereEqualTo("sender", playerId).WhereEqualTo("recip", friendId),
					ParseObject.GetQuery(DBTableName.Chat).WhereEqualTo("sender", friendId).WhereEqualTo("recip", playerId)
				});
		}

		private static List<ChatMsgDBO> ToMessages(List<ParseObject> rows)
		{
			List<ChatMsgDBO> messages = new List<ChatMsgDBO>();
			foreach (ParseObject row in rows)
			{
				try
				{
					messages.Add(new ChatMsgDBO(ToDBObject(row, true)));
				}
				catch (Exception e)
				{
					LogFailure("ChatMsgDBO", e);
				}
			}
			return messages;
		}

		private static void SetNotLast(ParseQuery<ParseObject> query, string exceptMsgId)
		{
			foreach (ParseObject row in Find(query.WhereEqualTo("last", true).Limit(MaxRows), 0, "SetNotLast"))
			{
				object msgId;
				if (exceptMsgId != null && row.TryGetValue("msg_id", out msgId) && exceptMsgId.Equals(msgId))
					continue;
				Dictionary<string, object> values = new Dictionary<string, object>();
				values["last"] = false;
				Write(row, values, "SetNotLast");
			}
		}

		/// <summary>
		/// The ids of the player's chat partners, the latest conversation first.
		/// </summary>
		public static void GetAllLastChatMessages(Action<List<string>> callback)
		{
			List<string> ids = new List<string>();
			string me = CurrentPlayerId;
			if (!string.IsNullOrEmpty(me))
			{
				ParseQuery<ParseObject> query = ParseQuery<ParseObject>.Or(new List<ParseQuery<ParseObject>> {
						ParseObject.GetQuery(DBTableName.Chat).WhereEqualTo("sender", me).WhereEqualTo("last", true),
						ParseObject.GetQuery(DBTableName.Chat).WhereEqualTo("recip", me).WhereEqualTo("last", true)
					}).OrderByDescending("createdAt").Limit(MaxRows);
				foreach (ParseObject row in Find(query, 0, "GetAllLastChatMessages"))
				{
					object sender, recip;
					row.TryGetValue("sender", out sender);
					row.TryGetValue("recip", out recip);
					string partner = me.Equals(sender) ? recip as string : sender as string;
					if (!string.IsNullOrEmpty(partner) && !ids.Contains(partner))
						ids.Add(partner);
				}
			}
			callback(ids);
		}

		/// <summary>
		/// The newest messages between the two players.
		/// </summary>
		public static void GetNewestChatMsgs(string playerId, string friendId, Action<List<ChatMsgDBO>> callback)
		{
			List<ChatMsgDBO> messages = new List<ChatMsgDBO>();
			if (!string.IsNullOrEmpty(playerId) && !string.IsNullOrEmpty(friendId))
				messages = ToMessages(Find(ChatBetween(playerId, friendId).OrderByDescending("createdAt").Limit(ChatPageSize), 0, "GetNewestChatMsgs"));
			callback(messages);
		}

		/// <summary>
		/// The newest messages between the player and the friend sent before the given time.
		/// </summary>
		public static void GetOlderChatMessages(string friendId, DateTime before, Action<List<ChatMsgDBO>> callback)
		{
			List<ChatMsgDBO> messages = new List<ChatMsgDBO>();
			string me = CurrentPlayerId;
			if (!string.IsNullOrEmpty(me) && !string.IsNullOrEmpty(friendId))
			{
				ParseQuery<ParseObject> query = ChatBetween(me, friendId).WhereLessThan("createdAt", before)
																		.OrderByDescending("createdAt")
																		.Limit(ChatPageSize);
				messages = ToMessages(Find(query, 0, "GetOlderChatMessages"));
			}
			callback(messages);
		}

		/// <summary>
		/// Inserts the message as the conversation's last one.
		/// </summary>
		public static void SendChatMessage(ChatMsgDBO message, Action<bool> callback)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			values["msg_id"] = message.ID;
			values["sender"] = message.sender;
			values["recip"] = message.recipient;
			values["msg"] = message.messageText;
			values["seen"] = false;
			values["last"] = true;
			bool res = Write(new ParseObject(DBTableName.Chat), values, "SendChatMessage");
			if (res)
				SetNotLast(ChatBetween(message.sender, message.recipient), message.ID);
			callback(res);
		}

		/// <summary>
		/// Marks the message seen on the server and, when that works, in the object too.
		/// </summary>
		public static void UpdateChatMessageAsSeen(ChatMsgDBO message, Action<bool> callback)
		{
			bool res = false;
			if (!string.IsNullOrEmpty(message.ID))
			{
				bool ok;
				ParseObject row = First(ParseObject.GetQuery(DBTableName.Chat).WhereEqualTo("msg_id", message.ID), 0, "UpdateChatMessageAsSeen", out ok);
				if (row != null)
				{
					Dictionary<string, object> values = new Dictionary<string, object>();
					values["seen"] = true;
					res = Write(row, values, "UpdateChatMessageAsSeen");
				}
			}
			if (res)
				message.seen = true;
			callback(res);
		}

		/// <summary>
		/// No message between the player and the friend stays the last one, so the friend leaves
		/// the player's chat list.
		/// </summary>
		public static void SetChatPlayerMessagesAsNotLast(string friendId)
		{
			string me = CurrentPlayerId;
			if (!string.IsNullOrEmpty(me) && !string.IsNullOrEmpty(friendId))
				SetNotLast(ChatBetween(me, friendId), null);
		}

		/// <summary>
		/// The players who sent the player messages not yet seen.
		/// </summary>
		public static void GetUnreadedMessagesSenders(Action<List<string>> callback)
		{
			List<string> senders = new List<string>();
			string me = CurrentPlayerId;
			if (!string.IsNullOrEmpty(me))
			{
				ParseQuery<ParseObject> query = ParseObject.GetQuery(DBTableName.Chat)
														.WhereEqualTo("recip", me)
														.WhereEqualTo("seen", false)
														.OrderByDescending("createdAt")
														.Limit(MaxRows);
				foreach (ParseObject row in Find(query, 0, "GetUnreadedMessagesSenders"))
				{
					object sender;
					if (row.TryGetValue("sender", out sender) && sender is string && !senders.Contains((string)sender))
						senders.Add((string)sender);
				}
			}
			callback(senders);
		}

		#endregion

		#region reports

		public static void SaveCheatingInfo(string playerId, HackingTypes hackingType, Action<bool> callback)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			values["player_id"] = playerId;
			values["hacking_type"] = hackingType.ToString();
			callback(Write(new ParseObject(CheatingTable), values, "SaveCheatingInfo"));
		}

		/// <summary>
		/// Stores a robot test run: the mission, the device, the low-FPS log and the resources.
		/// </summary>
		public static void SaveTestResult(string missionName, string platform, string fpsText, int fpsCount, int fpsLowest, Dictionary<string, string> resourcesInfos, Dictionary<string, string> resourcesDetails, Dictionary<string, int> resourcesCounts)
		{
			Dictionary<string, object> values = new Dictionary<string, object>();
			values["mission"] = missionName;
			values["platform"] = platform;
			values["fps_text"] = fpsText;
			values["fps_count"] = fpsCount;
			values["fps_lowest"] = fpsLowest;
			if (resourcesInfos != null)
				values["resources_infos"] = new Dictionary<string, string>(resourcesInfos);
			if (resourcesDetails != null)
				values["resources_details"] = new Dictionary<string, string>(resourcesDetails);
			if (resourcesCounts != null)
				values["resources_counts"] = new Dictionary<string, int>(resourcesCounts);
			Write(new ParseObject(DBTableName.Robot_Testing), values, "SaveTestResult");
		}

		#endregion
	}
}
