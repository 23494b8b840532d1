/*
 * Implements the social wrapper on top of the Facebook SDK. It covers initialization, login and
 * logout, loading the player and friends, posting scores and achievements, feed shares, app
 * requests and notifications. Requests go out through FB.API and return to private callbacks.
 * Those callbacks parse the JSON with MiniJSON into SocialPlayerInfo objects, store them in
 * Player, Friends or AllFriends, and then invoke the caller's callback. LogIn and LogOut reset the
 * cached state first. LoadPlayerInfo chains a profile request, a picture request and a local
 * rescale-and-save. Scores and achievements are posted only when the logged-in Facebook player
 * matches GlobalEx.player.
 */
namespace VelvoNia.Wrappers
{
    using Facebook;
    using VelvoNia.Helpers;
    using VelvoNia.Objects;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Facebook.MiniJSON;

    public class FacebookWrapper : SocialWrapper, ISocialWrapper
    {
        /// <summary>
        /// Base for achievement page URLs. SendAchievement appends the name plus ".html", and
        /// ShareAchievement builds icon paths under the same host.
        /// </summary>
        private const string achievements_url = "http://games.example/facebook_achievements/";
        /// <summary>
        /// Reset to false only in LogIn and LogOut.
        /// </summary>
        public bool AllFriendsInfoLoaded;

        public FacebookWrapper()
        {
        }

        public List<SocialPlayerInfo> AllFriends { get; set; }

        public override bool IsLoggedIn
        {
            get
            {
                return FB.IsLoggedIn;
            }
        }

        /// <summary>
        /// The lists are created before FB.Init, so readers find empty lists rather than null. The
        /// callback fires when SDK init completes, or right away if FB.Init throws, so the caller
        /// continues in both cases.
        /// </summary>
        public void Init(Action callback)
        {
            try
            {
                Friends = new List<SocialPlayerInfo>();
                AllFriends = new List<SocialPlayerInfo>();
                FB.Init(delegate {
                    callback();
                }, null, null);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                callback();
            }
        }

        /// <summary>
        /// Clears the cached player and friend data before asking for permissions, so nothing from
        /// a previous account survives. The callback runs on success, on an error response and on a
        /// throw. Errors are only logged, so callers should check IsLoggedIn afterwards.
        /// </summary>
        public override void LogIn(Action callback)
        {
            Analytics.SocialNetworkLogIn("Facebook", "LogIn");
            FriendsInfoLoaded = false;
            AllFriendsInfoLoaded = false;
            Player = null;
            Friends = new List<SocialPlayerInfo>();
            AllFriends = new List<SocialPlayerInfo>();
            try
            {
                // The first argument is a comma-separated list of requested permission scopes.
                FB.Login("email,publish_actions,user_friends", delegate (FBResult result) {
                    if (result.Error != null)
                    {
                        Logger.LogInfo("FB.Login Error Response: " + result.Error);
                    }
                    callback();
                });
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                callback();
            }
        }

        public override void LogOut()
        {
            FriendsInfoLoaded = false;
            AllFriendsInfoLoaded = false;
            Player = null;
            Friends = new List<SocialPlayerInfo>();
            AllFriends = new List<SocialPlayerInfo>();
            // Also clears the shared global list, not just this wrapper's own state.
            GlobalEx.FriendsNotPlayers = new List<SocialPlayerInfo>();
            FB.Logout();
        }

        /// <summary>
        /// Coroutine form of LoadAllFriends, to be run with StartCoroutine. It starts the
        /// callback-based overload, yields one frame at a time until that callback clears wait, and
        /// then passes AllFriends on.
        /// </summary>
        public IEnumerator LoadAllFriends(Action<IEnumerable<SocialPlayerInfo>> callbackFinished)
        {
            bool wait = true;
            LoadAllFriends(() => {
                Logger.LogInfo("LoadAllFriends " + AllFriends.Count);
                foreach (SocialPlayerInfo info in AllFriends)
                {
                    Logger.LogInfo(info.Name);
                }
                wait = false;
            });
            while (wait)
            {
                yield return null;
            }
            callbackFinished(AllFriends);
        }

