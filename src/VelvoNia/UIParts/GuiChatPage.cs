/*
 * Shows the conversation with the friend whose ID and name are in the static fields, rebuilding a
 * table of chat bubbles from server messages. Fetch and send callbacks only put messages into
 * arrivedMessages and set flags. Update merges them into messages by ID and rebuilds the table in
 * time order, and the following Update refreshes bubble anchors, repositions the table and sets
 * the scroll bar. Update also keeps the global set of unread senders current and asks the server
 * to mark unread incoming messages as seen.
 */
using VelvoNia.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using UnityEngine;

namespace VelvoNia.UIParts
{
    public class GuiChatPage : MonoBehaviour
    {
        /// <summary>
        /// Set elsewhere before the page is enabled; an empty ID makes both fetch methods do
        /// nothing.
        /// </summary>
        public static string chatFriendId = String.Empty;
        public static string chatFriendName = String.Empty;

        private List<ChatMsgDBO> messages = new List<ChatMsgDBO>();
        /// <summary>
        /// Filled or replaced by server callbacks and drained by Update, which drops messages whose
        /// ID is already shown.
        /// </summary>
        private List<ChatMsgDBO> arrivedMessages = new List<ChatMsgDBO>();
        private bool messageSent;
        private bool showLoadingIcon;
        /// <summary>
        /// True when the pending arrival came from GetNewestMessages, so the rebuild scrolls to the
        /// bottom (1) rather than the top (0).
        /// </summary>
        private bool newestMessage;
        //output GUI elements
        public UIInput textInput;
        public EmojiLabel textInputEmojiLabel;
        public UIButton sendButton;
        public UIScrollBar textScrollBar;
        public UIWidget loadingIcon;

        public UITable MessagesTable;

        public UISprite MsgBackgroundPref;
        public UITexture TexturePref;
        public ChatBubble chatBubbleLeft;
        public ChatBubble chatBubbleRight;

        /// <summary>
        /// Set after a rebuild so the next Update repositions the table once the bubbles destroyed
        /// by ClearTable are gone.
        /// </summary>
        private bool tableExecute;
        private bool resetScrollBar;
        private float scrollBarValue;

        public EmojiTextures emojiTextures;
        public UISprite ScrollingFill;
        public EmojiLabel PlayerName;

        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private List<EmojiLabel> newEmojiMessages = new List<EmojiLabel>();
        private DateTime lastScrollPosChange = DateTime.MinValue;

        private void Start()
        {

            NotificationsWrapper.NewChatMessageNotify += GetNewestMessages;
            ClearInput();
            MessagesTable.Reposition();
        }

