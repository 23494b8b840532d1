/*
 * Chat message record, built either from a database row or locally for the current player with a
 * fresh unique ID and the current internet time.
 */
using UnityEngine;
using System;
using VelvoNia.Helpers;

namespace VelvoNia.Objects
{
	public class ChatMsgDBO
	{

		public ChatMsgDBO ()
		{
		}

		/// <summary>
		/// "msg_id", "sender", "recip", "msg" and "createdAt" are read through the indexer and must
		/// be present. A missing or unparsable "seen" leaves it false.
		/// </summary>
		public ChatMsgDBO (DBObject dbObject)
		{
			ID =  dbObject["msg_id"].ToString();
			sender = dbObject["sender"].ToString();
			recipient = dbObject["recip"].ToString();
			messageText = dbObject["msg"].ToString();
			time = DateTime.Parse(dbObject["createdAt"].ToString());

			bool dbool;
			if( dbObject.ContainsKey("seen") && bool.TryParse(dbObject["seen"].ToString(), out dbool) )
			{
				seen = dbool;
			}
		}

		/// <summary>
		/// Reads GlobalEx.player.ID, so the current player must be set first.
		/// </summary>
		public ChatMsgDBO (string recipId, string messageTxt)
		{
			ID = GuidMaker.GetUniqueID();
			sender = GlobalEx.player.ID;
			recipient = recipId;
			messageText = messageTxt;
			time = InternetTime.UTCNow;
			seen = false;
		}

		public string ID { get; set; }

		public string sender  { get; set; }

		public string recipient { get; set; }

		public string messageText { get; set; }

		public bool seen { get; set; }

		public DateTime time { get; set; }

	}
}