        public IEnumerator DownloadPlayerPhoto(SocialPlayerInfo player, Action callback)
        {
            // A square texture of photoSize is allocated first. Once the download finishes,
            // LoadImageIntoTexture fills it with the downloaded image.
            player.Photo = new Texture2D(photoSize, photoSize);
            WWW www = new WWW(player.PhotoUrl);
            while (!www.isDone)
            {
                yield return null;
            }
            www.LoadImageIntoTexture(player.Photo);
            callback();
        }

        public override void SendAchievement(string achievementName, int percentage)
        {
            // Only a finished achievement is posted: percentage must be exactly 100, so 99 sends
            // nothing. The cached Facebook player must also have the same id as GlobalEx.player.
            if ((((percentage == 100) && IsLoggedIn) && ((GlobalEx.player != null) && (Player != null))) && (GlobalEx.player.FB_id == Player.FB_id))
            {
                try
                {
                    Logger.LogInfo("Sending achievement... " + achievementName);
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    // For example, an achievement named "ace" becomes achievements_url +
                    // "ace.html".
                    parameters["achievement"] = achievements_url + achievementName + ".html";
                    // The response is ignored. Only exceptions thrown synchronously by the call
                    // reach the catch below.
                    FB.API(GlobalEx.player.FB_id + "/achievements", HttpMethod.POST, fbResult => {}, parameters);
                }
                catch (Exception exception)
                {
                    Logger.LogException(exception);
                }
            }
        }

        /// <summary>
        /// Logs the player's achievements JSON, or the error wrapped in an exception.
        /// GlobalEx.player must be non-null.
        /// </summary>
        public void ShowPlayerAchievements()
        {
            Logger.LogInfo("ShowPlayerAchievements ... ");
            FB.API(GlobalEx.player.FB_id + "/achievements", HttpMethod.GET, delegate (FBResult fbResult) {
                if (!string.IsNullOrEmpty(fbResult.Error))
                {
                    Logger.LogException(new Exception(fbResult.Error));
                }
                else
                {
                    Logger.LogInfo(fbResult.Text);
                }
            });
        }

        public void ShowGameAchievements()
        {
            Logger.LogInfo("ShowGameAchievements ... ");
            // Same as ShowPlayerAchievements, but queries the app's achievements through FB.AppId.
            FB.API(FB.AppId + "/achievements", HttpMethod.GET, delegate (FBResult fbResult) {
                if (!string.IsNullOrEmpty(fbResult.Error))
                {
                    Logger.LogException(new Exception(fbResult.Error));
                }
                else
                {
                    Logger.LogInfo(fbResult.Text);
                }
            });
        }

        public void SendScore(string scoreValue)
        {
            // Passes an empty board id, which the Facebook override does not use.
            SendScore(string.Empty, scoreValue);
        }

