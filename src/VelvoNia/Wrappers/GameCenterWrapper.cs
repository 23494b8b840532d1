/*
 * Implements the social wrapper on top of Unity's Social API. Login authenticates the local user.
 * LogOut only records a local logged-out flag, which IsLoggedOut reports while the platform
 * session is still active. Scores and achievements are reported under ids prefixed with "grp.".
 * Friends come from the local user's friend list, and the player's photo is downscaled and stored
 * locally when too large. LoadFriendsScore queries the leaderboard once per friend and calls back
 * after every response has arrived.
 */
namespace VelvoNia.Wrappers
{
    using VelvoNia.Helpers;
    using VelvoNia.Objects;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    public class GameCenterWrapper : SocialWrapper, ISocialWrapper
    {
        /// <summary>
        /// Leaderboard id set by the constructor and used only by LoadFriendsScore.
        /// </summary>
        private string leaderboardID = string.Empty;
        /// <summary>
        /// Set by LogOut, which records the logout locally and makes no platform call.
        /// </summary>
        private bool userLoggedOut;

        public GameCenterWrapper(string leaderBoardId)
        {
            this.leaderboardID = leaderBoardId;
        }

        public override bool IsLoggedIn
        {
            get
            {
                return ((Social.localUser != null) && Social.localUser.authenticated);
            }
        }

        /// <summary>
        /// The getter clears the flag once the user is no longer authenticated. It therefore reads
        /// true only while authenticated after LogOut, and it stays false after any loss of
        /// authentication until LogOut runs again.
        /// </summary>
        public override bool IsLoggedOut
        {
            get
            {
                if (!this.IsLoggedIn)
                {
                    this.userLoggedOut = false;
                }
                return this.userLoggedOut;
            }
            set
            {
                this.userLoggedOut = value;
            }
        }

        /// <summary>
        /// Like the Facebook version, this invokes callback when the attempt ends, and
        /// login_waiting is cleared on every path.
        /// </summary>
        public override void LogIn(Action callback)
        {
            base.FriendsInfoLoaded = false;
            login_waiting = true;
            try
            {
                if (Social.localUser != null)
                {
                    // The authentication result is ignored. Callers read IsLoggedIn after the
                    // callback.
                    Social.localUser.Authenticate(delegate (bool ok) {
                        login_waiting = false;
                        callback();
                    });
                }
                else
                {
                    login_waiting = false;
                    callback();
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                login_waiting = false;
                callback();
            }
        }

        public override void LogOut()
        {
            base.FriendsInfoLoaded = false;
            Player = null;
            Friends = new List<SocialPlayerInfo>();
            this.userLoggedOut = true;
        }

        /// <summary>
        /// Loads the player and discards the result, keeping only the side effect on Player.
        /// </summary>
        public void LoadPlayer(Action callback)
        {
            this.LoadPlayerInfo(delegate (SocialPlayerInfo res) {
                callback();
            });
        }

        public override void SendAchievement(string achievementName, int percentage)
        {
            try
            {
                double progress = percentage;
                // The achievement id gets the "grp." prefix, so "ace" at 50 percent is reported as
                // "grp.ace" with progress 50.
                Social.ReportProgress("grp." + achievementName, progress, delegate (bool res) {
                    Logger.LogInfo(string.Concat(new object[] { "Achievement sended to GameCenter... response: ", res, ", Id: grp.", achievementName, ", progress:", percentage }));
                });
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        public override void SendScore(string scoreType, string scoreValue)
        {
            try
            {
                long num = 0L;
                // A non-numeric value such as "12a" sends nothing and logs nothing.
                if (long.TryParse(scoreValue, out num))
                {
                    // scoreType is compared with the enum member names. Any other type is ignored.
                    if (scoreType == ScoreTypes.Campaign.ToString())
                    {
                        Social.ReportScore(num, "grp.Campaign", delegate (bool res) {
                            Logger.LogInfo("Score sended to GameCenter... response: " + res + ", boardId: grp.Campaign, scoreValue: " + scoreValue);
                        });
                    }
                    else if (scoreType == ScoreTypes.Survival.ToString())
                    {
                        Social.ReportScore(num, "grp.AA2_Survival_ID", delegate (bool res) {
                            Logger.LogInfo("Score sended to GameCenter... response: " + res + ", boardId: grp.AA2_Survival_ID, scoreValue: " + scoreValue);
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        public void SendInvitation(string recipientFbIds)
        {
        }

        public void SendNotification(FBFeedObject feed)
        {
        }

        /// <summary>
        /// The callback is always invoked. FriendsInfoLoaded becomes true after a platform
        /// response, even a failed one, but not when there is no local user.
        /// </summary>
        public override void LoadFriends(Action callback)
        {
            if (Social.localUser != null)
            {
                Social.localUser.LoadFriends(delegate (bool ok) {
                    if (!ok)
                    {
                        Friends = new List<SocialPlayerInfo>();
                        Debug.Log("GameCenter LoadFriendsInfo failed.");
                    }
                    else
                    {
                        List<SocialPlayerInfo> list = new List<SocialPlayerInfo>();
                        if (Social.localUser.friends != null)
                        {
                            foreach (IUserProfile profile in Social.localUser.friends)
                            {
                                // GC_id holds the platform profile id, which LoadFriendsScore uses
                                // to match leaderboard entries.
                                list.Add(new SocialPlayerInfo { Name = profile.userName, Photo = profile.image, GC_id = profile.id });
                            }
                        }
                        Friends = list;
                    }
                    base.FriendsInfoLoaded = true;
                    callback();
                });
            }
            else
            {
                Friends = new List<SocialPlayerInfo>();
                callback();
            }
        }

        /// <summary>
        /// Synchronous: it builds Player from the local user and calls back immediately. An image
        /// wider or taller than photoSize is re-encoded, scaled to a square, saved to a fixed slot
        /// and reloaded. With photoSize 128, a 256x256 image becomes 128x128 and a 100x100 one is
        /// kept as is.
        /// </summary>
        public override void LoadPlayerInfo(Action<SocialPlayerInfo> callback)
        {
            if (Social.localUser != null)
            {
                Texture2D image = Social.localUser.image;
                if (image != null)
                {
                    if ((image.width > photoSize) || (image.height > photoSize))
                    {
                        byte[] bytes = image.EncodeToJPG();
                        Texture2D source = new Texture2D(photoSize, photoSize);
                        source.LoadImage(bytes);
                        TextureScale.Bilinear(source, photoSize, photoSize);
                        PhotoLoader.SavePhoto("000", 0, source);
                        image = PhotoLoader.LoadPhoto("000", 0);
                    }
                }
                Player = new SocialPlayerInfo { Name = Social.localUser.userName, Photo = image, GC_id = Social.localUser.id };
            }
            else
            {
                Player = null;
            }
            callback(Player);
        }

        /// <summary>
        /// Sends one LoadScores request per friend against leaderboardID and takes that friend's
        /// highest value. stillLoading holds the pending ids, and the callback fires once the last
        /// response empties it. A null or empty Friends list calls back at once.
        /// </summary>
        private void LoadFriendsScore(Action callback)
        {
            List<string> stillLoading = new List<string>();
            if ((Friends != null) && (Friends.Count > 0))
            {
                foreach (SocialPlayerInfo friend in Friends)
                {
                    stillLoading.Add(friend.GC_id);
                    Social.LoadScores(this.leaderboardID, delegate (IScore[] scores) {
                        try
                        {
                            // If a friend has no matching entry, FirstOrDefault returns null and
                            // the access throws. A value above int.MaxValue makes int.Parse throw.
                            // Both cases fall to the catch and give a score of 0.
                            friend.Score = int.Parse(scores.Where<IScore>(delegate (IScore score) {
                                return score.userID == friend.GC_id;
                            }).OrderByDescending<IScore, long>(delegate (IScore score) {
                                return score.value;
                            }).FirstOrDefault<IScore>().value.ToString());
                        }
                        catch
                        {
                            friend.Score = 0;
                        }
                        // Remove drops one occurrence per response, so friends who share an id are
                        // still counted down correctly.
                        stillLoading.Remove(friend.GC_id);
                        if (stillLoading.Count == 0)
                        {
                            callback();
                        }
                    });
                }
            }
            else
            {
                callback();
            }
        }

        public override void ShowAchievementsUI()
        {
            Social.ShowAchievementsUI();
        }

        public override void ShowLeaderboardUI()
        {
            Social.ShowLeaderboardUI();
        }
    }
}
