/*
 * Fills one challenge row in one of three modes and keeps it current each frame. InitializeActive
 * shows a received challenge with the sender's name, photo and score. InitializeSent shows the
 * recipient instead, hides the map button and removes UIButtonActivate components.
 * InitializePlayed compares the local player's score with the opponent's and shows the win, draw
 * or lose label. Update drives the countdown for active challenges, runs InitializePlayed while
 * played_line_initialized is false, and retries a missing opponent photo, using is_sender_logged
 * to pick which side is the opponent.
 */
using System;
using System.Linq;
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;

namespace VelvoNia.UIParts
{
    public class ChallengeGUI : MonoBehaviour
    {
        public UITexture PhotoSprite;
        public UITexture PlayerRank;
        public EmojiLabel NameLabel;
        public UILabel ScoreLabel;
        public UILabel EventNameLabel;
		public UIButton CenterOnMapButton;
		public UISlider TimeLeftSlider;
		public UILabel TimeLeftLabel;
		public UILabel FinishedLabel;
        // played table fields
        public UILabel SecondScoreLabel;
        public UILabel WinLabel;
        public UILabel DrawLabel;
        public UILabel LoseLabel;

        public string player_id;
        public string fb_id;
		
		/// <summary>
		/// True when the local player sent the challenge, so the recipient is the one pictured.
		/// </summary>
		private bool is_sender_logged = false;
		/// <summary>
		/// While this is false, Update calls InitializePlayed every frame; rows that are given only
		/// a Challenge start in this state.
		/// </summary>
		private bool played_line_initialized = false;
        /// <summary>
        /// Set in Update when the pictured player has no photo, so that a later frame tries to load
        /// it.
        /// </summary>
        private bool empty_photo = false;

        public ChallengeDBO Challenge { get; set; }

        public void InitializeActive(ChallengeDBO challenge)
        {
			is_sender_logged = false;
			played_line_initialized = true;
            Challenge = challenge;
            NameLabel.EmojiText = challenge.SenderPlayerInfo.Name;
            // An empty EventId is shown as the survival score type, and EventName is used instead
            // of the ID when present.
            string eventId = string.IsNullOrEmpty(challenge.EventId)
                            ? ScoreTypes.Survival.ToString()
                            : challenge.EventId;
            EventNameLabel.text = string.IsNullOrEmpty(challenge.EventName)
                                            ? eventId
                                            : challenge.EventName;

            ScoreLabel.text = challenge.SenderScore.ToString();
            if (PhotoSprite != null)
            {
                PhotoSprite.mainTexture = challenge.SenderPlayerInfo.Photo;
            }
            if (PlayerRank != null)
            {
                PlayerRank.mainTexture = PhotoLoader.GetRankPhoto(challenge.Rank);
            }

			// check is it a new challege or arleady accepted
			if (!challenge.IsNew) {
				var tween = EventNameLabel.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
				if (tween != null) {
					tween.enabled = false;
				}
			} else {
                // The flag is cleared on first display and SocialEx is notified. The name tween
                // stays enabled only on this first showing, because later calls take the branch
                // above and disable it.
                challenge.IsNew = false;
				if (SocialEx.Instance != null)
					SocialEx.Instance.OnUpdateChallengeNotify();
			}
			
            if (CenterOnMapButton != null) { 
                CenterOnMapButton.gameObject.SetActive(true);
            }
        }

        public void InitializeSent(ChallengeDBO challenge)
        {
			is_sender_logged = true;
			played_line_initialized = true;
            Challenge = challenge;
            NameLabel.EmojiText = challenge.RecipPlayerInfo.Name;
            string eventId = string.IsNullOrEmpty(challenge.EventId)
                            ? ScoreTypes.Survival.ToString()
                            : challenge.EventId;
            EventNameLabel.text = string.IsNullOrEmpty(challenge.EventName)
                                            ? eventId
                                            : challenge.EventName;

            ScoreLabel.text = challenge.SenderScore.ToString();
            if (PhotoSprite != null)
            {
				PhotoSprite.mainTexture = challenge.RecipPlayerInfo.Photo;
            }
            if (PlayerRank != null)
            {
				PlayerRank.mainTexture = PhotoLoader.GetRankPhoto(challenge.Rank);
            }

			var tween = EventNameLabel.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
			if (tween != null) {
				tween.enabled = false;
			}
            if (CenterOnMapButton != null) { 
                CenterOnMapButton.gameObject.SetActive(false);
            }

            //disable buttons
            foreach (var button in GetComponents(typeof(UIButtonActivate)).Cast<UIButtonActivate>())
            {
                // Once these components are removed, clicking the row no longer triggers the
                // actions they provide.
                Destroy(button);
            }
        }