        /// <summary>
        /// boardId is ignored. scoreValue is posted unchanged to the player's /scores edge, under
        /// the same identity check as SendAchievement.
        /// </summary>
        public override void SendScore(string boardId, string scoreValue)
        {
            try
            {
                if ((IsLoggedIn && (GlobalEx.player != null)) && ((Player != null) && (GlobalEx.player.FB_id == Player.FB_id)))
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters["score"] = scoreValue;
                    FB.API(GlobalEx.player.FB_id + "/scores", HttpMethod.POST, delegate (FBResult fbResult) {
                        Logger.LogInfo(string.Concat(new object[] { "Score sended to Facebook... fbResult.Error: ", fbResult.Error, " fbResult.Text: ", fbResult.Text, " scoreValue: ", scoreValue }));
                    }, parameters);
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        /// <summary>
        /// Static, with no login check before the request dialog is opened.
        /// </summary>
        public static void SendInvitation(string recipientFbIds)
        {
            string title = "Invitation";
            string message = "Install Air Attack 2.. it's awesome";
            // recipientFbIds is a comma-separated list of Facebook ids. For example, "1,2" sends the
            // request to two users.
            FB.AppRequest(message, recipientFbIds.Split(new char[] { ',' }), null, null, null, string.Empty, title, null);
        }

        public static void SendFeedToFriend(FBFeedObject feed)
        {
        }

        public static void PostOnTimeline(FBFeedObject feed)
        {
        }

        /// <summary>
        /// Returns whether a feed dialog was opened. The id is lowercased, so "ACE" and "ace" share
        /// the flag key "glob_ach_sent_ace". Outside test mode, each achievement is shared at most
        /// once and only at 100 percent. Test mode skips both checks but still sets the flag.
        /// </summary>
        public bool ShareAchievement(string achievementID, string achievementName, string achievementDescription, int percentage, bool test = false)
        {
            achievementID = achievementID.ToLower();
            bool shared = (test || ((percentage == 100) && !CloudPrefsWrapper.GetBool("glob_ach_sent_" + achievementID, false)));
            if (shared)
            {
                // The flag is stored before the feed result is known, so a cancelled or failed
                // post will not be offered again.
                CloudPrefsWrapper.SetBool("glob_ach_sent_" + achievementID, true);
                FB.Feed(string.Empty, "http://games.example/_index.html", achievementName, "Air Attack 2", achievementDescription, "http://games.example/facebook_achievements/images/icon_" + achievementID + ".png", string.Empty, string.Empty, string.Empty, string.Empty, null, delegate (FBResult fbres) {
                    Logger.LogInfo(fbres.Text + fbres.Error);
                });
            }
            return shared;
        }

        /// <summary>
        /// Posts an app notification to fb_id's /notifications edge with the current access token.
        /// The default empty id makes the path just "/notifications". No result callback is given.
        /// </summary>
        public static void SendNotification(string fb_id = "")
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("template", "You have friends waiting to play with you");
            dictionary.Add("href", "http://www.games.example/");
            dictionary.Add("access_token", FB.AccessToken);
            FB.API(fb_id + "/notifications", HttpMethod.POST, null, dictionary);
        }

        /// <summary>
        /// Loads friends who use the app into Friends. A null result or a logged-out state leaves
        /// an empty list, and the callback is invoked in every branch.
        /// </summary>
        public override void LoadFriends(Action callback)
        {
            if (FB.IsLoggedIn)
            {
                ApiLoadFriendsInfo(delegate (List<SocialPlayerInfo> result) {
                    if (result != null)
                    {
                        Friends = result;
                    }
                    else
                    {
                        Friends = new List<SocialPlayerInfo>();
                    }
                    callback();
                }, true);
            }
            else
            {
                Friends = new List<SocialPlayerInfo>();
                callback();
            }
        }

        /// <summary>
        /// Same pattern as LoadFriends, but it loads invitable friends with picture URLs into
        /// AllFriends.
        /// </summary>
        public void LoadAllFriends(Action callback)
        {
            if (FB.IsLoggedIn)
            {
                ApiLoadFriendsInfo(delegate (List<SocialPlayerInfo> result) {
                    if (result != null)
                    {
                        AllFriends = result;
                    }
                    else
                    {
                        AllFriends = new List<SocialPlayerInfo>();
                    }
                    callback();
                }, false);
            }
            else
            {
                AllFriends = new List<SocialPlayerInfo>();
                callback();
            }
        }

        /// <summary>
        /// Chains three steps: the profile request, storing the result in Player, then the photo
        /// load, before calling back with the profile. A failed profile parse sets Player to null
        /// and calls back with null without loading a photo.
        /// </summary>
        public override void LoadPlayerInfo(Action<SocialPlayerInfo> callback)
        {
            if (FB.IsLoggedIn)
            {
                ApiLoadPlayerInfo(FB.UserId, delegate (SocialPlayerInfo result) {
                    Player = result;
                    if (result == null)
                    {
                        callback(null);
                        return;
                    }
                    LoadPlayerPhoto(delegate {
                        callback(result);
                    });
                });
            }
            else
            {
                Player = null;
                callback(null);
            }
        }

        /// <summary>
        /// Fetches the profile picture, then replaces Player.Photo with a rescaled copy that is
        /// saved to a fixed local slot and read back. The completion callback is invoked only from
        /// the logged-in branch.
        /// </summary>
        private void LoadPlayerPhoto(Action callbackLoadPlayerPhotoFinished)
        {
            if (FB.IsLoggedIn)
            {
                ApiLoadPlayerIcon(Player, delegate (string id) {
                    // Round-tripping through JPG bytes gives a new texture that is separate from
                    // the SDK one, which TextureScale can then resize in place.
                    byte[] bytes = Player.Photo.EncodeToJPG();
                    Texture2D source = new Texture2D(photoSize, photoSize);
                    source.LoadImage(bytes);
                    TextureScale.Bilinear(source, photoSize, photoSize);
                    PhotoLoader.SavePhoto("000", 0, source);
                    Player.Photo = PhotoLoader.LoadPhoto("000", 0);
                    callbackLoadPlayerPhotoFinished();
                });
            }
        }

        /// <summary>
        /// onlyPlayers chooses the endpoint. True uses "me/friends", parsed by CallbackFriendsInfo.
        /// False uses invitable_friends with picture fields, parsed by CallbackAllFriendsInfo. The
        /// logging reads GlobalEx.player.FB_id, so GlobalEx.player must be set.
        /// </summary>
        private void ApiLoadFriendsInfo(Action<List<SocialPlayerInfo>> callbackApiLoadFriendsInfoFinished, bool onlyPlayers)
        {
            Logger.LogInfo("FB.UserId " + FB.UserId);
            Logger.LogInfo("GlobalEx.player.FB_id " + GlobalEx.player.FB_id);
            if (onlyPlayers)
            {
                FB.API("me/friends", HttpMethod.GET, delegate (FBResult result) {
                    CallbackFriendsInfo(result, callbackApiLoadFriendsInfoFinished);
                });
            }
            else
            {
                // The requested picture size is half of photoSize, using integer division before
                // the float cast. A photoSize of 128 gives width(64).height(64), and 129 also
                // gives 64.
                FB.API(GlobalEx.player.FB_id + string.Format("/invitable_friends?fields=id,name,picture.width({0}).height({0})", Mathf.RoundToInt((float) (photoSize / 2))), HttpMethod.GET, delegate (FBResult result) {
                    CallbackAllFriendsInfo(result, callbackApiLoadFriendsInfoFinished);
                });
            }
        }

        private void ApiLoadPlayerInfo(string facebook_id, Action<SocialPlayerInfo> ApiLoadPlayerInfoFinished)
        {
            // A GET on a bare user id returns that user's profile JSON, which CallbackPlayerInfo
            // parses.
            FB.API(facebook_id, HttpMethod.GET, delegate (FBResult result) {
                CallbackPlayerInfo(result, ApiLoadPlayerInfoFinished);
            });
        }

        private void ApiLoadPlayerIcon(SocialPlayerInfo social_player, Action<string> callbackApiLoadPlayerIconFinished)
        {
            // With photoSize 128 the path is "<id>/picture?width=128&height=128".
            FB.API(social_player.FB_id + "/picture?width=" + photoSize + "&height=" + photoSize, HttpMethod.GET, delegate (FBResult result) {
                CallbackPicture(result, social_player, callbackApiLoadPlayerIconFinished);
            });
        }

        private void CallbackFriendsInfo(FBResult result, Action<List<SocialPlayerInfo>> callback)
        {
            List<SocialPlayerInfo> list = new List<SocialPlayerInfo>();
            Logger.LogInfo(result.Text);
            // An empty response yields an empty list. A non-empty one must be a JSON object; a
            // missing "data" array also yields an empty list, and its entries must each have "id"
            // and "name", or the parsing throws.
            if (!string.IsNullOrEmpty(result.Text))
            {
                Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
                KeyValuePair<string, object> pair = dictionary.First<KeyValuePair<string, object>>();
                object obj2 = null;
                dictionary.TryGetValue("data", out obj2);
                List<object> list2 = obj2 as List<object>;
                // The null-coalescing makes a missing or non-array "data" loop zero times instead
                // of throwing.
                foreach (object obj3 in list2 ?? new List<object>())
                {
                    Dictionary<string, object> data = obj3 as Dictionary<string, object>;
                    SocialPlayerInfo item = new SocialPlayerInfo {
                        FB_id = data["id"].ToString(),
                        Name = data["name"].ToString()
                    };
                    list.Add(item);
                }
            }
            callback(list);
        }

        /// <summary>
        /// Parses invitable friends like CallbackFriendsInfo and also takes the photo URL from each
        /// entry. The expected shape is "picture" holding a nested object with "url". For example,
        /// {"picture":{"data":{"url":"u"}}} sets PhotoUrl to "u". Entries without "picture" keep
        /// PhotoUrl unset.
        /// </summary>
        private void CallbackAllFriendsInfo(FBResult result, Action<List<SocialPlayerInfo>> callback)
        {
            List<SocialPlayerInfo> list = new List<SocialPlayerInfo>();
            Logger.LogInfo(result.Text);
            if (!string.IsNullOrEmpty(result.Text))
            {
                Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
                KeyValuePair<string, object> pair = dictionary.First<KeyValuePair<string, object>>();
                object obj2 = null;
                dictionary.TryGetValue("data", out obj2);
                List<object> list2 = obj2 as List<object>;
                foreach (object obj3 in list2 ?? new List<object>())
                {
                    Dictionary<string, object> data = obj3 as Dictionary<string, object>;
                    SocialPlayerInfo item = new SocialPlayerInfo {
                        FB_id = data["id"].ToString(),
                        Name = data["name"].ToString()
                    };
                    foreach (string str in data.Keys)
                    {
                        Logger.LogInfo("key: " + str + " value: " + data[str]);
                        if (str == "picture")
                        {
                            // If "picture" is present but is not a JSON object, the cast gives
                            // null and reading Keys throws.
                            Dictionary<string, object> dictionary3 = data[str] as Dictionary<string, object>;
                            foreach (string str2 in dictionary3.Keys)
                            {
                                Logger.LogInfo("picture... key: " + str2 + " value: " + dictionary3[str2]);
                                // Every nested object under "picture" is scanned for "url". If
                                // several have one, the last one visited wins.
                                if (dictionary3[str2] is Dictionary<string, object>)
                                {
                                    Dictionary<string, object> dictionary4 = dictionary3[str2] as Dictionary<string, object>;
                                    foreach (string str4 in dictionary4.Keys)
                                    {
                                        if (str4 == "url")
                                        {
                                            item.PhotoUrl = dictionary4[str4].ToString();
                                            Logger.LogInfo("picture... kk: " + str4 + " value: " + dictionary4[str4]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    list.Add(item);
                }
            }
            callback(list);
        }

        /// <summary>
        /// Expects "id", "first_name" and "last_name", and joins the names as "First Last".
        /// Unparsable text or a missing key lands in the catch, which passes null on to
        /// LoadPlayerInfo.
        /// </summary>
        private void CallbackPlayerInfo(FBResult result, Action<SocialPlayerInfo> callback)
        {
            try
            {
                Dictionary<string, object> dictionary = Json.Deserialize(result.Text) as Dictionary<string, object>;
                Logger.LogInfo(result.Text);
                callback(new SocialPlayerInfo {
                    FB_id = dictionary["id"].ToString(),
                    Name = dictionary["first_name"].ToString() + " " + dictionary["last_name"].ToString()
                });
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                callback(null);
            }
        }

        private void CallbackPicture(FBResult result, SocialPlayerInfo social_player, Action<string> callback)
        {
            try
            {
                social_player.Photo = result.Texture;
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
            finally
            {
                // The finally block always invokes the callback with the id, even if reading the
                // texture throws, so the photo chain in LoadPlayerPhoto still continues.
                callback(social_player.FB_id);
            }
        }

        /// <summary>
        /// Logs an error response, or a success response with or without its text.
        /// </summary>
        private void NotificationCallback(FBResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                Debug.LogError("Error Response:\n" + result.Error);
            }
            else if (!string.IsNullOrEmpty(result.Text))
            {
                Debug.Log("Success Response:\n" + result.Text);
            }
            else
            {
                Debug.Log("Success Response:\n");
            }
        }
    }
}
