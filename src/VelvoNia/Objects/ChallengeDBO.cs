/*
 * Holds one challenge between a sender and a recipient: scores, price, event, flags and
 * timestamps. It loads from a DBObject or JSON using the same keys that Serialize writes, so the
 * two round-trip. Cached player info objects are dropped whenever the matching ID changes. The
 * finish-time methods take the earlier of SentTime plus ChallengeLifetime and the linked event's
 * ValidTo, looking the event up in EventManager.EventsToShow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;

namespace VelvoNia.Objects
{
	public class ChallengeDBO
	{
		private string senderId 	= null;
		private string recipientId 	= null;
		private string eventId 		= String.Empty;
		private string eventName 	= String.Empty;

		/// <summary>
		/// Measured in days, since every use goes through AddDays.
		/// </summary>
		public static double ChallengeLifetime = 2;

		public ChallengeDBO ()
		{
		}

		/// <summary>
		/// Every key is optional. Bools and dates that fail TryParse keep their defaults, but
		/// int.Parse throws on a non-numeric score or price.
		/// </summary>
		public ChallengeDBO (DBObject dbObject)
		{
			object obj_temp;
			if (dbObject.TryGetValue ("challenge_id", out obj_temp)               && obj_temp != null)
				ID = obj_temp.ToString ();

			bool dbool;
			if (dbObject.TryGetValue ("active", out obj_temp)                     && obj_temp != null && Boolean.TryParse (obj_temp.ToString (), out dbool))
				Active = dbool;
				
			if (dbObject.TryGetValue ("sawResult", out obj_temp)                  && obj_temp != null && Boolean.TryParse (obj_temp.ToString (), out dbool))
				SawResult = dbool;

			if (dbObject.TryGetValue ("recipSawResult", out obj_temp)             && obj_temp != null && Boolean.TryParse (obj_temp.ToString (), out dbool))
				RecipSawResult = dbool;

			if (dbObject.TryGetValue ("sender_id", out obj_temp)                  && obj_temp != null)
				SenderId = obj_temp.ToString ();

			if (dbObject.TryGetValue ("sender_score", out obj_temp)               && obj_temp != null)
				SenderScore = int.Parse (obj_temp.ToString ());

			if (dbObject.TryGetValue ("recipient_id", out obj_temp)               && obj_temp != null)
				RecipientId = obj_temp.ToString ();

			if (dbObject.TryGetValue ("recipient_score", out obj_temp)            && obj_temp != null)
				RecipientScore = int.Parse (obj_temp.ToString ());

			if (dbObject.TryGetValue ("price", out obj_temp)                      && obj_temp != null)
				Price = int.Parse (obj_temp.ToString ());

			if (dbObject.TryGetValue ("event_id", out obj_temp)                   && obj_temp != null) //old challenge
				EventId = obj_temp.ToString ();

			if (dbObject.TryGetValue ("event_name", out obj_temp)                 && obj_temp != null) //challenges supporting multiple events
				EventName = obj_temp.ToString ();

			DateTime dt;
			if (dbObject.TryGetValue ("finished", out obj_temp) && obj_temp != null && DateTime.TryParse (obj_temp.ToString (), out dt))
				Finished = dt;
			
			if (dbObject.TryGetValue ("sent_time", out obj_temp) && obj_temp != null && DateTime.TryParse (obj_temp.ToString (), out dt))
				SentTime = dt;
		}

		public bool Beaten  { get; set; }
		public bool IsNew   { get; set; }

		public string ID    { get; set; }

		public bool Active  { get; set; }
		
		public SocialPlayerInfo SenderPlayerInfo       { get; set; }
		/// <summary>
		/// Setting an empty ID, or one that differs from the cached SenderPlayerInfo.ID, clears
		/// that cache. Set the ID before assigning the info object, or the info may be wiped.
		/// </summary>
		public string SenderId
		{
			get
			{
				return this.senderId;
			}
			set
			{
				if(string.IsNullOrEmpty(value) || (SenderPlayerInfo != null && SenderPlayerInfo.ID != value))
				{
					SenderPlayerInfo = null;
				}

				this.senderId = value;
			}
		}


		public SocialPlayerInfo RecipPlayerInfo      { get; set; }
		/// <summary>
		/// Same cache rule as SenderId, applied to RecipPlayerInfo.
		/// </summary>
		public string RecipientId 
		{	
			get
			{
				return this.recipientId;
			}
			set
			{
				if(string.IsNullOrEmpty(value) || (RecipPlayerInfo != null && RecipPlayerInfo.ID != value))
				{
					RecipPlayerInfo = null;
				}
				this.recipientId = value;
			}
		}
		
		public int SenderScore          { get; set; }
		
		public int RecipientScore       { get; set; }
		
		public int Price                { get; set; }
		
		/// <summary>
		/// Never null: null is stored as empty, which the finish-time methods treat as "no event".
		/// </summary>
		public string EventId                 
		{ 
			get
			{
				return (eventId);
			}
			set
			{
				if(value == null)
				{
					this.eventId = String.Empty;
				}
				else
				{
					this.eventId = value;
				}
			}
		}

		public string EventName                 
		{ 
			get
			{
				return (eventName);
			}
			set
			{
				if(value == null)
				{
					this.eventName = String.Empty;
				}
				else
				{
					this.eventName = value;
				}
			}
		}
		
		public DateTime Finished  	    { get; set; }

		public DateTime SentTime 	    { get; set; }

		public bool SawResult           { get; set; }

		public bool RecipSawResult      { get; set; }
		
		public int Rank                 { get; set; } 
		
		/// <summary>
		/// Expects one challenge object in the shape Serialize produces; the nodes are wrapped in a
		/// DBObject and fed to the parsing constructor.
		/// </summary>
		public static ChallengeDBO Deserialize(string challengeString)
		{

			Dictionary<string, object> json_nodes = LanvoraJSON.dictionaryFromJson(challengeString);
			ChallengeDBO node = new ChallengeDBO(new DBObject(json_nodes));

			return node;
		}
		
		/// <summary>
		/// Bools and dates are written as strings, such as "True", which the constructor reads back
		/// with TryParse. Dates use DateTime.ToString's current-culture format.
		/// </summary>
		public string Serialize()
		{
			Dictionary<string, object> json_nodes = new Dictionary<string, object>();

			json_nodes["challenge_id"]                  = ID;
			json_nodes["active"]                        = Active.ToString ();

			json_nodes["sawResult"]                     = SawResult.ToString ();
			json_nodes["recipSawResult"]                = RecipSawResult.ToString ();
			json_nodes["sender_id"]                     = SenderId;
			json_nodes["sender_score"]                  = SenderScore;
			json_nodes["recipient_id"]                  = RecipientId;
			json_nodes["recipient_score"]               = RecipientScore;
			json_nodes["price"]                         = Price;
			json_nodes["event_id"]                      = EventId;
			json_nodes["event_name"]                    = EventName;
			json_nodes["sent_time"]                     = SentTime.ToString ();
			json_nodes["finished"]                      = Finished.ToString ();

			return LanvoraJSON.jsonEncode(json_nodes);
		}

		/// <summary>
		/// Example: sent at day 1 10:00 with a lifetime of 2 gives day 3 10:00. If the event's
		/// ValidTo is day 2, day 2 is returned. An event ID that is not found leaves MaxValue, so
		/// the lifetime wins. Inactive challenges return MinValue.
		/// </summary>
		public DateTime GetFinishTime()
		{
			if(this.Active)
			{
				DateTime finish = DateTime.MaxValue;
				
				if(!String.IsNullOrEmpty(EventId))
				{
					EventDBO Event = EventManager.EventsToShow.FirstOrDefault((EventDBO e) => e.ID == EventId);
					if(Event != null)
					{
						finish = Event.ValidTo;
					}
				}
				else
				{
					finish = this.SentTime.AddDays(ChallengeLifetime);
				}

				return SentTime.AddDays(ChallengeLifetime) < finish ? SentTime.AddDays(ChallengeLifetime) : finish;
			}

			return DateTime.MinValue;
			 
		}

		/// <summary>
		/// Returns true only when it deactivates the challenge, setting Finished and RecipientScore
		/// to -1. A missing event closes the challenge only while connected and after events have
		/// downloaded; otherwise the method returns false and the check can run later. Exceptions
		/// are logged and give false.
		/// </summary>
		public bool CloseActiveIfTimeSpent()
		{
			try
			{
				if(this.Active)
				{
					DateTime finish = DateTime.MaxValue;

					if(!String.IsNullOrEmpty(EventId))
					{
						EventDBO Event = EventManager.EventsToShow.FirstOrDefault((EventDBO e) => e.ID == EventId);
						if(Event != null)
						{
							finish = Event.ValidTo;
						}
						else
						{

							//Event doesn't exist, finish challenge

							if (ConnectionChecker.Connected && EventManager.Instance.eventsDownloaded)  
							{
								// Finished becomes the earlier of the lifetime deadline and the
								// current internet time.
								this.Finished = SentTime.AddDays(ChallengeLifetime) < InternetTime.UTCNow ? SentTime.AddDays(ChallengeLifetime) : InternetTime.UTCNow;
								this.RecipientScore = -1;
								this.Active = false;
								return true;
							}
							else
							{
								return false;
							}
                            					
						}
					}
					else
					{
						finish = this.SentTime.AddDays(ChallengeLifetime);
					}

					DateTime chall_time_limit = SentTime.AddDays(ChallengeLifetime) < finish ? SentTime.AddDays(ChallengeLifetime) : finish;

					if(chall_time_limit <= InternetTime.UTCNow)
					{
						this.Finished = chall_time_limit;	
						this.RecipientScore = -1;
						this.Active = false;
						return true;
					}
				}
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}

			return false;
		}
	}
}
