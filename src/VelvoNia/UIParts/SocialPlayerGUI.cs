/*
 * A Unity row widget that shows one social player (name, photo, rank badge, scores, leaderboard
 * position) and wires its buttons to challenge, invite and chat actions. A Fill method fills the
 * widgets and stores the player's ids. The button handlers later act on those stored ids and on
 * the score fields. The unread-chat event from SocialEx only raises a flag, which Update turns
 * into a refresh of the notify badge on the next frame. Update also keeps retrying a missing photo
 * for rows filled through FillChatPlayerInfo.
 */
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using VelvoNia.Objects;
using System.Linq;
using System;

namespace VelvoNia.UIParts
{
    public class SocialPlayerGUI : MonoBehaviour
    {
        /// <summary>
        /// NameLabel, OrderLabel and ScoreLabel are used without a null check on the paths that
        /// touch them, so they must be assigned. Every other widget reference is checked before
        /// each use and may be left empty on a prefab.
        /// </summary>
        public UIButton InviteButton;
        public UIButton ChallengeButton;
        public UIButton ChatButton;
        public UITexture ChallengeSentTexture;
        public UITexture PhotoSprite;
        public UITexture PlayerRank;
        public EmojiLabel NameLabel;
        public UILabel ScoreLabel;
        public UILabel ScoreStaticLabel;
        public UILabel LastScoreLabel;
        public UILabel LastScoreStaticLabel;
        public UILabel OrderLabel;
        public UISprite ChatNotify;

        /// <summary>
        /// Set by the event handler and consumed in Update, so the badge refresh runs inside this
        /// component's own frame loop rather than inside the event call.
        /// </summary>
        private bool chatMessagesReloaded = false;
        /// <summary>
        /// Only FillChatPlayerInfo sets this, so the photo retry in Update works only for rows
        /// filled that way.
        /// </summary>
        private SocialPlayerInfo player = null;

        /// <summary>
        /// Written by every Fill method except FillEmptyLine, and read later by the button handlers
        /// and the notify badge.
        /// </summary>
        private string player_id { get; set; }
        private string player_name { get; set; }
        private string fb_id { get; set; }          

        public enum PlayerType
        {
            LoggedPlayer,
            PlayingFriend,
            FriendToInvite,
            EventPlayer
        }

        /// <summary>
        /// A score_value of -1 means no score was supplied. The last-score labels then stay hidden,
        /// and SendChallenge substitutes the stored best score for any value of 0 or less.
        /// </summary>
        private string score_type = null;
        private int score_value = -1;
           

        /// <summary>
        /// If SocialEx.Instance is null when the row is enabled, no handler is attached, and the
        /// badge changes only when a Fill method runs.
        /// </summary>
        void OnEnable()
        {
            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.UnreadedChatMessagesLoaded += ChatMessagesReloaded;
            }
        }