        /// <summary>
        /// On resume with social state missing or resolving a conflict, the chat is emptied.
        /// Otherwise, unless a Facebook login is running or the game has just started, the newest
        /// messages are fetched.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (SocialEx.Instance == null || SocialEx.Instance.resolvingConflict)
                {
                    messages.Clear();
                    this.showLoadingIcon = false;
                    ClearTable();
                    return;
                }
            }
            if (pause || SocialEx.Instance == null || SocialEx.Instance.loggingToFacebook || GlobalEx.isGameJustStarted)
            {
                return;
            }
            GetNewestMessages();
        }

        /// <summary>
        /// Each enable starts from an empty table and reloads the newest messages for the current
        /// friend.
        /// </summary>
        private void OnEnable()
        {
            if(PlayerName != null)
            {
                PlayerName.EmojiText = chatFriendName;
            }
            messages.Clear();
            this.showLoadingIcon = false;
            ClearTable();
            GetNewestMessages();
        }

        private void OnDestroy()
        {
            NotificationsWrapper.NewChatMessageNotify -= GetNewestMessages;
        }

        private void ClearInput()
        {
            textInput.value = String.Empty;
            textInputEmojiLabel.EmojiText = String.Empty;
            textInputEmojiLabel.label.text = "Write a Message..";
        }

        void Update()
        {
            // Input is blocked while a request is pending, and Send is enabled only when there is
            // text.
            textInput.collider.enabled = !showLoadingIcon;
            NGUITools.SetActive(loadingIcon.gameObject, showLoadingIcon);
            sendButton.isEnabled = !String.IsNullOrEmpty(textInput.value);

            // The templates are hidden every frame; only their clones are shown.
            NGUITools.SetActive(chatBubbleLeft.gameObject, false);
            NGUITools.SetActive(chatBubbleRight.gameObject, false);

            if (resetScrollBar)
            {
                resetScrollBar = false;
                textScrollBar.value = scrollBarValue;
            }

            if (tableExecute)
            {
                // Anchors are refreshed before Reposition so the table lays bubbles out at their
                // current sizes.
                var comps = MessagesTable.GetComponentsInChildren(typeof(ChatBubble));
                if (comps != null)
                {
                    foreach (Component comp in comps)
                    {
                        var chatBubble = comp as ChatBubble;

                        chatBubble.UpdateAnchors();
                    }
                }

                MessagesTable.Reposition();
                tableExecute = false;

                textScrollBar.value = scrollBarValue;
            }

            if (arrivedMessages.Count > 0)
            {
                while (arrivedMessages.Count > 0)
                {
                    // Messages are taken from the end and removed one at a time, and one whose ID
                    // is already in messages is dropped, so a refetch does not duplicate it.
                    ChatMsgDBO messageDBO = arrivedMessages.Last();
                    if (messages.FirstOrDefault(m => m.ID == messageDBO.ID) == null)
                    {
                        messages.Add(messageDBO);
                    }
                    arrivedMessages.Remove(messageDBO);
                }

                // Fill table.
                ClearTable();
                var lastSender = String.Empty;

                // Sorting by time makes arrival order irrelevant; older messages fetched later
                // still appear at the top.
                foreach (var message in messages.OrderBy(m => m.time))
                {
                    Logger.LogInfo(message.messageText);
                    InsertMessageToTable(message, lastSender);
                    lastSender = message.sender;
                }
                tableExecute = true;

                if (newestMessage)
                {
                    scrollBarValue = 1;
                }
                else
                {
                    scrollBarValue = 0;
                }
                newestMessage = false;
            }
            if (messages.Count > 0)
            {
                bool unreadedChanged = false;
                // The first message addressed to the player gives the friend's ID. The friend
                // stays in the global unread set while any incoming message is unseen, and
                // SocialEx is notified only when the set changes.
                var senderMessage = messages.FirstOrDefault(msg => msg.recipient == GlobalEx.player.ID);
                if (senderMessage != null)
                {
                    var senderId = senderMessage.sender;
                    var someNotReaded = messages.FirstOrDefault(msg => msg.seen == false && msg.recipient == GlobalEx.player.ID) != null;

                    if (someNotReaded && !GlobalEx.UnreadedChatMessagesSenders.Contains(senderId))
                    {
                        GlobalEx.UnreadedChatMessagesSenders.Add(senderId);
                        unreadedChanged = true;
                    }
                    if (!someNotReaded && GlobalEx.UnreadedChatMessagesSenders.Contains(senderId))
                    {
                        GlobalEx.UnreadedChatMessagesSenders.Remove(senderId);
                        unreadedChanged = true;
                    }
                }

                var unReadedMessages = messages.Where(msg => msg.seen == false && msg.recipient == GlobalEx.player.ID);
                foreach (var msg in unReadedMessages)
                {
                    ParseDBAdapter.UpdateChatMessageAsSeen(msg, (res) => { });
                }

                if (unreadedChanged && SocialEx.Instance != null)
                {
                    Logger.LogInfo("GuiChatPage OnUnreadedChatMessagesLoaded()");
                    SocialEx.Instance.OnUnreadedChatMessagesLoaded();
                }
            }

            // Set by the send callback; clearing the input here keeps that UI change inside
            // Update.
            if (this.messageSent)
            {
                ClearInput();
                resetScrollBar = true;
                scrollBarValue = 1;

                messageSent = false;
            }
        }

        private void ClearTable()
        {
            for (int i = MessagesTable.transform.childCount - 1; i >= 0; i--)
            {
                var child = MessagesTable.transform.GetChild(i);
                // Templates are kept by name. Unity names clones with a "(Clone)" suffix, so every
                // instantiated bubble is destroyed.
                if (child.name != chatBubbleLeft.gameObject.name && child.name != chatBubbleRight.gameObject.name)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// The sender chooses the right (own) or left (friend) template and the display name; the
        /// widget passed on is the template's, not the clone's. The new transform is also added to
        /// the table's child list.
        /// </summary>
        private ChatBubble InsertMessageToTable(ChatMsgDBO message, string lastSenderId)
        {
            ChatBubble messageChatBubble;
            string senderName = String.Empty;
            UIWidget bubbleWidget;

            if (message.sender == GlobalEx.player.ID)
            {
                messageChatBubble = (ChatBubble)Instantiate(this.chatBubbleRight);
                bubbleWidget = chatBubbleRight.GetComponent(typeof(UIWidget)) as UIWidget;
                senderName = GlobalEx.player.Name;
            }
            else
            {
                messageChatBubble = (ChatBubble)Instantiate(this.chatBubbleLeft);
                bubbleWidget = chatBubbleLeft.GetComponent(typeof(UIWidget)) as UIWidget;
                senderName = chatFriendName;
            }
            NGUITools.SetActive(messageChatBubble.gameObject, true);

            messageChatBubble.transform.parent = MessagesTable.transform;
            messageChatBubble.transform.localScale = Vector3.one;
            messageChatBubble.transform.localPosition = Vector3.zero;
            MessagesTable.children.Add(messageChatBubble.transform);

            messageChatBubble.SetMessage(message, bubbleWidget, senderName);
            return messageChatBubble;
        }

        public void OnInputSubmit()
        {
            // Empty input restores the placeholder; otherwise the text is mirrored into the emoji
            // label. One fixed text toggles a stored preference between 0 and a fixed value, saves
            // it and quits the application.
            if (String.IsNullOrEmpty(textInput.value))
            {
                ClearInput();
            }
            else
            {
                textInputEmojiLabel.EmojiText = textInput.value;
                if (textInput.value == "<SECRET_CODE>")
                {
                    if (ObscuredPrefs.GetInt("snehuliak", 0) == 623)
                    {
                        ObscuredPrefs.SetInt("snehuliak", 0);
                    }
                    else
                    {
                        ObscuredPrefs.SetInt("snehuliak", 623);
                    }
                    ObscuredPrefs.Save();
                    Application.Quit();
                }
            }
        }

        private void GetNewestMessages()
        {
            // The response replaces arrivedMessages instead of adding to it.
            if (!String.IsNullOrEmpty(chatFriendId))
            {
                this.showLoadingIcon = true;
                ParseDBAdapter.GetNewestChatMsgs(GlobalEx.player.ID, chatFriendId, newMessages =>
                {
                    this.showLoadingIcon = false;
                    arrivedMessages = newMessages;
                    resetScrollBar = true;
                    scrollBarValue = 1;
                    newestMessage = true;
                });
            }
        }

        public void GetOlderMessages()
        {
            if (!String.IsNullOrEmpty(chatFriendId))
            {
                // With no messages loaded, DateTime.MaxValue is passed as the time bound.
                DateTime oldestMessageTime = DateTime.MaxValue;
                if (messages.Count > 0)
                {
                    oldestMessageTime = messages.OrderBy(m => m.time).First().time;
                }

                this.showLoadingIcon = true;
                ParseDBAdapter.GetOlderChatMessages(chatFriendId, oldestMessageTime, newMessages =>
                {
                    this.showLoadingIcon = false;
                    arrivedMessages = newMessages;
                    resetScrollBar = true;
                    scrollBarValue = 0;
                });
            }
        }

        public void SendChatMessage()
        {
            string messText = textInput.value;

            // The message is added to arrivedMessages whatever the sent flag is; only a true flag
            // clears the input in the next Update.
            if (!String.IsNullOrEmpty(messText))
            {
                var message = new ChatMsgDBO(chatFriendId, messText);

                this.showLoadingIcon = true;
                ParseDBAdapter.SendChatMessage(message, sent =>
                {
                    this.showLoadingIcon = false;
                    messageSent = sent;
                    arrivedMessages.Add(message);
                });
            }
        }
    }
}
