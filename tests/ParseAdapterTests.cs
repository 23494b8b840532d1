using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Parse;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using Xunit;

// The social layer's own code against the Parse stand-in: what one player writes, another player
// on the same server reads back.
public class ParseAdapterTests
{
	// A player's run of the game: his own device folder, the shared server, fresh process state,
	// and his row saved on the server as SocialEx saves it.
	static SocialPlayerInfo Run(string dir, string id)
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(dir, id);
		ScorePrefs.Current = new ScoreList(false);
		EventManager.LoadAllEventsFromDevice();
		GlobalEx.socialWrapper = new GooglePlayWrapper(string.Empty);
		GlobalEx.player = new SocialPlayerInfo { ID = id, Name = id, CountryCode = "SK" };
		ParseDBAdapter.SavePlayerInfo(GlobalEx.player, objectId => GlobalEx.player.ObjectId = objectId);
		Assert.False(string.IsNullOrEmpty(GlobalEx.player.ObjectId));
		return GlobalEx.player;
	}

	// Runs a coroutine to its end, as the player loop would.
	static void Drain(IEnumerator routine)
	{
		for (int steps = 0; routine.MoveNext(); steps++)
		{
			Assert.True(steps < 1000, "the coroutine never ends");
			if (routine.Current is IEnumerator inner)
				Drain(inner);
		}
	}

	static LeaderBoard CampaignBoard(string playerId)
	{
		LeaderBoard board = new LeaderBoard { player_id = playerId, leaderboard_type = LeaderboardTypes.Global, score_type = ScoreTypes.Campaign };
		Drain(board.DownloadLeaderBoard());
		return board;
	}

	[Fact]
	public void ScoreSavedByScorePrefsIsOnAnotherPlayersLeaderboard()
	{
		string dir = Fresh.World();
		Run(dir, "alice");
		ScorePrefs.SetInt(ScoreTypes.Campaign, 1234);
		Drain(ScorePrefs.SaveItemsToDB());
		Assert.False(ScorePrefs.LocalDataChanged);

		// A better score later updates the same row.
		ScorePrefs.SetInt(ScoreTypes.Campaign, 1500);
		Drain(ScorePrefs.SaveItemsToDB());
		Assert.False(ScorePrefs.LocalDataChanged);

		Run(dir, "bob");
		LeaderBoardPlayerInfo row = Assert.Single(CampaignBoard("bob").Players);
		Assert.Equal("alice", row.ID);
		Assert.Equal(1500, row.Score);
		Assert.Equal(1, row.Position);
		int count = -1;
		ParseDBAdapter.GetDBObjectsCount(ParseObject.GetQuery("GameScore_Android"), n => count = n);
		Assert.Equal(1, count);
	}

	[Fact]
	public void ChatMessageSentIsReadByItsRecipient()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		Run(dir, "alice");
		bool sent = false;
		ParseDBAdapter.SendChatMessage(new ChatMsgDBO("bob", "hi bob"), res => sent = res);
		Assert.True(sent);

		Run(dir, "bob");
		List<string> unread = null, partners = null;
		ParseDBAdapter.GetUnreadedMessagesSenders(l => unread = l);
		Assert.Equal(new[] { "alice" }, unread);
		ParseDBAdapter.GetAllLastChatMessages(l => partners = l);
		Assert.Equal(new[] { "alice" }, partners);

		List<ChatMsgDBO> messages = null;
		ParseDBAdapter.GetNewestChatMsgs("bob", "alice", l => messages = l);
		ChatMsgDBO message = Assert.Single(messages);
		Assert.Equal("alice", message.sender);
		Assert.Equal("hi bob", message.messageText);
		Assert.False(message.seen);

		// The chat page marks it seen; then nobody is left unread.
		bool seen = false;
		ParseDBAdapter.UpdateChatMessageAsSeen(message, res => seen = res);
		Assert.True(seen && message.seen);
		ParseDBAdapter.GetUnreadedMessagesSenders(l => unread = l);
		Assert.Empty(unread);
	}

	[Fact]
	public void ChallengeSentIsFoundAndAnsweredByItsRecipient()
	{
		string dir = Fresh.World();
		SocialPlayerInfo bob = Run(dir, "bob");
		Run(dir, "alice");
		bool called = false;
		ChallengeDBO sent = ChallengeManager.SendChallenge("alice", bob, 900, 50, string.Empty, () => called = true);
		Assert.True(called);

		Run(dir, "bob");
		List<ChallengeDBO> found = null;
		ParseDBAdapter.GetStandardChallenges("bob", l => found = l);
		ChallengeDBO challenge = Assert.Single(found);
		Assert.Equal(sent.ID, challenge.ID);
		Assert.Equal("alice", challenge.SenderId);
		Assert.Equal(900, challenge.SenderScore);
		Assert.Equal(50, challenge.Price);
		Assert.Equal(ScoreTypes.Survival.ToString(), challenge.EventName);
		Assert.True(challenge.Active);

		// Bob plays it and beats it; the sender sees the result.
		challenge.RecipientScore = 1000;
		challenge.Finished = InternetTime.UTCNow;
		Drain(ChallengeManager.UpdateChallangesAfterMatch(new List<ChallengeDBO> { challenge }));
		Run(dir, "alice");
		ParseDBAdapter.GetStandardChallenges("alice", l => found = l);
		challenge = Assert.Single(found);
		Assert.False(challenge.Active);
		Assert.Equal(1000, challenge.RecipientScore);
	}

	[Fact]
	public void NothingFoundAnswersNullOrEmpty()
	{
		string dir = Fresh.World();
		Run(dir, "bob");
		SocialPlayerInfo player = new SocialPlayerInfo();
		ParseDBAdapter.GetPlayerInfo("nobody", p => player = p);
		Assert.Null(player);
		DBObject row = new DBObject();
		ParseDBAdapter.GetDBObject(ParseObject.GetQuery("CloudPrefs_Android").WhereEqualTo("player_id", "bob"), r => row = r);
		Assert.Null(row);
		List<ChallengeDBO> challenges = null;
		ParseDBAdapter.GetStandardChallenges("bob", l => challenges = l);
		Assert.Empty(challenges);
		List<ChatMsgDBO> messages = null;
		ParseDBAdapter.GetNewestChatMsgs("bob", "alice", l => messages = l);
		Assert.Empty(messages);
		int score = -1;
		ParseDBAdapter.GetPlayerScore("bob", ScoreTypes.Campaign, s => score = s);
		Assert.Equal(0, score);
		Assert.Empty(CampaignBoard("bob").Players);
		// An update of a row the server no longer has fails (ScoreItem.SaveToDB keeps it unsent).
		bool updated = true;
		DBObject gone = new DBObject();
		gone["objectId"] = "noSuchRow";
		ParseDBAdapter.UpdateDBObject("GameScore_Android", gone, res => updated = res);
		Assert.False(updated);
	}

	[Fact]
	public void FailedWritesAnswerFalseAndTheScoreStaysPending()
	{
		string dir = Fresh.World();
		SocialPlayerInfo bob = Run(dir, "bob");
		Run(dir, "alice");
		ScorePrefs.SetInt(ScoreTypes.Campaign, 700);
		ParseClient.Offline = true;
		try
		{
			bool sent = true, called = false;
			string objectId = "x";
			ParseDBAdapter.SendChatMessage(new ChatMsgDBO("bob", "hi"), res => sent = res);
			Assert.False(sent);
			ChallengeManager.SendChallenge("alice", bob, 900, 0, string.Empty, () => called = true);
			Assert.True(called);
			ParseDBAdapter.SavePlayerInfo(GlobalEx.player, id => objectId = id);
			Assert.Null(objectId);

			Drain(ScorePrefs.SaveItemsToDB());
			Assert.True(ScorePrefs.LocalDataChanged);
			// The leaderboard's wait ends with an empty board, not a hang.
			Assert.Empty(CampaignBoard("alice").Players);
		}
		finally
		{
			ParseClient.Offline = false;
		}

		List<ChallengeDBO> challenges = null;
		ParseDBAdapter.GetStandardChallenges("bob", l => challenges = l);
		Assert.Empty(challenges);
		Drain(ScorePrefs.SaveItemsToDB());
		Assert.False(ScorePrefs.LocalDataChanged);
	}
}