        void OnDisable()
        {
            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.UnreadedChatMessagesLoaded -= ChatMessagesReloaded;
            }
        }

        void ChatMessagesReloaded()
        {
            chatMessagesReloaded = true;
        }

        /// <summary>
        /// True while a photo sprite exists but the chat player has no photo yet. It is recomputed
        /// at the end of each Update.
        /// </summary>
        bool empty_photo = false;
             
        void Update()
        {
            if (chatMessagesReloaded)
            {
                ReloadChatNotify();
                chatMessagesReloaded = false;
            }

            // Uses the flag computed on the previous frame. While it stays true, each frame asks
            // PhotoLoader again with the photo id and version, and shows the texture once it is
            // non-null.
            if(empty_photo
                && player != null)
            {
                if(!string.IsNullOrEmpty(player.PhotoID))
                {
                    player.Photo = PhotoLoader.LoadPhoto(player.PhotoID, player.PhotoVersion);
                }                    
                if(player.Photo != null
                    && PhotoSprite != null)
                {
                    PhotoSprite.mainTexture = player.Photo;
                }
            }
            // Example: PhotoSprite is assigned and player.Photo is still null after the load, so
            // the flag is true and the next frame tries again. Once a texture arrives the flag
            // turns false and the retry stops.
            empty_photo = PhotoSprite != null
                && (player == null || player.Photo == null);
        }

       
        private void ReloadChatNotify()
        {
            // Skipped while no player id is stored, such as after filling with a null leaderboard
            // entry. Otherwise the badge is visible only while the unread-senders list contains
            // this id.
            if (ChatNotify != null && !string.IsNullOrEmpty(player_id))
            {
                NGUITools.SetActive(ChatNotify.gameObject, GlobalEx.UnreadedChatMessagesSenders.Contains(player_id));
            }
        }        


        /// <summary>
        /// Stores the score type and value before delegating, so FillPlayerInfo and a later
        /// SendChallenge see them. The plain FillPlayerInfo overloads leave any earlier score
        /// fields unchanged.
        /// </summary>
        public void FillLeaderboardPlayerInfo(LeaderBoardPlayerInfo playerInfo, PlayerType guiType, string scoreType,
            int scoreValue, bool showChallengeButton, bool showChatButton)
        {          
            score_type = scoreType;
            score_value = scoreValue;
            FillPlayerInfo(playerInfo, guiType, showChallengeButton, showChatButton);
        }

        public void FillPlayerInfo(LeaderBoardPlayerInfo playerInfo, PlayerType guiType, bool showChallengeButton, bool showChatButton)
        {      
            if (playerInfo != null)
            {
                NameLabel.EmojiText = playerInfo.Name;
                // Invite rows have no position or score, so those labels are left as they were.
                if (guiType != PlayerType.FriendToInvite)
                {
                    OrderLabel.text = playerInfo.Position.ToString();
                    ScoreLabel.text = playerInfo.Score.ToString();
                }
            }
            else
            {
                NameLabel.EmojiText = string.Empty;
                if (guiType != PlayerType.FriendToInvite)
                {
                    OrderLabel.text = string.Empty;
                    ScoreLabel.text = string.Empty;
                }
            }

            if (LastScoreLabel != null && LastScoreStaticLabel != null)
            {
                // Example: a LoggedPlayer row with score_value 1200 shows "1200". Any other type,
                // or a value of -1, hides both last-score labels.
                if (guiType == PlayerType.LoggedPlayer && score_value != -1)
                {
                    NGUITools.SetActive(LastScoreLabel.gameObject, true);
                    NGUITools.SetActive(LastScoreStaticLabel.gameObject, true);

                    LastScoreLabel.text = score_value.ToString();
                }
                else
                {
                    NGUITools.SetActive(LastScoreLabel.gameObject, false);
                    NGUITools.SetActive(LastScoreStaticLabel.gameObject, false);
                }
            }

            // A null playerInfo also clears the photo, rank and stored ids below.
            if (PhotoSprite != null)
            {
                PhotoSprite.mainTexture = playerInfo != null ? playerInfo.Photo : null;
            }
         
            if (PlayerRank != null)
            {
                PlayerRank.mainTexture = playerInfo != null ? PhotoLoader.GetRankPhoto(playerInfo.Rank) : null;
            }

            player_id = playerInfo != null ? playerInfo.ID : null;
            fb_id = playerInfo != null ? playerInfo.FB_id : null;
            player_name = playerInfo != null ? playerInfo.Name : null;

            if (ChallengeButton != null)
            {
                NGUITools.SetActive(ChallengeButton.gameObject, showChallengeButton);
            }

           
            // Leaderboard rows always hide the invite button, whatever flags are passed.
            if (InviteButton != null)
            {
                NGUITools.SetActive(InviteButton.gameObject, false);
            }
          
            if (ChatButton != null)
            {
                NGUITools.SetActive(ChatButton.gameObject, showChatButton);

                if (ChatNotify != null)
                {
                    // The badge follows the unread list only when a chat button exists. Without a
                    // chat button the badge is forced hidden in the else branch.
                    NGUITools.SetActive(ChatNotify.gameObject, GlobalEx.UnreadedChatMessagesSenders.Contains(player_id));
                }
            }
            else
            {
                if (ChatNotify != null)
                {
                    NGUITools.SetActive(ChatNotify.gameObject, false);
                }
            }
        }

        /// <summary>
        /// The only fill that keeps the SocialPlayerInfo reference, which enables the photo retry
        /// in Update. playerInfo must be non-null, and the chat button is always shown.
        /// </summary>
        public void FillChatPlayerInfo(SocialPlayerInfo playerInfo)
        {
            player = playerInfo;
            NameLabel.EmojiText = playerInfo.Name;

            if (PhotoSprite != null)
            {
                PhotoSprite.mainTexture = playerInfo.Photo;
            }
            // Seeds the retry flag at once, so the next Update tries to load the photo instead of
            // waiting a frame to compute the flag itself.
            empty_photo = playerInfo.Photo == null;

            player_id = playerInfo.ID;
            fb_id = playerInfo.FB_id;
            player_name = playerInfo.Name;


            if (ChatButton != null)
            {
                NGUITools.SetActive(ChatButton.gameObject, true);

                if (ChatNotify != null)
                {
                    NGUITools.SetActive(ChatNotify.gameObject, GlobalEx.UnreadedChatMessagesSenders.Contains(player_id));
                }
            }
            else
            {
                if (ChatNotify != null)
                {
                    NGUITools.SetActive(ChatNotify.gameObject, false);
                }
            }
        }

        /// <summary>
        /// Invite-style fill: it shows the invite button and hides the challenge button, and leaves
        /// the score labels and the chat button untouched. The badge follows the unread list even
        /// without a chat button, and playerInfo must be non-null.
        /// </summary>
        public void FillPlayerInfo(SocialPlayerInfo playerInfo, PlayerType guiType)
        {            
            NameLabel.EmojiText = playerInfo.Name;           
          
            if (PhotoSprite != null)
            {
                PhotoSprite.mainTexture = playerInfo.Photo;
            }

            player_id = playerInfo.ID;
            fb_id = playerInfo.FB_id;
            player_name = playerInfo.Name;
    
            if (ChallengeButton != null)
            {
                NGUITools.SetActive(ChallengeButton.gameObject, false);
            }

            if (InviteButton != null)
            {
                NGUITools.SetActive(InviteButton.gameObject, true);
            }
          
            if (ChatNotify != null)
            {
                NGUITools.SetActive(ChatNotify.gameObject, GlobalEx.UnreadedChatMessagesSenders.Contains(player_id));
            }
        }

        /// <summary>
        /// Placeholder row shown as "...": it clears the texts and hides the last-score, challenge
        /// and invite widgets. It leaves the stored ids, the photo and the chat widgets as they
        /// were.
        /// </summary>
        public void FillEmptyLine()
        {
            NameLabel.EmojiText = "...";
            ScoreLabel.text = string.Empty;
            OrderLabel.text = string.Empty;

            if (ScoreStaticLabel != null)
            {
                ScoreStaticLabel.text = string.Empty;
            }

            if (LastScoreStaticLabel != null)
            {
                NGUITools.SetActive(LastScoreStaticLabel.gameObject, false);
            }
            if (LastScoreLabel != null)
            {
                NGUITools.SetActive(LastScoreLabel.gameObject, false);
            }

            if (ChallengeButton != null)
            {
                NGUITools.SetActive(ChallengeButton.gameObject, false);
            }

            if (InviteButton != null)
            {
                NGUITools.SetActive(InviteButton.gameObject, false);
            }
        }

        /// <summary>
        /// Relies on an earlier Fill call having stored player_id and fb_id.
        /// </summary>
        public void SendChallenge()
        {
            Logger.LogInfo("SendChallenge clicked... player_id = " + player_id);      
       
            // Example: with score_value -1 and score_type null or empty, the Survival best score
            // is read from ScorePrefs (default 0). With a non-empty score_type, that key is read
            // instead.
            if (score_value <= 0)
            {
                score_value = string.IsNullOrEmpty(score_type) ? ScorePrefs.GetInt(ScoreTypes.Survival, 0) :
                    ScorePrefs.GetInt(score_type, 0);
            }
            // An empty type is passed on to SendChallenge as null, while the lookup above already
            // treats empty like null.
            if (score_type == string.Empty)
            {
                score_type = null;
            }

            Logger.LogInfo("Push notification IOS...");
            SocialPlayerInfo player_s = GlobalEx.Friends.FirstOrDefault(pl => pl.ID == player_id);

            // The Facebook notification goes out only when SendChallenge returns true. Any
            // exception it throws is logged and swallowed, so the UI updates below still run.
            if (SocialEx.Instance != null
                && SocialEx.Instance.SendChallenge(player_s, score_value, score_type))
            {
                try
                {
                    Logger.LogInfo("Before FB SendNotification");
                    FacebookWrapper.SendNotification(fb_id);
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }

            // The sent marker and the disabled button are applied whether or not the challenge
            // call succeeded.
            if (ChallengeSentTexture != null)
            {
                NGUITools.SetActive(ChallengeSentTexture.gameObject, true);
            }

            if (ChallengeButton != null)
            {
                ChallengeButton.isEnabled = false;
            }
        }

        /// <summary>
        /// Logs the invite to analytics, sends the Facebook invitation to fb_id, then messages
        /// SocialEx's game object. DontRequireReceiver avoids an error when no component handles
        /// the message.
        /// </summary>
        public void SendInvitation()
        {
            Analytics.FacebookInvitation();

            Logger.LogInfo("SendInvitation clicked... player_id = " + player_id);    
 
            Logger.LogInfo("Facebook sending invitation...");
            FacebookWrapper.SendInvitation(fb_id);

            if (SocialEx.Instance != null && SocialEx.Instance.gameObject != null)
            {
                SocialEx.Instance.gameObject.SendMessage("OnSendFacebookFriendInvitation",
                    null, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Only records the friend's id and name in GuiChatPage's static fields. Opening the window
        /// is left to whatever reads them.
        /// </summary>
        public void OpenChatWindow()
        {
            Logger.LogInfo("OpenChatWindow clicked... player_id = " + player_id);  
            GuiChatPage.chatFriendId = player_id;
            GuiChatPage.chatFriendName = player_name;
        }
    }
}
