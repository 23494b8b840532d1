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
