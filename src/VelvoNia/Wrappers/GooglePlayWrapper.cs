using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SocialPlatforms;


using VelvoNia.Helpers;
using VelvoNia.Objects;

using Logger = VelvoNia.Helpers.Logger;

namespace VelvoNia.Wrappers
{
    public class GooglePlayWrapper : SocialWrapper, ISocialWrapper
    {
        string leaderboardID = string.Empty;

        private bool userLoggedOut = false;

        public GooglePlayWrapper(string leaderBoardId)
        {
#if UNITY_ANDROID
            
            leaderboardID = leaderBoardId;
            try
            {
                var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
                    .Build();
                GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
                GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
                GooglePlayGames.PlayGamesPlatform.Activate();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
#endif
        }

        public override bool IsLoggedIn
        {
            get
            {
                if (Social.localUser != null)
                    return Social.localUser.authenticated;
                else
                    return false;
            }
        }

        public override bool IsLoggedOut
        {
            get
            {
                if (!IsLoggedIn)
                {
                    userLoggedOut = false;
                }
                return userLoggedOut;
            }
            set { userLoggedOut = value; }
        }

        public override void LogIn(Action callback)
        {
            FriendsInfoLoaded = false;

            login_waiting = true;
            try
            {
                if (Social.localUser != null)
                {
                    Social.localUser.Authenticate((ok) =>
                        {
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
            catch (Exception e)
            {
                Logger.LogException(e);
                login_waiting = false;
                callback();
            }
        }

        public override void LogOut()
        {
            FriendsInfoLoaded = false;

            Player = null;
            Friends = new List<SocialPlayerInfo>();

            userLoggedOut = true;
        }

        public void LoadPlayer(Action callback)
        {

            LoadPlayerInfo((res) =>
                {
                    callback();
                });
        }

        public override void SendAchievement(string achievementName, int percentage)
        {
            try
            {
                double per = (double)percentage;
                Social.ReportProgress(achievementName, per, (res) =>
                    {
                        Logger.LogInfo("Achievement sended to GPGS... response: " + res + ", Id: " + achievementName + ", progress:" + percentage);
                    });
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }


        public override void SendScore(string scoreType, string scoreValue)
        {
            try
            {
                long value = 0;
                if (long.TryParse(scoreValue, out value))
                {
                    if (scoreType == ScoreTypes.Campaign.ToString())
                    {
                        Social.ReportScore(value, "CAMPAIGN_LEADERBOARD_ID", (res) =>
                                         {
                                             Logger.LogInfo("Campaign Score sended to GameCenter... response: " + res + ", scoreValue: " + scoreValue);
                                         });
                    }
                    else if (scoreType == ScoreTypes.Survival.ToString())
                    {
                        Social.ReportScore(value, "SURVIVAL_LEADERBOARD_ID", (res) =>
                                            {
                                                Logger.LogInfo("Survival Score sended to GameCenter... response: " + res + ", scoreValue: " + scoreValue);
                                            });
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        public void SendInvitation(string recipientFbIds)
        {
        }

        public void SendNotification(FBFeedObject feed)
        {
        }

        public override void LoadFriends(Action callback)
        {
            if (Social.localUser != null)
            {
                Social.localUser.LoadFriends((ok) =>
                    {
                        if (!ok)
                        {
                            Friends = new List<SocialPlayerInfo>();
                            Debug.Log("GameCenter LoadFriendsInfo failed.");
                        }
                        else
                        {
                            List<SocialPlayerInfo> result = new List<SocialPlayerInfo>();
                            if (Social.localUser.friends != null)
                            {
                                foreach (IUserProfile user in Social.localUser.friends)
                                {
                                    result.Add(new SocialPlayerInfo()
                                    {
                                        Name = user.userName,
                                        Photo = user.image,
                                        GC_id = user.id
                                    });
                                }
                            }
                            Friends = result;
                        }
                        FriendsInfoLoaded = true;

                        callback();
                    });
            }
            else
            {
                Friends = new List<SocialPlayerInfo>();
                callback();
            }
        }

        public override void LoadPlayerInfo(Action<SocialPlayerInfo> callback)
        {
            if (Social.localUser != null)
            {
                Texture2D pic = Social.localUser.image;
                if (pic != null && (pic.width > photoSize || pic.height > photoSize))
                {
                    byte[] bytes = pic.EncodeToJPG();
                    Texture2D newTex = new Texture2D(photoSize, photoSize);
                    newTex.LoadImage(bytes);
                    TextureScale.Bilinear(newTex, photoSize, photoSize);

                    PhotoLoader.SavePhoto("000", 0, newTex);
                    pic = PhotoLoader.LoadPhoto("000", 0);

                }

                Player = new SocialPlayerInfo()
                {
                    Name = Social.localUser.userName,
                    Photo = pic,
                    GC_id = Social.localUser.id
                };
            }
            else
                Player = null;

            callback(Player);

        }

        void LoadFriendsScore(Action callback)
        {
            List<string> stillLoading = new List<string>();

            if (Friends != null && Friends.Count > 0)
            {
                foreach (SocialPlayerInfo friend in Friends)
                {
                    stillLoading.Add(friend.GC_id);
                    Social.LoadScores(leaderboardID, (IScore[] scores) =>
                                      {
                                          try
                                          {
                                              friend.Score = int.Parse(scores.Where(score => score.userID == friend.GC_id)
                                                                              .OrderByDescending(score => score.value)
                                                                              .FirstOrDefault().value.ToString());
                                          }
                                          catch
                                          {
                                              friend.Score = 0;
                                          }

                                          stillLoading.Remove(friend.GC_id);
                                          if (stillLoading.Count == 0)
                                              callback();
                                      });
                }
            }
            else
                callback();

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