        public void InitializePlayed(ChallengeDBO challenge) {
            Challenge = challenge;

            if (EventNameLabel != null)
            {
                EventNameLabel.text = string.IsNullOrEmpty(challenge.EventName)
                                                ? challenge.EventId
                                                : challenge.EventName;
            }



            int myScore = 0;
            int opponentScore = 0;

            Texture2D opponentPhoto = null;

            if (GlobalEx.player != null)
            {
                // myScore is the sender's score when the local player sent the challenge,
                // otherwise the recipient's. opponentScore is the sender's score when the local
                // player is the recipient, otherwise the recipient's.
                myScore = challenge.SenderId == GlobalEx.player.ID ? challenge.SenderScore : challenge.RecipientScore;
                opponentScore = challenge.RecipientId == GlobalEx.player.ID
                                    ? challenge.SenderScore
                                    : challenge.RecipientScore;
                opponentPhoto = challenge.RecipientId == GlobalEx.player.ID ? challenge.SenderPlayerInfo.Photo : challenge.RecipPlayerInfo.Photo;
				
				is_sender_logged = challenge.SenderId == GlobalEx.player.ID;
				// This flag is set only when GlobalEx.player exists, so until then Update reruns
				// this method every frame.
				played_line_initialized = true;
            }

            bool isWin = false;
            bool isDraw = false;
            bool isLose = false;
            // Equal scores are checked first, so two equal negative scores show DRAW. Otherwise
            // any negative score counts as Expired and is shown on the draw label. For example,
            // 120 against 90 is a win, and -1 against 50 is Expired.
            if (myScore == opponentScore)
            {
                isDraw = true;
                if (DrawLabel != null)
                    DrawLabel.text = Localization.Get("DRAW");
            }
            else if (myScore < 0 || opponentScore < 0)
            {
                isDraw = true;
                if (DrawLabel != null)
                    DrawLabel.text = Localization.Get("Expired");
            }
            else
            {
                if (myScore > opponentScore)
                {
                    isWin = true;
                }
                else
                {
                    isLose = true;
                }
            }


            if (PhotoSprite != null)
            {
                PhotoSprite.mainTexture = opponentPhoto;
            }
            if (PlayerRank != null)
            {
				PlayerRank.mainTexture = PhotoLoader.GetRankPhoto(challenge.Rank);
            }
            if (WinLabel != null)
            {
                NGUITools.SetActive(WinLabel.gameObject, isWin);
            }
            if (DrawLabel != null)
            {
                NGUITools.SetActive(DrawLabel.gameObject, isDraw);
            }
            if (LoseLabel != null)
            {
                NGUITools.SetActive(LoseLabel.gameObject, isLose);
            }

            if (NameLabel != null && GlobalEx.player != null)
            {
                // Like the block above, this reads GlobalEx.player only when it is set.
                NameLabel.EmojiText = challenge.SenderId == GlobalEx.player.ID
                                        ? challenge.RecipPlayerInfo.Name
                                        : challenge.SenderPlayerInfo.Name;
            }
            if (ScoreLabel != null)
                ScoreLabel.text = Mathf.Max(myScore, 0).ToString();
            if (SecondScoreLabel != null)
                SecondScoreLabel.text = Mathf.Max(opponentScore, 0).ToString();

            if (FinishedLabel != null)
            {
                try
                {
                    // As in ChatBubble, a failed local-time conversion is logged and the raw time
                    // is formatted instead; this format separates the hour and minutes with a
                    // dash.
                    FinishedLabel.text = challenge.Finished.ToLocalTime().ToString("dd-MMM-yy hh-mm");
                }
                catch (Exception ex)
                {
                    VelvoNia.Helpers.Logger.LogException(ex);
                    FinishedLabel.text = challenge.Finished.ToString("dd-MMM-yy hh-mm");
                }
            }

            if (GlobalEx.player != null)
            {
                // When the local player has already seen the result, the tweens on all three
                // result labels are disabled so none of them keeps animating.
                if ((
                        (challenge.RecipientId == GlobalEx.player.ID && challenge.RecipSawResult) ||
                        (challenge.SenderId == GlobalEx.player.ID && challenge.SawResult)
                    )
                )
                {
                    TweenAlpha winTween = null;
                    if (WinLabel != null)
                    {
                        winTween = WinLabel.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
                        if (winTween != null)
                        {
                            winTween.enabled = false;
                        }
                    }
                    if (DrawLabel != null)
                    {
                        winTween = DrawLabel.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
                        if (winTween != null)
                        {
                            winTween.enabled = false;
                        }
                    }
                    if (LoseLabel != null)
                    {
                        winTween = LoseLabel.gameObject.GetComponent(typeof(TweenAlpha)) as TweenAlpha;
                        if (winTween != null)
                        {
                            winTween.enabled = false;
                        }
                    }
                }
            }

            if (CenterOnMapButton != null)
            {
                CenterOnMapButton.gameObject.SetActive(false);
            }

            //disable buttons
            foreach (var button in GetComponents(typeof(UIButtonActivate)).Cast<UIButtonActivate>())
            {
                Destroy(button);
            }
        }

