// The main menu's social parts: SocialEx and the objects its Start waits for, the account selector, and the leaderboard,
// challenge, chat, pilot, nickname and rank-up pages.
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
	// The social layer's objects of the main menu: SocialEx and what its Start waits for, the events and the clock, the
	// account selector SocialEx opens on a conflict, and the backend's ParseWrapper.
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
		social.AddComponent<CSharpBridge>();
		SelectPlayerGUI select = Child(social, "PlayerSelector").AddComponent<SelectPlayerGUI>();
		Refs(select, "SocialTypeLabel", "NameLocalLabel", "RankValueLocalLabel", "MoneyLocalLabel", "ScoreLocalLabel",
			"NameSocialLabel", "RankValueSocialLabel", "MoneySocialLabel", "ScoreSocialLabel");
		select.LoginLocalButton = MenuButton(select.gameObject, "KeepLocal", ex, "OnSelectLocalAccount");
		select.LoginSocialButton = MenuButton(select.gameObject, "TakeServer", ex, "OnSelectServerAccount");
		select.MergeButton = MenuButton(select.gameObject, "Merge", ex, "OnSelectMergeAccounts");
		ex.playerSelector = select;
		// Kept through the levels (a second one removes itself), so it is a root of its own.
		new GameObject("ParseWrapper").AddComponent<ParseWrapper>();
		return ex;
	}

	// The social layer's pages: leaderboard, challenges, chat list and chat, the pilot tab and its nickname page.
	static void BuildSocialPages(GameObject root)
	{
		GameObject lb = Page(root, "LeaderboardPage", eGuiMenuPageType.GMP_FRIENDS, eGuiMenuPageType.GMP_NONE);
		GlobalLeaderboardPageGUI board = lb.AddComponent<GlobalLeaderboardPageGUI>();
		Refs(board, "scoreTypeLabel", "leaderboardTable", "waitingPanel", "internetErrorPage", "noPlayersWidget", "noPlayersLabel",
			"playerLine", "otherPlayerLine", "inviteLine", "emptySeparator", "localCountryFlag", "localCountryCode", "Top50Label",
			"LastScoreLabel", "NormalHeader", "GoldHeader", "SilverHeader", "BronzeHeader");
		board.leaderboardTable.gameObject.AddComponent<UIScrollView>();
		// The "no players" text is part of its widget, which the page shows and hides.
		board.noPlayersLabel.transform.parent = board.noPlayersWidget.transform;
		board.Top50Label.text = "Top 50";
		MenuLabel(board.emptySeparator.gameObject, "Dots", "...");
		foreach (Transform header in new[] { board.NormalHeader, board.GoldHeader, board.SilverHeader, board.BronzeHeader })
			MenuLabel(header.gameObject, "Label", header.name.Replace("Header", " league"));
		PlayerRow(board.playerLine);
		PlayerRow(board.otherPlayerLine);
		PlayerRow(board.inviteLine);
		board.campaignTab = Tab(lb, "CampaignTab", board, "OpenCampaignTab");
		board.survivalTab = Tab(lb, "SurvivalTab", board, "OpenSurvivalTab");
		board.friendsButton = MenuButton(lb, "Friends", board, "OnFriendsClick");
		board.localButton = MenuButton(lb, "Local", board, "OnLocalClick");
		board.globalButton = MenuButton(lb, "Global", board, "OnGlobalClick");
		MenuButton(lb, "ChallengeFriends", board, "OpenSurvivalForChallenge").gameObject.AddComponent<InternetDepButton>();
		board.randomChallengeButton = MenuButton(lb, "RandomChallenge", board, "SendRandomChallenge");
		board.randomChallengeButton.gameObject.AddComponent<InternetDepButton>();
		board.loginButton = MenuButton(lb, "FacebookLogin", board, "OnFacebookLogin");
		board.logoutButton = MenuButton(lb, "FacebookLogout", board, "OnFacebookLogout");
		board.inviteButton = MenuButton(lb, "InviteFriends", board, "OnInviteMoreFriends");
		board.backInviteButton = MenuButton(lb, "BackFromInviting", board, "OnReturnFromInviting");
		// A random challenge opens the challenges page (the toggle of its tab, then the button that shows it).
		board.OpenChallengesPageGO = Child(lb, "ChallengesTab");
		board.OpenChallengesPageGO.AddComponent<UIToggle>();
		board.BackButtonGO = Child(lb, "ToChallenges");
		board.BackButtonGO.AddComponent<GuiMenuButton>().activate_page_type = eGuiMenuPageType.GMP_CHALLENGES;

		GameObject ch = Page(root, "ChallengesPage", eGuiMenuPageType.GMP_CHALLENGES, eGuiMenuPageType.GMP_NONE);
		GuiChallenges challenges = ch.AddComponent<GuiChallenges>();
		Refs(challenges, "MainTable", "waitingPanel", "internetErrorPage", "noPlayersWidget", "noPlayersLabel",
			"challengeLineActive", "challengeLineSent", "challengeLineFinished");
		challenges.MainTable.gameObject.AddComponent<UIScrollView>();
		challenges.noPlayersLabel.transform.parent = challenges.noPlayersWidget.transform;
		// Challenges of one event are grouped in a bordered table.
		GuiChallengeGroup group = Child(ch, "challengeLineGroup").AddComponent<GuiChallengeGroup>();
		group.Border = Child(group.gameObject, "Border").AddComponent<UISprite>();
		challenges.challengeLineGroup = group;
		challenges.ActiveButton = MenuButton(ch, "Active", challenges, "OnActiveBtnClicked");
		challenges.SentButton = MenuButton(ch, "Sent", challenges, "OnSentBtnClicked");
		challenges.FinishedButton = MenuButton(ch, "Finished", challenges, "OnFinishedBtnClicked");
		foreach (ChallengeGUI line in new[] { challenges.challengeLineActive, challenges.challengeLineSent, challenges.challengeLineFinished })
			Refs(line, "NameLabel", "ScoreLabel", "SecondScoreLabel", "EventNameLabel", "TimeLeftLabel", "TimeLeftSlider", "WinLabel", "DrawLabel", "LoseLabel");
		challenges.challengeLineFinished.WinLabel.text = "WON";
		challenges.challengeLineFinished.LoseLabel.text = "LOST";

		GameObject cl = Page(root, "ChatListPage", eGuiMenuPageType.GMP_CHAT_LIST, eGuiMenuPageType.GMP_NONE);
		GuiChatListPage list = cl.AddComponent<GuiChatListPage>();
		Refs(list, "chatPlayerLine", "leaderboardTable", "noPlayersMessage", "noPlayersLabel", "waitingPanel", "internetErrorPage");
		list.leaderboardTable.gameObject.AddComponent<UIScrollView>();
		list.noPlayersLabel.transform.parent = list.noPlayersMessage.transform;
		list.facebookLogInButton = MenuButton(cl, "FacebookLogin", list, "OnFacebookLogin");
		ChatRow(list.chatPlayerLine);

		GameObject cp = Page(root, "ChatPage", eGuiMenuPageType.GMP_CHAT_PAGE, eGuiMenuPageType.GMP_NONE);
		GuiChatPage chat = cp.AddComponent<GuiChatPage>();
		Refs(chat, "textInput", "textInputEmojiLabel", "textScrollBar", "loadingIcon", "MessagesTable", "chatBubbleLeft", "chatBubbleRight", "PlayerName");
		chat.sendButton = MenuButton(cp, "Send", chat, "SendChatMessage");
		MenuButton(cp, "Older", chat, "GetOlderMessages");
		chat.textInput.gameObject.AddComponent<BoxCollider>();
		EventDelegate.Add(chat.textInput.onSubmit, new EventDelegate(chat, "OnInputSubmit"));
		foreach (ChatBubble bubble in new[] { chat.chatBubbleLeft, chat.chatBubbleRight })
		{
			// As wide as the message column: the bubble fits its name, date and text within it (ChatBubble.SetMessage).
			bubble.gameObject.AddComponent<UIWidget>().width = 600;
			Refs(bubble, "Player_Name_Label", "Msg_Time_Label", "Msg_Body_Label");
		}

		GameObject pt = Page(root, "PilotPage", eGuiMenuPageType.GMP_PILOT_STATS, eGuiMenuPageType.GMP_NONE);
		PilotTabGUI pilot = pt.AddComponent<PilotTabGUI>();
		Refs(pilot, "NameLabel", "waitingPanel", "internetErrorPage", "nickNamePage", "BronzeLeague", "SilverLeague", "GoldLeague");
		foreach (Transform league in new[] { pilot.BronzeLeague, pilot.SilverLeague, pilot.GoldLeague })
			MenuLabel(league.gameObject, "Label", league.name.Replace("League", " league"));
		pilot.ChangeNameButton = MenuButton(pt, "ChangeName", pilot, "ChangeNameButtonClick");
		pilot.ChangeNameButton.gameObject.AddComponent<UIButtonActivate>().target = pilot.nickNamePage.gameObject;
		PlayerNickNamePageGUI nick = pilot.nickNamePage;
		nick.gameObject.SetActive(false);
		Refs(nick, "NameInput", "NameExistsLabel", "waitingPanel", "oneChancePanel", "blockedWords");
		nick.blockedWords.list = new System.Collections.Generic.List<string> { "fuck", "shit", "admin" };
		// The notice that a name is changed only once, closed by its OK button.
		NickNameChangeOnlyOnceGUI once = nick.oneChancePanel.gameObject.AddComponent<NickNameChangeOnlyOnceGUI>();
		MenuLabel(once.gameObject, "Notice", "You can change your name only once");
		once.OKButton = MenuButton(once.gameObject, "OK", null, null);
		nick.ConfirmButton = MenuButton(nick.gameObject, "Confirm", null, null);
		nick.CancelButton = MenuButton(nick.gameObject, "Cancel", null, null);
		nick.SetCallbackObject(pt, "OnEnable", "OnEnable");
		foreach (InternetErrorGUI error in new[] { board.internetErrorPage, challenges.internetErrorPage, list.internetErrorPage, pilot.internetErrorPage })
		{
			MenuLabel(error.gameObject, "Message", "No internet connection");
			error.TryAgainButton = MenuButton(error.gameObject, "TryAgain", null, null);
			error.BackButton = MenuButton(error.gameObject, "Back", null, null);
		}
	}

	// The rank-up page's league pads and the labels of a rise to silver or gold.
	static void BuildRankUpPage(GameObject root)
	{
		GuiRankUpPage rank = root.transform.Find("RankUpPage").gameObject.AddComponent<GuiRankUpPage>();
		Refs(rank, "BronzeLeaguePad", "SilverLeaguePad", "GoldLeaguePad", "SilverLabel", "GoldLabel");
		foreach (Transform t in new[] { rank.BronzeLeaguePad, rank.SilverLeaguePad, rank.GoldLeaguePad, rank.SilverLabel, rank.GoldLabel })
			MenuLabel(t.gameObject, "Label", t.name);
	}

	// A leaderboard or invite row template: a chat row with the player's place and score, the challenge and invite
	// buttons, and the mark of a sent challenge (off until the row's player has one).
	static void PlayerRow(SocialPlayerGUI row)
	{
		ChatRow(row);
		Refs(row, "ScoreLabel", "OrderLabel", "ChallengeSentTexture");
		MenuLabel(row.ChallengeSentTexture.gameObject, "Label", "sent");
		row.ChallengeSentTexture.gameObject.SetActive(false);
		row.ChallengeButton = MenuButton(row.gameObject, "Challenge", row, "SendChallenge");
		row.InviteButton = MenuButton(row.gameObject, "Invite", row, "SendInvitation");
	}

	// A chat list row template, as the chat list page fills it (FillChatPlayerInfo): the partner's name, the mark of unread
	// messages (off until the partner has some) and the chat button that opens the chat page.
	static void ChatRow(SocialPlayerGUI row)
	{
		Refs(row, "NameLabel", "ChatNotify");
		MenuLabel(row.ChatNotify.gameObject, "Label", "unread");
		row.ChatNotify.gameObject.SetActive(false);
		row.ChatButton = MenuButton(row.gameObject, "Chat", row, "OpenChatWindow");
		row.ChatButton.gameObject.AddComponent<GuiMenuButton>().activate_page_type = eGuiMenuPageType.GMP_CHAT_PAGE;
	}

	// A tab of a toggle group whose click calls the page's method.
	static UIToggle Tab(GameObject parent, string name, MonoBehaviour target, string method)
	{
		UIToggle tab = MenuButton(parent, name, target, method).gameObject.AddComponent<UIToggle>();
		tab.group = 1;
		return tab;
	}
}
