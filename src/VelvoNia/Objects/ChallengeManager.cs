/*
 * Keeps the process-wide list of active challenges and the helpers around it. These create and
 * upload a new challenge, merge played challenges into ObscuredPrefs, and upload final scores in a
 * coroutine that also pushes a result to the sender. Challenge lists and ID lists are encoded as
 * JSON objects keyed "0", "1", and so on. Instance lazily creates a GameObject host used for the
 * CenterOnMap event.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.Objects
{
	public class ChallengeManager : MonoBehaviour 
	{
		private static ChallengeManager s_instance = null;

		public static string default_chall_txt = "{0} sent you {1} challange. Achieve higher score to beat him/her!";
		public static List<ChallengeDBO> ActiveChallenges = new List<ChallengeDBO>();

		public static event CenterOnMapEventHandler OnCenterOnMap;

		/// <summary>
		/// Unity's overloaded == also treats a destroyed component as null, so a fresh host object
		/// is created in that case.
		/// </summary>
		public static ChallengeManager Instance 
		{	
			get 
			{
				if (s_instance == null)  
				{
					GameObject obj = new GameObject("0_ChallengeManager");

					s_instance = obj.AddComponent<ChallengeManager>();
				
				}
				return s_instance;
			}
		}
		

		/// <summary>
		/// Returns the challenge at once, before the insert completes. The callback runs after the
		/// insert whatever its result. A null recipient returns null and never calls the callback.
		/// When no event matches, EventName falls back to Survival.
		/// </summary>
		public static ChallengeDBO SendChallenge(string senderId, SocialPlayerInfo recipient, int actualScore, int price, string event_id, System.Action callback)
		{
			if(recipient == null)
			{
				return null;
			}
				
			Logger.LogInfo(event_id + " SendChallenge " + actualScore);

			ChallengeDBO challenge = new ChallengeDBO();
			challenge.ID = GuidMaker.GetUniqueID();
			challenge.Active = true;
			challenge.SenderId = senderId;
			challenge.RecipientId = recipient.ID;
			challenge.SenderScore = actualScore;
			challenge.SenderPlayerInfo = GlobalEx.player;
			challenge.RecipPlayerInfo = recipient;
			challenge.Price = price;
			challenge.EventId = event_id;
			challenge.SentTime = InternetTime.UTCNow;

			EventDBO Event = EventManager.EventsToShow.FirstOrDefault((EventDBO ev) => ev.ID == event_id);
			if(Event != null)
			{
				challenge.EventName = Event.Name;				
			}
			else
			{
				challenge.EventName = ScoreTypes.Survival.ToString();
			}

			ParseDBAdapter.InsertChallenge(challenge, delegate(bool res) {
				callback();
			});
					
			return challenge;
		}

		public static bool ContainsChallenge(string id)
		{
			return ChallengeManager.ActiveChallenges.FirstOrDefault((ChallengeDBO ch) => ch.ID == id) != null ;

		}

		public static void RemoveChallenge(string id)
		{
			ChallengeDBO challenge = ChallengeManager.ActiveChallenges.FirstOrDefault((ChallengeDBO ch) => ch.ID == id);
			if(challenge != null)
			{	
				PhotoLoader.DestroyChallengePhotos(challenge, false);
				ChallengeManager.ActiveChallenges.Remove(challenge);
			}
		}


		/// <summary>
		/// Builds a new list on each access, ordered by ascending SenderScore.
		/// </summary>
		public static List<ChallengeDBO> SortedActiveChallenges
		{
			get
			{
				return ActiveChallenges.OrderBy((ChallengeDBO ch) => ch.SenderScore).ToList();
			}
		}

		
		public static bool ActiveChallengeContainsPhoto(string photoID)
		{
			if(string.IsNullOrEmpty(photoID))
			{
				return false;				
			}

			if(ChallengeManager.ActiveChallenges.FirstOrDefault((ChallengeDBO ch) =>  ch.RecipPlayerInfo != null && ch.RecipPlayerInfo.PhotoID == photoID) != null)
			{
				return true;
			}
			else if(ChallengeManager.ActiveChallenges.FirstOrDefault((ChallengeDBO ch) => ch.SenderPlayerInfo != null && ch.SenderPlayerInfo.PhotoID == photoID) != null)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Appends previously stored challenges to the caller's list, so the argument is changed,
		/// then overwrites the stored string. Duplicates are not removed.
		/// </summary>
		public static void SaveChallengesOnDeviceBeforeSend(List<ChallengeDBO> played_challenges)
		{
			string old_played_chal_str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("played_challenges", string.Empty);

			if(!string.IsNullOrEmpty(old_played_chal_str))
			{
				List<ChallengeDBO> local_played_challenges = ChallengeManager.DeserializeChallenges(old_played_chal_str);
				played_challenges.AddRange(local_played_challenges);
			}

			string new_played_chal_str = ChallengeManager.SerializeChallenges(played_challenges);

			CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("played_challenges", new_played_chal_str);
		}

		/// <summary>
		/// Counts outstanding requests: one score update per challenge, plus a token lookup when
		/// the player is the recipient. The coroutine keeps yielding until every callback has
		/// decremented the count.
		/// </summary>
		public static IEnumerator UpdateChallangesAfterMatch(List<ChallengeDBO> played_challenges)
		{
			int remaining_requests_count = 0;
			yield return null;

			foreach (ChallengeDBO played_challeng in played_challenges)
			{				
				remaining_requests_count ++;
				
				ParseDBAdapter.UpdateChallengeFinalScore(played_challeng, delegate(bool res) {
					
					remaining_requests_count --;
					
				});

				if(GlobalEx.player != null && played_challeng.RecipientId == GlobalEx.player.ID)
				{

					remaining_requests_count ++;
					ParseDBAdapter.GetDeviceTokensByPlayerID(played_challeng.SenderId, delegate(List<string> device_tokens) {
						remaining_requests_count --;

						Logger.LogInfo("senderId == " + played_challeng.SenderId);
						Logger.LogInfo("device_tokens.Count == " + device_tokens.Count.ToString());

						// The text is worded from the sender's side. For example, a recipient
						// score of 120 against a sender score of 100 gives "you lost".
						if(device_tokens.Count > 0)
						{
							string pushText = GlobalEx.player.Name +" has accepted your "+ played_challeng.EventName +" challenge and {0}.";

							if(played_challeng.RecipientScore > played_challeng.SenderScore)
							{
								pushText = string.Format(pushText, "you lost");
							}
							else if(played_challeng.RecipientScore < played_challeng.SenderScore)
							{
								pushText = string.Format(pushText, "you won");
							}
							else
							{
								pushText = string.Format(pushText, "it's a draw");
							}

							ParseWrapper.PushNotifications(device_tokens, pushText, LANVORARemoteNotifyTypes.Challenge.ToString() );
						}
					});
				}
			}

			while(remaining_requests_count > 0)
			{
				yield return null;
			}
		}

		public void CenterOnMap(string challengeId)
		{
			Logger.LogInfo("ChallengeManager CenterOnMap event fired " + challengeId);
			
			// Copies the delegate first, so a subscriber removed between the check and the call
			// cannot cause a null invocation.
			CenterOnMapEventHandler handler = OnCenterOnMap;
			if (handler != null) 
			{
				handler(challengeId);
			} 
			else
			{
				Logger.LogInfo("handler == null");	
			}
		}
		
		/// <summary>
		/// Each value in the outer object is itself one challenge's JSON string. Any parse failure
		/// is logged, and an empty list is returned.
		/// </summary>
		public static List<ChallengeDBO> DeserializeChallenges(string challengesString)
		{
			try
			{
				Logger.LogInfo(challengesString);

				List<ChallengeDBO> result = new List<ChallengeDBO>();
				Dictionary<string, object> json_nodes = LanvoraJSON.dictionaryFromJson(challengesString);
				foreach (string key in json_nodes.Keys)
				{
					result.Add(ChallengeDBO.Deserialize(json_nodes[key].ToString()));
				}

				return result;

			}
			catch(Exception e)
			{
				Logger.LogException(e);
				return new List<ChallengeDBO>();
			}
		}
		
		/// <summary>
		/// Two challenges produce {"0": "&lt;json of first&gt;", "1": "&lt;json of second&gt;"},
		/// the shape DeserializeChallenges reads.
		/// </summary>
		public static string SerializeChallenges(IEnumerable<ChallengeDBO> challenges)
		{
			Dictionary<string, object> json_nodes = new Dictionary<string, object>();
			int count = 0;
			foreach (ChallengeDBO ch in challenges)
			{
				json_nodes.Add(count++.ToString(), ch.Serialize());
			}
			
			return LanvoraJSON.jsonEncode(json_nodes);
		}
		
		/// <summary>
		/// Reads the format SerializeIDs writes. Unlike DeserializeChallenges, it has no exception
		/// handling.
		/// </summary>
		public static List<string> DeserializeIDs(string challengesIDsString)
		{
			List<string> result = new List<string>();
			Dictionary<string, object> json_nodes = LanvoraJSON.dictionaryFromJson(challengesIDsString);
			foreach (string key in json_nodes.Keys)
			{
				result.Add(json_nodes[key].ToString());
			}			
			return result;
		}

		public static string SerializeIDs(IEnumerable<ChallengeDBO> challenges)
		{
			Dictionary<string, object> json_nodes = new Dictionary<string, object>();
			int count = 0;
			foreach (ChallengeDBO ch in challenges)
			{
				json_nodes.Add(count++.ToString(), ch.ID);
			}
			
			return LanvoraJSON.jsonEncode(json_nodes);
		}
	}
}
