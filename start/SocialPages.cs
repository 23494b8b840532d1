// The main menu's social parts: SocialEx and the objects its Start waits for, and the leaderboard, challenge, chat,
// pilot and nickname pages.
using System;
using System.Reflection;
using UnityEngine;
using VelvoNia;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;
using VelvoNia.Wrappers;

public static partial class Levels
{
	// The social layer's objects of the main menu: SocialEx and what its Start waits for, the events and the clock, and the
	// backend's ParseWrapper.
	public static SocialEx BuildSocial()
	{
		GameObject social = new GameObject("Social");
		SocialEx ex = social.AddComponent<SocialEx>();
		ex.waitingPanel = Child(social, "WaitingPanel").AddComponent<UIPanel>();
		social.AddComponent<ConnectionChecker>();
		social.AddComponent<CountryDetection>();
		social.AddComponent<NotificationsWrapper>();
		social.AddComponent<EventManager>();
		social.AddComponent<InternetTime>();
		// Kept through the levels (a second one removes itself), so it is a root of its own.
		new GameObject("ParseWrapper").AddComponent<ParseWrapper>();
		return ex;
	}

	// The social layer's pages: leaderboard, challenges, chat list and chat, the pilot tab and its nickname page.
	static void BuildSocialPages(GameObject root)
	{
		GameObject lb = Page(root, "LeaderboardPage", eGuiMenuPageType.GMP_FRIENDS, eGuiMenuPageType.GMP_NONE);
		GlobalLeaderboardPageGUI board = lb.AddComponent<GlobalLeaderboardPageGUI>();
		Refs(board, "scoreTypeLabel", "leaderboardTable", "waitingPanel", "internetErrorPage", "noPlayersWidget", "noPlayersLabel", "playerLine", "otherPlayerLine");
		board.leaderboardTable.gameObject.AddComponent<UIScrollView>();
		PlayerRow(board.playerLine);
		PlayerRow(board.otherPlayerLine);
		board.friendsButton = MenuButton(lb, "Friends", board, "OnFriendsClick");
		board.localButton = MenuButton(lb, "Local", board, "OnLocalClick");
		board.globalButton = MenuButton(lb, "Global", board, "OnGlobalClick");

		GameObject ch = Page(root, "ChallengesPage", eGuiMenuPageType.GMP_CHALLENGES, eGuiMenuPageType.GMP_NONE);
		GuiChallenges challenges = ch.AddComponent<GuiChallenges>();
		Refs(challenges, "MainTable", "challengeLineGroup", "waitingPanel", "internetErrorPage", "noPlayersWidget", "noPlayersLabel",
			"challengeLineActive", "challengeLineSent", "challengeLineFinished");
		challenges.MainTable.gameObject.AddComponent<UIScrollView>();
		challenges.ActiveButton = MenuButton(ch, "Active", challenges, "OnActiveBtnClicked");
		challenges.SentButton = MenuButton(ch, "Sent", challenges, "OnSentBtnClicked");
		challenges.FinishedButton = MenuButton(ch, "Finished", challenges, "OnFinishedBtnClicked");
		foreach (ChallengeGUI line in new[] { challenges.challengeLineActive, challenges.challengeLineSent, challenges.challengeLineFinished })
			Refs(line, "NameLabel", "ScoreLabel");

		GameObject cl = Page(root, "ChatListPage", eGuiMenuPageType.GMP_CHAT_LIST, eGuiMenuPageType.GMP_NONE);
		GuiChatListPage list = cl.AddComponent<GuiChatListPage>();
		Refs(list, "chatPlayerLine", "leaderboardTable", "noPlayersMessage", "noPlayersLabel", "waitingPanel", "internetErrorPage");
		list.leaderboardTable.gameObject.AddComponent<UIScrollView>();
		PlayerRow(list.chatPlayerLine);

		GameObject cp = Page(root, "ChatPage", eGuiMenuPageType.GMP_CHAT_PAGE, eGuiMenuPageType.GMP_NONE);
		GuiChatPage chat = cp.AddComponent<GuiChatPage>();
		Refs(chat, "textInput", "textInputEmojiLabel", "loadingIcon", "MessagesTable", "chatBubbleLeft", "chatBubbleRight", "PlayerName");
		chat.sendButton = MenuButton(cp, "Send", chat, "SendChatMessage");
		chat.textInput.gameObject.AddComponent<BoxCollider>();
		EventDelegate.Add(chat.textInput.onSubmit, new EventDelegate(chat, "OnInputSubmit"));
		foreach (ChatBubble bubble in new[] { chat.chatBubbleLeft, chat.chatBubbleRight })
			Refs(bubble, "Player_Name_Label", "Msg_Time_Label", "Msg_Body_Label");

		GameObject pt = Page(root, "PilotPage", eGuiMenuPageType.GMP_PILOT_STATS, eGuiMenuPageType.GMP_NONE);
		PilotTabGUI pilot = pt.AddComponent<PilotTabGUI>();
		Refs(pilot, "NameLabel", "waitingPanel", "internetErrorPage", "nickNamePage");
		pilot.ChangeNameButton = MenuButton(pt, "ChangeName", pilot, "ChangeNameButtonClick");
		pilot.ChangeNameButton.gameObject.AddComponent<UIButtonActivate>().target = pilot.nickNamePage.gameObject;
		PlayerNickNamePageGUI nick = pilot.nickNamePage;
		nick.gameObject.SetActive(false);
		Refs(nick, "NameInput", "NameExistsLabel", "waitingPanel", "oneChancePanel");
		nick.ConfirmButton = MenuButton(nick.gameObject, "Confirm", null, null);
		nick.CancelButton = MenuButton(nick.gameObject, "Cancel", null, null);
		nick.SetCallbackObject(pt, "OnEnable", "OnEnable");
		foreach (InternetErrorGUI error in new[] { board.internetErrorPage, challenges.internetErrorPage, list.internetErrorPage, pilot.internetErrorPage })
		{
			error.TryAgainButton = MenuButton(error.gameObject, "TryAgain", null, null);
			error.BackButton = MenuButton(error.gameObject, "Back", null, null);
		}
	}

	// A leaderboard or chat row template: the player's name and score, and the chat button that opens the chat page.
	static void PlayerRow(SocialPlayerGUI row)
	{
		Refs(row, "NameLabel", "ScoreLabel", "OrderLabel");
		row.ChatButton = MenuButton(row.gameObject, "Chat", row, "OpenChatWindow");
		row.ChatButton.gameObject.AddComponent<GuiMenuButton>().activate_page_type = eGuiMenuPageType.GMP_CHAT_PAGE;
	}
}