        public void CenterOnMap()
        {
            if (ChallengeManager.Instance != null)
            {
                // Survival, or an empty event ID, centers with an empty string; any other event
                // passes its own ID.
                if (string.IsNullOrEmpty(Challenge.EventId) ||
                    Challenge.EventId == ScoreTypes.Survival.ToString())
                {
                    ChallengeManager.Instance.CenterOnMap(string.Empty);
                }
                else
                {
                    ChallengeManager.Instance.CenterOnMap(Challenge.EventId);
                }
            }
        }



        public void Update()
        {
            if (Challenge != null)
            {
				if (Challenge.Active) {
					UpdateProgressBar();
				}
                if (!played_line_initialized) {
                    this.InitializePlayed(Challenge);
                }

				// The opponent is the recipient when the local player sent the challenge, and the
				// sender otherwise.
				SocialPlayerInfo player = (is_sender_logged) ? Challenge.RecipPlayerInfo: Challenge.SenderPlayerInfo;
                // The load runs only on a frame after one that found the photo missing, because
                // empty_photo is set at the end of this block. A loaded photo is stored on the
                // player info and shown on the sprite.
                if (empty_photo && player != null) {
                    if (!string.IsNullOrEmpty(player.PhotoID)) {
                        player.Photo = PhotoLoader.LoadPhoto(player.PhotoID, player.PhotoVersion);
                    }
                    if (player.Photo != null && PhotoSprite != null) {
                        PhotoSprite.mainTexture = player.Photo;
                    }
                }
                empty_photo = (PhotoSprite != null) && (player == null || player.Photo == null);
            }
        }

        public void UpdateProgressBar()
        {
            var challenge = Challenge;
            if (TimeLeftSlider != null && challenge != null)
            {
                // Once the finish time has passed nothing is updated, so the slider and label keep
                // their last values.
                var finalTime = challenge.GetFinishTime();
                if (finalTime > InternetTime.UTCNow)
                {
                    TimeSpan timeLeft = finalTime - InternetTime.UTCNow;
                    // The slider shows the fraction of the lifetime left, with ChallengeLifetime
                    // in days: 1.5 days left of 3 gives 0.5.
                    TimeLeftSlider.value = (float)(timeLeft.TotalDays / ChallengeDBO.ChallengeLifetime);
                    if (TimeLeftLabel != null)
                    {
                        // Total hours are used, so days roll into hours: 1 day 12 h 5 m 9 s shows
                        // 36:05:09, and a single-digit hour gets a leading space, as in "
                        // 2:05:09".
                        string hours = Math.Floor(timeLeft.TotalHours).ToString();
                        hours = hours.Length > 1 ? hours : " " + hours;
                        string minutes = timeLeft.Minutes < 10 ? "0" + timeLeft.Minutes : timeLeft.Minutes.ToString();
                        string seconds = timeLeft.Seconds < 10 ? "0" + timeLeft.Seconds : timeLeft.Seconds.ToString();
                        TimeLeftLabel.text = hours + ":" + minutes + ":" + seconds;
                    }
                }
            }
        }
    }

}
