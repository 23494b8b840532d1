using UnityEngine;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.UIParts;
using VelvoNia.Wrappers;

namespace VelvoNia
{
    public class SocialEx : MonoBehaviour
    {
        public bool showDebugRequestsOnGUI = false;
        public bool showDebugNotificationsOnGUI = false;

        public UIPanel waitingPanel;

        public GameObject game_center_message_osx;
        public UILabel game_center_message_osx_label;

        public SelectPlayerGUI playerSelector = null;
        public SocialDataPriority NamePriority = SocialDataPriority.LastLogged;
        public SocialDataPriority PhotoPriority = SocialDataPriority.LastLogged;

        public List<SocialPlayerInfo> LoadPhotosList = new List<SocialPlayerInfo>();
        public List<LeaderBoard> Leaderboards = new List<LeaderBoard>();
        public List<ChallengeDBO> allChallenges = new List<ChallengeDBO>();

        private string leaderBoardId = "1";

        public event DataLoadedEventHandler PlayerInfoReloaded;
        public event DataLoadedEventHandler ChallengesReloaded;
        public event DataLoadedEventHandler UpdateChallengeNotify;
        public event DataLoadedEventHandler UnreadedChatMessagesLoaded;

        private Dictionary<string, bool> saved_devices = new Dictionary<string, bool>();

        private bool friendsLoading = false;
        private bool loadFriendsAgain = false;
        private bool friendsDataLoaded = false;

        private bool allFriendsLoading = false;
        private bool allFriendsDataLoaded = false;

        private bool saving = false;

        public bool loggingToFacebook = false;
        public bool resolvingConflict = false;

        private bool playerInfoLoaded = false;
        private bool playerScoreLoaded = false;
        private bool cloudDataLoaded = false;
        private bool chatMessagesLoaded = false;
        private bool challengesLoaded = false;

        private UITable tableView;

        private bool achievementShared = false;
        public static string GuestName = "Guest";
        private float cloudDataChangeTime = -5f;
        private static int requestCount = 0;
        private static string lastStackTrace = string.Empty;
        private static DateTime lastRequestTime = DateTime.Now;

        public static void RecordParseRequest(string functionName, string stackTrece, bool inc = true)
        {
            if (inc)
            {
                requestCount++;
            }

            lastStackTrace = functionName + ": " + stackTrece;
            lastRequestTime = DateTime.Now;
        }

        public bool LeaderboardPrepared(ScoreTypes score_type, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(l => l.score_type == score_type && l.leaderboard_type == leaderboard_type);
            if (lb == null)
            {
                return false;
            }

            return lb.Prepared;
        }

        public List<LeaderBoardPlayerInfo> GetLeaderboard(ScoreTypes score_type, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(l => l.score_type == score_type && l.leaderboard_type == leaderboard_type);
            if (lb == null || lb.Players == null)
            {
                return new List<LeaderBoardPlayerInfo>();
            }

            return lb.Players;
        }

        public void LoadLeaderboard(ScoreTypes score_type, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(l => l.score_type == score_type && l.event_id == string.Empty && l.leaderboard_type == leaderboard_type);
            if (lb == null)
            {
                lb = new LeaderBoard();
                lb.player_id = GlobalEx.player.ID;
                lb.score_type = score_type;
                lb.event_id = string.Empty;                
                lb.leaderboard_type = leaderboard_type;
                lb.Download = true;
                Leaderboards.Add(lb);
            }
        }

        void OnDestroy()
        {
            s_instance = null;

            ConnectionChecker.InternetReconnected -= OnInternetReconnect;
            NotificationsWrapper.NewChallengeNotify -= ReloadChallenges;

            if (Leaderboards != null)
            {
                for (int i = 0; i < Leaderboards.Count; i++)
                {
                    if (Leaderboards[i].Players != null)
                    {
                        for (int j = 0; j < Leaderboards[i].Players.Count; j++)
                        {
                            PhotoLoader.DestroyPlayerPhoto(Leaderboards[i].Players[j]);
                        }
                        Leaderboards[i].Players.Clear();
                        Leaderboards[i].Players.TrimExcess();
                        Leaderboards[i].Players = null;
                    }
                }
                Leaderboards.Clear();
                Leaderboards.TrimExcess();
                Leaderboards = null;
            }

            if (LoadPhotosList != null)
            {
                for (int j = 0; j < LoadPhotosList.Count; j++)
                {
                    PhotoLoader.DestroyPlayerPhoto(LoadPhotosList[j]);
                }
                LoadPhotosList.Clear();
                LoadPhotosList.TrimExcess();
                LoadPhotosList = null;
            }

            if (allChallenges != null)
            {
                for (int j = 0; j < allChallenges.Count; j++)
                {
                    if (ChallengeManager.ActiveChallenges.Contains(allChallenges[j])) continue;

                    PhotoLoader.DestroyChallengePhotos(allChallenges[j]);
                }
                allChallenges.Clear();
                allChallenges.TrimExcess();
                allChallenges = null;
            }

            if (GlobalEx.player != null)
            {
                PhotoLoader.DestroyPlayerPhoto(GlobalEx.player);
                GlobalEx.player = null;
            }

            if (GlobalEx.Friends != null)
            {
                for (int j = 0; j < GlobalEx.Friends.Count; j++)
                {
                    PhotoLoader.DestroyPlayerPhoto(GlobalEx.Friends[j]);
                }
                GlobalEx.Friends.Clear();
                GlobalEx.Friends.TrimExcess();
                GlobalEx.Friends = null;
            }

            if (GlobalEx.FriendsScore != null)
            {
                GlobalEx.FriendsScore.Clear();
                GlobalEx.FriendsScore = null;
            }

            if (GlobalEx.FriendsNotPlayers != null)
            {
                GlobalEx.FriendsNotPlayers.Clear();
                GlobalEx.FriendsNotPlayers.TrimExcess();
                GlobalEx.FriendsNotPlayers = null;
            }

            if (GlobalEx.facebook != null && GlobalEx.facebook.Friends != null)
            {
                for (int j = 0; j < GlobalEx.facebook.Friends.Count; j++)
                {
                    PhotoLoader.DestroyPlayerPhoto(GlobalEx.facebook.Friends[j]);
                }
                GlobalEx.facebook.Friends.Clear();
                GlobalEx.facebook.Friends.TrimExcess();
                GlobalEx.facebook.Friends = null;
                GlobalEx.facebook.FriendsInfoLoaded = false;
            }

            if (GlobalEx.socialWrapper != null && GlobalEx.socialWrapper.Friends != null)
            {
                for (int j = 0; j < GlobalEx.socialWrapper.Friends.Count; j++)
                {
                    PhotoLoader.DestroyPlayerPhoto(GlobalEx.socialWrapper.Friends[j]);
                }
                GlobalEx.socialWrapper.Friends.Clear();
                GlobalEx.socialWrapper.Friends.TrimExcess();
                GlobalEx.socialWrapper.Friends = null;
                GlobalEx.socialWrapper.FriendsInfoLoaded = false;
            }

            if (GlobalEx.facebook != null && GlobalEx.facebook.AllFriends != null)
            {
                for (int j = 0; j < GlobalEx.facebook.AllFriends.Count; j++)
                {
                    PhotoLoader.DestroyPlayerPhoto(GlobalEx.facebook.AllFriends[j]);
                }
                GlobalEx.facebook.AllFriends.Clear();
                GlobalEx.facebook.AllFriends.TrimExcess();
                GlobalEx.facebook.AllFriends = null;
                GlobalEx.facebook.AllFriendsInfoLoaded = false;
            }
            if (GlobalEx.UnreadedChatMessagesSenders != null)
            {
                GlobalEx.UnreadedChatMessagesSenders.Clear();
                GlobalEx.UnreadedChatMessagesSenders.TrimExcess();
                GlobalEx.UnreadedChatMessagesSenders = null;
                GlobalEx.UnreadedChatMessagesSenders = new List<string>();
            }

            StopAllCoroutines();
        }

        public List<ChallengeDBO> activeNewChallenges
        {
            get { return activeChallengesAsRecip.Where(ch => ch.IsNew).ToList(); }
        }
        
        public List<ChallengeDBO> activeChallengesAsRecip
        {
            get
            {
                return allChallenges
                        .Where(ch => ch.RecipientId == GlobalEx.player.ID && ch.Active)
                        .OrderBy(ch => ch.GetFinishTime() - InternetTime.UTCNow)
                        .ToList();
            }
        }

        public List<ChallengeDBO> activeChallengesAsSender
        {
            get
            {
                return allChallenges
                        .Where(ch => ch.SenderId == GlobalEx.player.ID && ch.Active)
                        .OrderBy(ch => ch.GetFinishTime() - InternetTime.UTCNow)
                        .ToList();
            }
        }

        public List<ChallengeDBO> notActiveChallenges
        {
            get { return allChallenges.Where(ch => !ch.Active).ToList(); }
        }

        public List<ChallengeDBO> notSawResultChallenges
        {
            get { return notActiveChallenges.Where(ch => ch.SenderId == GlobalEx.player.ID && !ch.SawResult || ch.RecipientId == GlobalEx.player.ID && !ch.RecipSawResult).ToList(); }
        }

        public List<ChallengeDBO> GetEventChallenges(string event_id)
        {   
            return activeChallengesAsRecip.Where(challenge => challenge.EventId == event_id)                                                                       
                                          .OrderByDescending(challenge => challenge.SenderScore)
                                          .ToList();
        }

        private static SocialEx s_instance = null;
        public static SocialEx Instance
        {
            get { return s_instance; }
        }

        void Awake()
        {
            s_instance = this;

            LoadAllDataFromDevice();

            if (Advertisement.isSupported)
            {
                if (!Advertisement.isInitialized)
                {
                    Advertisement.allowPrecache = true;
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
                }
            }
        }

        void OnApplicationPause(bool pause)
        {
            if (pause || loggingToFacebook || GlobalEx.isGameJustStarted || resolvingConflict) return;

            if (ConnectionChecker.Connected)
            {
                LoadAllDataFromDevice();
                GlobalEx.player.Downloaded = false;
                CloudPrefsWrapper.Downloaded = false;
                ScorePrefs.Downloaded = false;

                GlobalEx.UnreadedChatMessagesSenders = new List<string>();

                ReloadData();

                if (EventManager.Instance != null)
                {
                    EventManager.Instance.eventsDownloaded = false;
                    if (EventManager.Instance.Leaderboards != null) EventManager.Instance.Leaderboards.Clear();
                }
            }
        }

        public void OnInternetReconnect()
        {
            LoadAllDataFromDevice();
            GlobalEx.player.Downloaded = false;
            CloudPrefsWrapper.Downloaded = false;
            ScorePrefs.Downloaded = false;

            ReloadData();
        }

        public static void ClearStaticData()
        {
            s_instance = null;
        }

        public bool PlayerDataPrepared
        {
            get { return playerInfoLoaded; }
        }

        public bool CloudDataPrepared
        {
            get { return PlayerDataPrepared && cloudDataLoaded; }
        }

        public bool FriendsDataPrepared
        {
            get
            {
                return friendsDataLoaded;
            }
            set { friendsDataLoaded = value; }
        }

        public bool AllFriendsDataPrepared
        {
            get
            {
                return allFriendsDataLoaded;
            }
            set { allFriendsDataLoaded = value; }
        }

        public bool ChallengesPrepared
        {
            get { return challengesLoaded; }
        }

        public bool ScoresPrepared
        {
            get { return playerScoreLoaded; }
        }

        IEnumerator Start()
        {
            NotificationsWrapper.NewChallengeNotify += ReloadChallenges;

            bool wait = true;

            if (playerSelector != null) NGUITools.SetActive(playerSelector.gameObject, false);

            if (GlobalEx.socialWrapper == null)
            {
                GlobalEx.socialWrapper = new GooglePlayWrapper(leaderBoardId);
            }

            if (GlobalEx.isGameJustStarted && !GlobalEx.socialWrapper.IsLoggedIn)
            {
                bool dummy_callback = true;
                GlobalEx.socialWrapper.LogIn(() => { dummy_callback = false; });
                float max_login_wait_time_end = Time.realtimeSinceStartup + 3.0f;
                while (GlobalEx.socialWrapper.login_waiting && Time.realtimeSinceStartup < max_login_wait_time_end)
                {                    
                    yield return null;
                }
                if (GlobalEx.socialWrapper.IsLoggedIn)
                {
                    Analytics.SocialNetworkLogIn("Gamecenter", "LogIn");
                }
            }

            if (GlobalEx.facebook == null)
            {
                bool dummy_callback_fb = true;

                GlobalEx.facebook = new FacebookWrapper();
                GlobalEx.facebook.Init(() => { dummy_callback_fb = false; });

                if (GlobalEx.facebook.IsLoggedIn)
                {
                    Analytics.SocialNetworkLogIn("Facebook", "LogIn");
                }
            }

            yield return StartCoroutine(InitializeComponents());
            StartCoroutine(GameDataWrapper.CheckVersionAndUpdateCR(false));

            while(!ConnectionChecker.FirstTimeChecked) yield return null;

            yield return StartCoroutine(SynchronizePlayer());

            wait = true;
            {                
                try
                {
                    StartCoroutine(RunCatching(CheckSocialConflicts(delegate (bool res) { wait = false; }), (Exception ex) => { Logger.LogException(ex); wait = false; }));
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    wait = false;
                }
            }
            while (wait) yield return null;
            
            yield return StartCoroutine(SynchronizePlayer());
            GlobalEx.isGameJustStarted = false;

            StartCoroutine(CoStart());

            ConnectionChecker.InternetReconnected += OnInternetReconnect;
        }

        private IEnumerator RunCatching(IEnumerator routine, Action<Exception> onError)
        {
            while (true)
            {
                object current;
                try
                {
                    if (!routine.MoveNext()) yield break;
                    current = routine.Current;
                }
                catch (Exception e)
                {
                    onError(e);
                    yield break;
                }
                yield return current;
            }
        }

        IEnumerator CoStart()
        {
            while (true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }

        IEnumerator InitializeComponents()
        {
            CryptoSettings.Instance.Init();
            while (ParseWrapper.Instance == null || ConnectionChecker.Instance == null)
            {
                yield return null;
            }
        }

        void LoadAllDataFromDevice()
        {            
            if (GlobalEx.player == null)
            {
                GlobalEx.player = LoadPlayerInfoFromDevice();
            }
            if (string.IsNullOrEmpty(GlobalEx.player.ID) || string.IsNullOrEmpty(GlobalEx.player.Name))
            {
                if (string.IsNullOrEmpty(GlobalEx.player.ID))
                {
                    GlobalEx.player.ID = GuidMaker.GetUniqueID();
                }
                if (string.IsNullOrEmpty(GlobalEx.player.Name))
                {
                    GlobalEx.player.Name = GuestName;
                }
                GlobalEx.player.Photo = PhotoLoader.GetDefaultPhoto();
                GlobalEx.player.Uploaded = false;
                GlobalEx.player.Saved = false;
            }
            GlobalEx.player.Downloaded = !GlobalEx.player.HasSocialID;

            if (!GlobalEx.player.Saved)
            {
                SavePlayerInfoOnDevice(GlobalEx.player);
            }

            ScorePrefs.LoadItemsFromDevice(!GlobalEx.player.HasSocialID);
            if (string.IsNullOrEmpty(ScorePrefs.PlayerObjectId))
            {
                ScorePrefs.PlayerObjectId = GlobalEx.player.ObjectId;
            }

            CloudPrefsWrapper.LoadItemsFromDevice(!GlobalEx.player.HasSocialID);
            if (string.IsNullOrEmpty(CloudPrefsWrapper.PlayerId))
            {
                CloudPrefsWrapper.PlayerId = GlobalEx.player.ID;
            }

            EventManager.LoadAllEventsFromDevice();
            GameDataWrapper.LoadItemsFromDevice();

        }

        IEnumerator SynchronizePlayer()
        {
            if (GlobalEx.player != null && Analytics.player_id != GlobalEx.player.ID) Analytics.player_id = GlobalEx.player.ID;

            if (!GlobalEx.player.Saved)
            {
                SavePlayerInfoOnDevice(GlobalEx.player);
                if (!string.IsNullOrEmpty(GlobalEx.player.PhotoID) && GlobalEx.player.Photo != null)
                {
                    PhotoLoader.SavePhoto(GlobalEx.player.PhotoID, GlobalEx.player.PhotoVersion, GlobalEx.player.Photo);
                }
            }

            List<IPlayerInfo> playerOnly = new List<IPlayerInfo>() { GlobalEx.player };
            yield return StartCoroutine(PhotoLoader.LoadPlayersPhotos(playerOnly, () => { }));

            if (!GlobalEx.player.Downloaded && ConnectionChecker.Connected)
            {
                bool downloaded = false;
                bool foundPlayerInfo = true;
                ParseDBAdapter.GetPlayerInfo(GlobalEx.player.ID, (SocialPlayerInfo dbPlayer) =>
                {
                    if (dbPlayer != null)
                    {
                        MergeLocalAndDBPlayer(ref GlobalEx.player, dbPlayer);
                        downloaded = true;
                    }
                    else if (!string.IsNullOrEmpty(GlobalEx.player.FB_id))
                    {
                        ParseDBAdapter.GetPlayerInfoBySocialID(SocialTypes.Facebook, GlobalEx.player.FB_id, (SocialPlayerInfo socDbPlayer) =>
                        {
                            if (socDbPlayer != null)
                            {
                                GlobalEx.player.ID = socDbPlayer.ID;
                                GlobalEx.player.ObjectId = socDbPlayer.ObjectId;
                                MergeLocalAndDBPlayer(ref GlobalEx.player, socDbPlayer);
                                foundPlayerInfo = true;
                            }
                            downloaded = true;
                        });
                    }
                    else if (!string.IsNullOrEmpty(GlobalEx.player.GC_id))
                    {
                        ParseDBAdapter.GetPlayerInfoBySocialID(SocialTypes.GameCenter, GlobalEx.player.GC_id, (SocialPlayerInfo socDbPlayer) =>
                        {
                            if (socDbPlayer != null)
                            {
                                GlobalEx.player.ID = socDbPlayer.ID;
                                GlobalEx.player.ObjectId = socDbPlayer.ObjectId;
                                MergeLocalAndDBPlayer(ref GlobalEx.player, socDbPlayer);
                            }
                            downloaded = true;
                        });
                    }
                    else
                    {
                        downloaded = true;
                        foundPlayerInfo = false;
                    }
                });
                while (!downloaded) yield return null;

                if (GlobalEx.player.DownloadPhoto)
                {
                    downloaded = false;
                    playerOnly = new List<IPlayerInfo>() { GlobalEx.player };
                    StartCoroutine(PhotoLoader.LoadPlayersPhotos(playerOnly, () => { GlobalEx.player.DownloadPhoto = false; downloaded = true; }));
                    while (!downloaded) yield return null;
                }

                if (!GlobalEx.player.UploadPhoto)
                {
                    downloaded = false;
                    playerOnly = new List<IPlayerInfo>() { GlobalEx.player };
                    StartCoroutine(PhotoLoader.LoadPlayersPhotos(playerOnly, () => downloaded = true));
                    while (!downloaded) yield return null;
                }

                if (foundPlayerInfo)
                {
                    GlobalEx.player.Downloaded = true;
                }
            }
                     
            string playerNameOnlyForCheck = string.Empty;

            if (playerNameOnlyForCheck.ToLower() == GuestName.ToLower() || !GlobalEx.player.Uploaded)
            {
                if (ConnectionChecker.Connected)
                {
                    bool uploaded = false;
                    if (!GlobalEx.player.Uploading)
                    {
                        GlobalEx.player.Uploading = true;
                        if (GlobalEx.player.UploadPhoto)
                        {
                            ParseDBAdapter.SavePlayerPhoto(GlobalEx.player, GlobalEx.player.Photo, (bool res) =>
                            {
                                if (res) GlobalEx.player.PhotoVersion++;
                                GlobalEx.player.UploadPhoto = !res;
                                uploaded = true;
                            });
                            while (!uploaded) yield return null;

                            if (!GlobalEx.player.UploadPhoto)
                            {
                                PhotoLoader.SavePhoto(GlobalEx.player.PhotoID, GlobalEx.player.PhotoVersion, GlobalEx.player.Photo);
                            }
                        }

                        uploaded = false;
                        ParseDBAdapter.SavePlayerInfo(GlobalEx.player, (string objectId) =>
                        {
                            if (!string.IsNullOrEmpty(objectId))
                            {
                                if (GlobalEx.player.ObjectId != objectId)
                                {
                                    GlobalEx.player.ObjectId = objectId;
                                    GlobalEx.player.Saved = false;
                                }
                                if (!GlobalEx.player.UploadPhoto) GlobalEx.player.Uploaded = true;

                                ScorePrefs.PlayerObjectId = objectId;
                                CloudPrefsWrapper.PlayerId = GlobalEx.player.ID;
                            }
                            uploaded = true;
                        });
                        while (!uploaded) yield return null;

                        if (GlobalEx.player.UploadAgain)
                        {
                            GlobalEx.player.Uploaded = true;
                            GlobalEx.player.UploadPhoto = true;
                            GlobalEx.player.UploadAgain = false;
                        }
                        GlobalEx.player.Uploading = false;
                    }
                }
            }

            if (!GlobalEx.player.Saved)
            {
                SavePlayerInfoOnDevice(GlobalEx.player);
                if (!string.IsNullOrEmpty(GlobalEx.player.PhotoID) && GlobalEx.player.Photo != null)
                {
                    PhotoLoader.SavePhoto(GlobalEx.player.PhotoID, GlobalEx.player.PhotoVersion, GlobalEx.player.Photo);
                }
            }

            if (GlobalEx.player != null && Analytics.player_id != GlobalEx.player.ID) Analytics.player_id = GlobalEx.player.ID;
            
            playerInfoLoaded = true;
            OnPlayerInfoReloaded();


            while (CountryDetection.Instance == null)
            {
                yield return null;
            }
            yield return StartCoroutine(CountryDetection.Instance.Locate());
        }

        void Update()
        {
            NGUITools.SetActive(waitingPanel.gameObject, Time.time - cloudDataChangeTime < 0.5f);            
        }

        IEnumerator CoUpdate()
        {            
            if (LoadPhotosList.Count > 0)
            {
                StartCoroutine(PhotoLoader.LoadPlayersPhotos(LoadPhotosList.Cast<IPlayerInfo>().ToList(), () =>
                    {
                        ReloadChallenges();
                        ChallengesPageGUI.ReloadTable();
                    }));
                LoadPhotosList.Clear();
            }

            if (!resolvingConflict)
            {
                if (playerSelector != null)
                {
                    NGUITools.SetActive(playerSelector.gameObject, false);
                }

                bool wait = true;
                {
                    try
                    {
                        StartCoroutine(RunCatching(CheckSocialConflicts(delegate (bool res) { wait = false; }), (Exception ex) => { Logger.LogException(ex); ReloadData(); wait = false; }));
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                        
                        ReloadData();
                        wait = false;
                    }
                }
                while (wait) yield return null;

                if (!resolvingConflict)
                {
                    if (cloudDataLoaded)
                    {
                        if (!CloudPrefsWrapper.LocalDataSaved)
                        {
                            CloudPrefsWrapper.SaveItemsOnDevice();
                        }
                    }
                    else if (PlayerDataPrepared)
                    {
                        bool cloudDataChanged = false;
                        if (!CloudPrefsWrapper.LocalDataDownloaded)
                        {
                            yield return StartCoroutine(CloudPrefsWrapper.DownloadCloudDataCR((bool dataChanged) => { cloudDataChanged = dataChanged; }));
                        }
                        if (cloudDataChanged)
                        {
                            CloudDataChanged();
                            CloudPrefsWrapper.OnCloudDataReloaded();
                        }
                        cloudDataLoaded = true;
                    }

                    if (playerScoreLoaded)
                    {
                        if (!ScorePrefs.LocalDataSaved)
                        {
                            ScorePrefs.SaveItemsOnDevice();
                        }
                    }
                    else if (PlayerDataPrepared)
                    {
                        if (!ScorePrefs.LocalDataDownloaded)
                        {
                            yield return StartCoroutine(ScorePrefs.DownloadScoreDataCR(() => { }));
                        }
                        ScorePrefs.OnScoreDataReloaded();
                        playerScoreLoaded = true;
                    }                    

                    if (ConnectionChecker.Connected)
                    {
                        string played_challenges_str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("played_challenges", string.Empty);
                        if (!string.IsNullOrEmpty(played_challenges_str))
                        {
                            var played_challenges = ChallengeManager.DeserializeChallenges(played_challenges_str);
                            yield return StartCoroutine(ChallengeManager.UpdateChallangesAfterMatch(played_challenges));

                            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("played_challenges", string.Empty);
                        }

                        if (PlayerDataPrepared && !challengesLoaded)
                        {
                            yield return StartCoroutine(LoadChallengesCR());
                        }

                        if (PlayerDataPrepared && !friendsDataLoaded)
                        {
                            if (loadFriends || loadFriendsAgain)
                            {
                                loadFriends = false;
                                yield return StartCoroutine(LoadFriendsCR());                                
                            }
                        }
                    }

                    bool justFinished = false;
                    List<ChallengeDBO> old_chall = new List<ChallengeDBO>();
                    foreach (var challenge in allChallenges)
                    {                        
                        if (challenge.CloseActiveIfTimeSpent())
                        {
                            justFinished = true;
                            old_chall.Add(challenge);
                            if (ConnectionChecker.Connected)
                            {
                                Analytics.Challenge(challenge.EventId, "Expired");
                            }
                        }
                    }

                    if (justFinished)
                    {
                        ChallengeManager.ActiveChallenges = activeChallengesAsRecip;
                        OnChallengesReloaded();
                        OnUpdateChallengeNotify();
                        if (ConnectionChecker.Connected)
                        {
                            yield return StartCoroutine(ChallengeManager.UpdateChallangesAfterMatch(old_chall));
                        }
                        else
                        {
                            ChallengeManager.SaveChallengesOnDeviceBeforeSend(old_chall);
                        }
                    }

                    if (string.IsNullOrEmpty(GlobalEx.currentCountry))
                    {
                        while (CountryDetection.Instance == null)
                        {
                            yield return null;
                        }
                        yield return StartCoroutine(CountryDetection.Instance.Locate());
                        GlobalEx.currentCountry = CountryDetection.Instance.countryCode;
                        if (GlobalEx.player.CountryCode != GlobalEx.currentCountry)
                        {
                            GlobalEx.player.CountryCode = GlobalEx.currentCountry;
                            GlobalEx.player.Uploaded = false;
                            GlobalEx.player.Saved = false;
                        }
                    }

                    if (ConnectionChecker.Connected && !chatMessagesLoaded)
                    {
                        wait = true;
                        ParseDBAdapter.GetUnreadedMessagesSenders((List<string> sendersList) =>
                        {
                            wait = false;
                            GlobalEx.UnreadedChatMessagesSenders = sendersList;
                            Logger.LogInfo("GuiChatPage OnUnreadedChatMessagesLoaded()");
                            OnUnreadedChatMessagesLoaded();
                        });
                        while (wait) yield return null;

                        chatMessagesLoaded = true;
                    }

                    foreach (LeaderBoard lb in Leaderboards)
                    {                        
                        if (!lb.Downloading && lb.Download)
                        {
                            bool download = true;
                            if (lb.leaderboard_type == LeaderboardTypes.Friends)
                            {
                                download = FriendsDataPrepared;
                            }
                            if (download)
                            {
                                StartCoroutine(DownloadLeaderBoard(lb));
                            }
                        }
                    }
                    
                    yield return StartCoroutine(SavePendingChanges());
                }
            }
        }

        IEnumerator DownloadLeaderBoard(LeaderBoard lb)
        {   
            yield return StartCoroutine(lb.DownloadLeaderBoard());

            StartCoroutine(PhotoLoader.LoadPlayersPhotos(lb.Players.Cast<IPlayerInfo>(), () =>
            {
                lb.Download = false;
                lb.Downloading = false;
                lb.Prepared = true;
            }));
        }

        void CloudDataChanged()
        {
            cloudDataChangeTime = Time.time;
        }

        IEnumerator SavePendingChanges()
        {
            if (!ScorePrefs.LocalDataSaved)
            {
                ScorePrefs.SaveItemsOnDevice();
            }

            if (!CloudPrefsWrapper.LocalDataSaved)
            {
                CloudPrefsWrapper.SaveItemsOnDevice();
            }

            if (!GlobalEx.player.Saved)
            {
                SavePlayerInfoOnDevice(GlobalEx.player);
            }

            if (ConnectionChecker.Connected && !saving)
            {
                saving = true;

                if (ScorePrefs.PlayerObjectId != GlobalEx.player.ObjectId)
                {
                    ScorePrefs.PlayerObjectId = GlobalEx.player.ObjectId;
                }
                if (!ScorePrefs.LocalDataSaved)
                {
                    ScorePrefs.SaveItemsOnDevice();
                }
                if (ScorePrefs.LocalDataChanged)
                {
                    yield return StartCoroutine(ScorePrefs.SaveItemsToDB());
                }

                if (CloudPrefsWrapper.PlayerId != GlobalEx.player.ID)
                {
                    CloudPrefsWrapper.PlayerId = GlobalEx.player.ID;
                }
                if (!CloudPrefsWrapper.LocalDataSaved)
                {
                    CloudPrefsWrapper.SaveItemsOnDevice();
                }
                if (CloudPrefsWrapper.LocalDataChanged)
                {                    
                    yield return StartCoroutine(CloudPrefsWrapper.Current.SaveItemsToDB());
                }

                if (GlobalEx.player != null && !string.IsNullOrEmpty(GlobalEx.player.ID))
                {
                    if (!GlobalEx.player.Saved)
                    {                       
                        SavePlayerInfoOnDevice(GlobalEx.player);
                    }
                    if (!GlobalEx.player.Uploaded && !GlobalEx.player.Uploading)
                    {
                        yield return StartCoroutine(SavePlayerInfoToDB(GlobalEx.player));
                    }
                    if (!GlobalEx.player.Saved)
                    {
                        SavePlayerInfoOnDevice(GlobalEx.player);
                    }

                    yield return StartCoroutine(SaveDeviceToDB(GlobalEx.player));
                }

                foreach (var cloudList in CloudPrefsWrapper.GetPendingChanges())
                {
                    bool valid = false;
                    yield return StartCoroutine(CheckIfDataAreValid(cloudList, (bool res) => { valid = res; }));                    

                    if (ConnectionChecker.Connected)
                    {
                        if (valid)
                        {
                            StartCoroutine(cloudList.SaveItemsToDB());
                        }
                        else
                        {
                            CloudPrefsWrapper.DeleteUnsavedList(cloudList.PlayerId);
                        }                        
                    }
                }

                foreach (var scoreList in ScorePrefs.GetPendingChanges())
                {
                    bool valid = false;
                    yield return StartCoroutine(CheckIfDataAreValid(scoreList, (bool res) => { valid = res; }));

                    if (ConnectionChecker.Connected)
                    {
                        if (valid)
                        {
                            StartCoroutine(scoreList.SaveItemsToDB());
                        }
                        else
                        {
                            ScorePrefs.DeleteUnsavedList(scoreList.PlayerObjectId);
                        }
                    }
                }

                saving = false;
            }

            yield return null;
        }

        public IEnumerator CheckIfDataAreValid(ScoreList scoreList, Action<bool> callback)
        {
            ScoreList dbScore = new ScoreList(true);
            bool wait = true;
            dbScore.LoadItemsFromDB(scoreList.PlayerObjectId, (items) =>
            {
                if (items.Count == 0)
                {
                    callback(false);
                }
                else
                {
                    dbScore.Items = items;

                    scoreList.PlayerObjectId = dbScore.PlayerObjectId;
                    
                    callback(true);
                }
                wait = false;
            });

            while (wait) yield return null;
        }

        public IEnumerator CheckIfDataAreValid(CloudList cloudList, Action<bool> callback)
        {
            CloudList dbClouds = new CloudList(true);
            bool wait = true;
            dbClouds.LoadItemsFromDB(cloudList.PlayerId, (items) =>
            {
                if (items.Count == 0)
                {
                    callback(false);
                }
                else
                {
                    dbClouds.Items = items;

                    if (dbClouds.Version > cloudList.Version)
                    {
                        callback(false);
                    }
                    else
                    {
                        cloudList.ObjectId = dbClouds.ObjectId;

                        callback(true);
                    }
                }
                wait = false;
            });

            while (wait) yield return null;
        }

        public void OnSelectLocalAccount()
        {
            if (playerSelector.facebookConflict)
            {
                Analytics.SelectAccount("Local", "Facebook");
            }
            if (playerSelector.gamecenterConflict)
            {
                Analytics.SelectAccount("Local", "Gamecenter");
            }

            Logger.LogInfo("OnSelectLocalAccount clicked");

            if (playerSelector.facebookConflict ||
                (GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn
                    && GlobalEx.facebook.Player != null
                        && GlobalEx.facebook.Player.FB_id != GlobalEx.player.FB_id))
            {
                Analytics.SocialNetworkLogIn("Facebook", "LogOut");
                GlobalEx.facebook.LogOut();
            }

            if (playerSelector.gamecenterConflict ||
                (!GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn
                    && GlobalEx.socialWrapper.Player != null
                        && GlobalEx.socialWrapper.Player.GC_id != GlobalEx.player.GC_id))
            {
                Analytics.SocialNetworkLogIn("Gamecenter", "LogOut");
                GlobalEx.socialWrapper.LogOut();
            }

            if (playerSelector.versionConflict)
            {
                CloudPrefsWrapper.Current.Version = CloudPrefsWrapper.DbList.Version;
                CloudPrefsWrapper.Current.ObjectId = CloudPrefsWrapper.DbList.ObjectId;
                DBObject data = new DBObject();
                List<string> colNames = new List<string>();
                foreach (string key in CloudPrefsWrapper.Current.Items.Keys)
                {
                    data[key] = CloudPrefsWrapper.Current.Items[key].Value;
                }
                foreach (string key in CloudPrefsWrapper.DbList.Items.Keys)
                {
                    if (!CloudPrefsWrapper.Current.Items.ContainsKey(key))
                    {
                        colNames.Add(key);
                        data[key] = CloudPrefsWrapper.DbList.Items[key].Value;
                    }
                }
                CloudPrefsWrapper.DbList.Items.Clear();

                ParseDBAdapter.DeleteColumsInDBObject("CloudPrefs_Android", colNames, data, (bool res) => {});
                data = new DBObject();
                foreach (string key in ScorePrefs.DbList.Items.Keys)
                {
                    if (ScorePrefs.Current.Items.ContainsKey(key))
                    {
                        ScorePrefs.Current.Items[key].ObjectId = ScorePrefs.DbList.Items[key].ObjectId;
                        ScorePrefs.Current.Items[key].Saved = false;
                        ScorePrefs.Current.Items[key].Uploaded = false;
                        ScorePrefs.Current.Items[key].Downloaded = true;
                    }
                    else
                    {
                        ParseDBAdapter.DeleteDBObject("GameScore_Android", ScorePrefs.DbList.Items[key].ObjectId, (bool res) => { });
                    }
                }
            }

            playerSelector.facebookConflict = false;
            playerSelector.gamecenterConflict = false;
            playerSelector.versionConflict = false;

            resolvingConflict = false;

            ReloadData();
        }

        public void OnSelectServerAccount()
        {
            if (playerSelector.facebookConflict)
            {
                Analytics.SelectAccount("Server", "Facebook");
            }
            if (playerSelector.gamecenterConflict)
            {
                Analytics.SelectAccount("Server", "Gamecenter");
            }

            Logger.LogInfo("OnSelectServerAccount clicked, playerSelector.versionConflict " + playerSelector.versionConflict);

            if (playerSelector.versionConflict)
            {
                CloudPrefsWrapper.ClearAllItems();

                CloudPrefsWrapper.Current = CloudPrefsWrapper.DbList;
                CloudPrefsWrapper.Current.LoadedFromDevice = true;
                CloudPrefsWrapper.Current.AutoSaveOnDevice = true;
                CloudPrefsWrapper.Current.SaveItemsOnDevice(true);

                if (playerSelector.dataUploading)
                {
                    playerSelector.dataUploading = false;
                    CloudPrefsWrapper.Uploaded = false;
                }
                CloudDataChanged();
                CloudPrefsWrapper.OnCloudDataReloaded();

                ScorePrefs.ClearAllItems();

                ScorePrefs.Current = ScorePrefs.DbList;
                ScorePrefs.Current.LoadedFromDevice = true;
                ScorePrefs.Current.AutoSaveOnDevice = true;
                ScorePrefs.Current.SaveItemsOnDevice(true);

                ScorePrefs.OnScoreDataReloaded();
            }
            else
            {
                if (!GlobalEx.player.HasSocialID)
                {
                }
                else
                {
                    if (ScorePrefs.Uploading || ScorePrefs.LocalDataChanged)
                    {
                        ScorePrefs.BackupData();
                    }
                    if (CloudPrefsWrapper.Uploading || CloudPrefsWrapper.LocalDataChanged)
                    {
                        CloudPrefsWrapper.BackupData();
                    }
                }

                string country_code = string.Empty;
                if (GlobalEx.player != null)
                {
                    country_code = GlobalEx.player.CountryCode;
                }

                GlobalEx.player = new SocialPlayerInfo(playerSelector.ServerPlayer);
                GlobalEx.player.UploadPhoto = playerSelector.ServerPlayer.UploadPhoto;
                GlobalEx.player.DownloadPhoto = playerSelector.ServerPlayer.DownloadPhoto;

                if (string.IsNullOrEmpty(GlobalEx.player.ID))
                {
                    GlobalEx.player.ID = GuidMaker.GetUniqueID();
                    GlobalEx.player.CountryCode = country_code;

                    if (string.IsNullOrEmpty(GlobalEx.player.FB_id))
                    {
                        GlobalEx.player.FB_id = string.Empty;
                    }
                    if (string.IsNullOrEmpty(GlobalEx.player.GC_id))
                    {
                        GlobalEx.player.GC_id = string.Empty;
                    }
                    if (string.IsNullOrEmpty(GlobalEx.player.GP_id))
                    {
                        GlobalEx.player.GP_id = string.Empty;
                    }

                    GlobalEx.player.Uploaded = false;
                    GlobalEx.player.UploadPhoto = true;
                }
                GlobalEx.player.Saved = false;
                GlobalEx.player.Downloaded = true;
                if (playerSelector.scoreData == null) playerSelector.scoreData = new ScoreList(true);
                if (playerSelector.cloudData == null) playerSelector.cloudData = new CloudList(true);
                playerSelector.scoreData.PlayerObjectId = GlobalEx.player.ObjectId;
                playerSelector.cloudData.PlayerId = GlobalEx.player.ID;

                ScorePrefs.ReplaceData(playerSelector.scoreData);                
                CloudPrefsWrapper.ReplaceData(playerSelector.cloudData);
                CloudDataChanged();

                if (GlobalEx.socialWrapper.Player != null && GlobalEx.player.GC_id != GlobalEx.socialWrapper.Player.GC_id)
                {
                    Analytics.SocialNetworkLogIn("Gamecenter", "LogOut");
                    GlobalEx.socialWrapper.LogOut();
                }
                else if (GlobalEx.facebook != null && GlobalEx.facebook.Player != null && GlobalEx.player.FB_id != GlobalEx.facebook.Player.FB_id)
                {
                    Analytics.SocialNetworkLogIn("Facebook", "LogOut");
                    GlobalEx.facebook.LogOut();
                }
            }            

            GlobalEx.UnreadedChatMessagesSenders = new List<string>();
            allChallenges.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("active_chall_ids");
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("events_list");

            playerSelector.facebookConflict = false;
            playerSelector.gamecenterConflict = false;
            playerSelector.versionConflict = false;

            resolvingConflict = false;

            loadFriends = true;
            friendsDataLoaded = false;
            allFriendsDataLoaded = false;

            ReloadData();
        }

        public void OnSelectMergeAccounts()
        {
            if (playerSelector.facebookConflict)
            {
                Analytics.SelectAccount("Merge", "Facebook");
            }
            if (playerSelector.gamecenterConflict)
            {
                Analytics.SelectAccount("Merge", "Gamecenter");
            }

            Logger.LogInfo("OnSelectMergeAccounts clicked");

            var player_event_scores = new Dictionary<string, int>();
            foreach (var event_id in ScorePrefs.GetAllKeys())
            {
                int score = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt(GlobalEx.player.ID + "_last_score_" + event_id, 0);
                if (score != 0)
                {
                    string key = GlobalEx.player.ID + "_last_score_" + event_id;
                    if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey(key))
                    {
                        player_event_scores[event_id] = score;
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey(key);
                    }
                }
            }

            Logger.LogInfo("GlobalEx.player.Photo " + GlobalEx.player.Photo);
            Logger.LogInfo("GlobalEx.player.PhotoID " + GlobalEx.player.PhotoID);
            Logger.LogInfo("GlobalEx.player.PhotoVersion " + GlobalEx.player.PhotoVersion);
            try
            {
                ParseDBAdapter.SaveMergeLog(GlobalEx.player, playerSelector.ServerPlayer);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
            if (!string.IsNullOrEmpty(GlobalEx.player.PhotoID))
            {
                StartCoroutine(ParseDBAdapter.DeletePhoto(GlobalEx.player.PhotoID));
            }

            if (playerSelector.facebookConflict)
            {
                GlobalEx.player.FB_id = playerSelector.ServerPlayer.FB_id;
                if (!string.IsNullOrEmpty(playerSelector.ServerPlayer.GC_id))
                {
                    GlobalEx.player.GC_id = playerSelector.ServerPlayer.GC_id;
                }
                SetSocialNameAndPhoto(ref GlobalEx.player, playerSelector.ServerPlayer, SocialTypes.Facebook);
            }
            else if (playerSelector.gamecenterConflict)
            {
                GlobalEx.player.GC_id = playerSelector.ServerPlayer.GC_id;
                if (!string.IsNullOrEmpty(playerSelector.ServerPlayer.FB_id))
                {
                    GlobalEx.player.FB_id = playerSelector.ServerPlayer.FB_id;
                }
                SetSocialNameAndPhoto(ref GlobalEx.player, playerSelector.ServerPlayer, SocialTypes.GameCenter);
            }

            if (GlobalEx.player.XP < playerSelector.ServerPlayer.XP)
            {
                GlobalEx.player.XP = playerSelector.ServerPlayer.XP;
            }

            Logger.LogInfo("GlobalEx.player.Photo " + GlobalEx.player.Photo);
            Logger.LogInfo("GlobalEx.player.PhotoID " + GlobalEx.player.PhotoID);
            Logger.LogInfo("GlobalEx.player.PhotoVersion " + GlobalEx.player.PhotoVersion);


            if (!string.IsNullOrEmpty(playerSelector.ServerPlayer.ObjectId))
            {
                DeletePlayerInfoFromDB(playerSelector.ServerPlayer.ObjectId);
            }

            if (playerSelector.cloudData != null)
            {
                if (CloudPrefsWrapper.MergeData(playerSelector.cloudData))
                {
                    CloudDataChanged();
                    CloudPrefsWrapper.OnCloudDataReloaded();
                }

                if (!string.IsNullOrEmpty(playerSelector.cloudData.ObjectId))
                {
                    DeleteCloudDataFromDB(playerSelector.cloudData.ObjectId);
                }
            }

            if (playerSelector.scoreData != null)
            {
                List<string> objectIDs = new List<string>();
                foreach (var key in playerSelector.scoreData.Items.Keys)
                {
                    bool needDeleteObject = ScorePrefs.Current.Items.ContainsKey(key);
                    ScorePrefs.SetInt(key, playerSelector.scoreData.Items[key].Value);
                    if (needDeleteObject)
                    {
                        objectIDs.Add(playerSelector.scoreData.Items[key].ObjectId);
                    }
                    else
                    {
                        ScorePrefs.Current.Items[key].ObjectId = playerSelector.scoreData.Items[key].ObjectId;
                        ScorePrefs.Current.Items[key].Saved = false;
                    }
                }
                ScorePrefs.PlayerObjectId = GlobalEx.player.ObjectId;
                ScorePrefs.SaveItemsOnDevice();
                ScorePrefs.OnScoreDataReloaded();
                foreach (var objectID in objectIDs)
                {
                    if (!string.IsNullOrEmpty(objectID))
                    {
                        ParseDBAdapter.DeleteDBObject("GameScore_Android", objectID, (bool res) =>
                        {
                            if (res)
                            {
                                Logger.LogInfo("GameScore was deleted from DB... " + playerSelector.ServerPlayer.ObjectId);
                            }
                            else
                            {
                                Logger.LogInfo("GameScore was not!!! deleted from DB... " + playerSelector.ServerPlayer.ObjectId);
                            }
                        });
                    }
                }
            }

            //separate operation (after playerSelector.scoreData merge)

            int missionsScore = 0;
            if (CloudPrefsWrapper.Current.Items != null)
            {
                foreach (var key in CloudPrefsWrapper.Current.Items.Keys)
                {
                    if (key.StartsWith("score_mission_"))
                    {
                        missionsScore += CloudPrefsWrapper.GetInt(key, 0);
                    }
                }
            }
            if (missionsScore > 0)
            {
                ScorePrefs.SetInt(ScoreTypes.Campaign, missionsScore);
            }


            if (!string.IsNullOrEmpty(playerSelector.ServerPlayer.ID))
            {
                StartCoroutine(ParseDBAdapter.MergeDevicesAndChallengesAndChat(GlobalEx.player.ID, playerSelector.ServerPlayer.ID));
            }            

            GlobalEx.player.Downloaded = true;
            GlobalEx.player.Saved = false;
            GlobalEx.player.Uploaded = false;

            playerSelector.facebookConflict = false;
            playerSelector.gamecenterConflict = false;
            playerSelector.versionConflict = false;
            allChallenges.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("active_chall_ids");

            //merge log
            foreach (var key in player_event_scores.Keys)
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt(GlobalEx.player.ID + "_last_score_" + key, player_event_scores[key]);
            }            


            GlobalEx.UnreadedChatMessagesSenders = new List<string>();

            resolvingConflict = false;

            loadFriends = true;
            friendsDataLoaded = false;
            allFriendsDataLoaded = false;            

            ReloadData();
        }

        private void DeleteCloudDataFromDB(string objectID)
        {
            ParseDBAdapter.DeleteDBObject("CloudPrefs_Android", objectID, 
                            (bool res) =>
                            {
                            });
        }

        private void DeletePlayerInfoFromDB(string objectID)
        {
            ParseDBAdapter.DeleteDBObject("PlayerInfo_Android", objectID,
                            (bool res) =>
                            {
                            });
        }

        public void FacebookLogIn(System.Action callback)
        {
            if (GlobalEx.facebook == null || !ConnectionChecker.Connected)
            {
                callback();
            }
            else
            {
                try
                {
                    loggingToFacebook = true;

                    GlobalEx.facebook.LogIn(() =>
                                            {
                                                loggingToFacebook = false;
                                                callback();
                                            });
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    callback();
                }
            }
        }

        public void FacebookLogout()
        {
            if (GlobalEx.facebook == null || !ConnectionChecker.Connected) return;

            Analytics.SocialNetworkLogIn("Facebook", "LogOut");
            GlobalEx.facebook.LogOut();
            GlobalEx.Friends = new List<SocialPlayerInfo>();
            GlobalEx.FriendsNotPlayers = new List<SocialPlayerInfo>();
            friendsDataLoaded = false;
            allFriendsDataLoaded = false;
        }

        public void SetPlayerNickName(string player_name)
        {
            GlobalEx.player.Name = player_name;
            GlobalEx.player.Saved = false;
            GlobalEx.player.Uploaded = false;
        }

        IEnumerator CheckSocialConflicts(Action<bool> callbackOK)
        {
            yield return null;

            bool ok = true;
            if (ConnectionChecker.Connected)
            {
                yield return StartCoroutine(CheckGamecenterConflict(
                    delegate(bool res)
                    {
                        ok &= res;
                    }));
                yield return StartCoroutine(CheckFacebookConflict(ok,
                    delegate(bool res)
                    {
                        ok &= res;
                    }));
            }

            callbackOK(ok);
        }

        public IEnumerator CheckGamecenterConflict(Action<bool> callbackOK)
        {
            bool result = true;
            if (GlobalEx.player != null && GlobalEx.socialWrapper != null)
            {
                if (GlobalEx.socialWrapper != null && !GlobalEx.socialWrapper.IsLoggedIn && GlobalEx.socialWrapper.Player != null)
                {
                    Analytics.SocialNetworkLogIn("Gamecenter", "LogOut");
                    GlobalEx.socialWrapper.LogOut();
                    friendsDataLoaded = false;
                    allFriendsDataLoaded = false;
                    loadFriends = true;
                }
                if (GlobalEx.socialWrapper != null && !GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn)
                {
                    bool wait = true;
                    if (GlobalEx.socialWrapper.Player != null && GlobalEx.socialWrapper.Player.GC_id != Social.localUser.id)
                    {
                        GlobalEx.socialWrapper.LogOut();
                        GlobalEx.socialWrapper.IsLoggedOut = false;
                        GlobalEx.socialWrapper.LogIn(() =>
                                {
                                    wait = false;
                                });
                        while (wait) yield return null;
                        friendsDataLoaded = false;
                        allFriendsDataLoaded = false;
                        loadFriends = true;
                    }

                    bool justLoggedIn = false;
                    wait = true;
                    if (GlobalEx.socialWrapper.Player == null)
                    {
                        string local_user_name = Social.localUser.userName;

                        if (GooglePlayGames.PlayGamesPlatform.Instance != null)
                        {
                            if (GooglePlayGames.PlayGamesPlatform.Instance.localUser != null)
                            {
                                yield return StartCoroutine((GooglePlayGames.PlayGamesPlatform.Instance.localUser as GooglePlayGames.PlayGamesLocalUser).LoadImage());
                            }
                        }

                        GlobalEx.socialWrapper.LoadPlayerInfo(
                                    delegate(SocialPlayerInfo res) { wait = false; });
                        while (wait) yield return null;
                        justLoggedIn = true;
                        friendsDataLoaded = false;
                        allFriendsDataLoaded = false;
                        loadFriends = true;
                    }

                    if (GlobalEx.socialWrapper.Player.GC_id != GlobalEx.player.GC_id)
                    {
                        SocialPlayerInfo gcPlayer = null;
                        ScoreList gcScoreList = null;
                        wait = true;
                        ParseDBAdapter.GetScoreListWithPlayerInfo(GlobalEx.socialWrapper.Player.GC_id, SocialTypes.GameCenter,
                                    delegate(SocialPlayerInfo pi, ScoreList sl)
                                    {
                                        gcPlayer = pi;
                                        gcScoreList = sl;
                                        wait = false;
                                    });
                        while (wait) yield return null;

                        if (gcPlayer != null)
                        {
                            wait = true;
                            List<IPlayerInfo> playerOnlyList = new List<IPlayerInfo>() { gcPlayer };
                            StartCoroutine(PhotoLoader.LoadPlayersPhotos(playerOnlyList, () => { wait = false; }));
                            while (wait) yield return null;

                            SetSocialNameAndPhoto(ref gcPlayer, GlobalEx.socialWrapper.Player, SocialTypes.GameCenter);
                        }

                        if (gcPlayer == null || (GlobalEx.player.Name.ToLower() == GuestName.ToLower() && CloudPrefsWrapper.Version <= 1 && (ScorePrefs.Current == null || ScorePrefs.Current.Items.Count == 0)))
                        {
                            if (string.IsNullOrEmpty(GlobalEx.player.GC_id))
                            {
                                if (!GlobalEx.player.HasSocialID && GlobalEx.socialWrapper.Player.GC_id != "1000")
                                {
                                    if (gcPlayer != null)
                                    {
                                        Analytics.SelectAccount("Silent_Merge", "Gamecenter");

                                        string plInfoID = GlobalEx.player.ID;
                                        string plInfoOID = GlobalEx.player.ObjectId;
                                        string clDataOID = CloudPrefsWrapper.ObjectId;
                                        SetSocialNameAndPhoto(ref GlobalEx.player, gcPlayer, SocialTypes.GameCenter);
                                        GlobalEx.player.ObjectId = gcPlayer.ObjectId;
                                        GlobalEx.player.FB_id = gcPlayer.FB_id;
                                        GlobalEx.player.GP_id = gcPlayer.GP_id;
                                        GlobalEx.player.ID = gcPlayer.ID;
                                        GlobalEx.player.GC_id = gcPlayer.GC_id;
                                        GlobalEx.player.XP = gcPlayer.XP;

                                        wait = true;
                                        CloudList gcCloudList = new CloudList(true);
                                        gcCloudList.LoadItemsFromDB(GlobalEx.player.ID,
                                                (Dictionary<string, CloudItem> items) =>
                                                {
                                                    gcCloudList.Items = items;
                                                    wait = false;
                                                });
                                        while (wait)
                                        {
                                            CloudDataChanged();
                                            yield return null;
                                        }
                                        CloudPrefsWrapper.ReplaceData(gcCloudList);
                                        CloudDataChanged();

                                        ScorePrefs.ClearAllItems();
                                        ScorePrefs.PlayerObjectId = GlobalEx.player.ObjectId;
                                        ScorePrefs.SaveItemsOnDevice();
                                        if (!string.IsNullOrEmpty(plInfoOID))
                                        {
                                            DeletePlayerInfoFromDB(plInfoOID);
                                        }
                                        if (!string.IsNullOrEmpty(clDataOID))
                                        {
                                            DeleteCloudDataFromDB(clDataOID);
                                        }
                                        if (!string.IsNullOrEmpty(plInfoID))
                                        {
                                            ParseDBAdapter.DeleteDevicesByPlayerID(plInfoID, (bool res) => { });
                                        }
                                    }
                                    else
                                    {
                                        GlobalEx.player.GC_id = GlobalEx.socialWrapper.Player.GC_id;
                                        SetSocialNameAndPhoto(ref GlobalEx.player, GlobalEx.socialWrapper.Player, SocialTypes.GameCenter);
                                    }

                                    GlobalEx.player.Saved = false;
                                    GlobalEx.player.Uploaded = false;
                                    if (GlobalEx.player.Uploading)
                                    {
                                        GlobalEx.player.UploadAgain = true;
                                    }

                                    ReloadData();
                                }
                                else
                                {
                                    result = false;
                                    if (gcPlayer != null)
                                    {
                                        FixGameCenterConflict(GlobalEx.player, gcPlayer, null, null, string.IsNullOrEmpty(gcPlayer.FB_id));
                                    }
                                    else
                                    {
                                        FixGameCenterConflict(GlobalEx.player, GlobalEx.socialWrapper.Player, null, null, true);
                                    }
                                }
                            }
                            else
                            {
                                result = false;
                                if (gcPlayer != null)
                                {
                                    FixGameCenterConflict(GlobalEx.player, gcPlayer, null, null, false);
                                }
                                else
                                {
                                    FixGameCenterConflict(GlobalEx.player, GlobalEx.socialWrapper.Player, null, null, false);
                                }
                            }
                        }
                        else if (gcPlayer.ID != GlobalEx.player.ID)
                        {
                            wait = true;
                            CloudList gcCloudList = new CloudList(true);
                            gcCloudList.LoadItemsFromDB(gcPlayer.ID,
                                    (Dictionary<string, CloudItem> items) =>
                                    {
                                        gcCloudList.Items = items;
                                        wait = false;
                                    });
                            while (wait) yield return null;
                            if (string.IsNullOrEmpty(GlobalEx.player.GC_id))
                            {
                                bool mergePossible = string.IsNullOrEmpty(GlobalEx.player.FB_id) || string.IsNullOrEmpty(gcPlayer.FB_id);
                                FixGameCenterConflict(GlobalEx.player, gcPlayer, gcScoreList, gcCloudList, mergePossible);
                            }
                            else
                            {
                                FixGameCenterConflict(GlobalEx.player, gcPlayer, gcScoreList, gcCloudList, false);
                            }

                            result = false;
                        }
                    }
                    else if (justLoggedIn)
                    {
                        Logger.LogInfo("............................. justLoggedIn");
                        SetSocialNameAndPhoto(ref GlobalEx.player, GlobalEx.socialWrapper.Player, SocialTypes.GameCenter);
                    }
                }
            }

            yield return null;

            callbackOK(result);
        }
        public IEnumerator CheckFacebookConflict(bool gcOK, Action<bool> callbackOK)
        {
            bool result = true;
            if (GlobalEx.player != null && GlobalEx.facebook != null && GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn)
            {
                                
                    bool wait = true;
                    if (GlobalEx.facebook.Player != null && GlobalEx.facebook.Player.FB_id != FB.UserId)
                    {
                        GlobalEx.facebook.LogOut();
                        FacebookLogIn(delegate() { wait = false; });
                        while (wait) yield return null;
                        friendsDataLoaded = false;
                        allFriendsDataLoaded = false;
                        loadFriends = true;
                    }

                    bool justLoggedIn = false;
                    wait = true;
                    if (GlobalEx.facebook.Player == null)
                    {
                        GlobalEx.facebook.LoadPlayerInfo(delegate(SocialPlayerInfo res) { wait = false; });
                        while (wait) yield return null;
                        justLoggedIn = true;
                        friendsDataLoaded = false;
                        allFriendsDataLoaded = false;
                        loadFriends = true;
                    }

                    if (gcOK)
                    {
                        if (GlobalEx.facebook.Player.FB_id != GlobalEx.player.FB_id)
                        {
                            SocialPlayerInfo fbPlayer = null;
                            ScoreList fbScoreList = null;
                            wait = true;
                            ParseDBAdapter.GetScoreListWithPlayerInfo(GlobalEx.facebook.Player.FB_id, SocialTypes.Facebook, delegate(SocialPlayerInfo pi, ScoreList sl)
                                                                                                                                {
                                                                                                                                    fbPlayer = pi;
                                                                                                                                    fbScoreList = sl;
                                                                                                                                    wait = false;
                                                                                                                                });
                            while (wait) yield return null;

                            if (fbPlayer != null)
                            {
                                wait = true;
                                List<IPlayerInfo> playerOnlyList = new List<IPlayerInfo>() { fbPlayer };
                                StartCoroutine(PhotoLoader.LoadPlayersPhotos(playerOnlyList, () => { wait = false; }));
                                while (wait) yield return null;

                                SetSocialNameAndPhoto(ref fbPlayer, GlobalEx.facebook.Player, SocialTypes.Facebook);
                            }

                            if (fbPlayer == null || (GlobalEx.player.Name.ToLower() == GuestName.ToLower() && CloudPrefsWrapper.Version <= 1 && (ScorePrefs.Current == null || ScorePrefs.Current.Items.Count == 0)))
                            {
                                Logger.LogInfo("fbPlayer == null " + (fbPlayer == null) + ", CloudPrefsWrapper.Version <= 1 " + (CloudPrefsWrapper.Version <= 1));
                                if (string.IsNullOrEmpty(GlobalEx.player.FB_id))
                                {
                                    if (!GlobalEx.player.HasSocialID)
                                    {
                                        if (fbPlayer != null)
                                        {
                                            Analytics.SelectAccount("Silent_Merge", "Facebook");

                                            string plInfoID = GlobalEx.player.ID;
                                            string plInfoOID = GlobalEx.player.ObjectId;
                                            string clDataOID = CloudPrefsWrapper.ObjectId;
                                            SetSocialNameAndPhoto(ref GlobalEx.player, fbPlayer, SocialTypes.Facebook);
                                            GlobalEx.player.ObjectId = fbPlayer.ObjectId;
                                            GlobalEx.player.GC_id = fbPlayer.GC_id;
                                            GlobalEx.player.GP_id = fbPlayer.GP_id;
                                            GlobalEx.player.ID = fbPlayer.ID;
                                            GlobalEx.player.FB_id = fbPlayer.FB_id;                                            
                                            GlobalEx.player.XP = fbPlayer.XP;

                                            wait = true;
                                            CloudList fbCloudList = new CloudList(true);
                                            fbCloudList.LoadItemsFromDB(GlobalEx.player.ID,
                                                    (Dictionary<string, CloudItem> items) =>
                                                    {
                                                        fbCloudList.Items = items;
                                                        wait = false;
                                                    });
                                            while (wait)
                                            {
                                                CloudDataChanged();
                                                yield return null;
                                            }
                                            CloudPrefsWrapper.ReplaceData(fbCloudList);
                                            CloudDataChanged();

                                            ScorePrefs.ClearAllItems();
                                            ScorePrefs.PlayerObjectId = GlobalEx.player.ObjectId;
                                            ScorePrefs.SaveItemsOnDevice();
                                            if (!string.IsNullOrEmpty(plInfoOID))
                                            {
                                                DeletePlayerInfoFromDB(plInfoOID);
                                            }
                                            if (!string.IsNullOrEmpty(clDataOID))
                                            {
                                                DeleteCloudDataFromDB(clDataOID);
                                            }
                                            if (!string.IsNullOrEmpty(plInfoID))
                                            {
                                                ParseDBAdapter.DeleteDevicesByPlayerID(plInfoID, (bool res) => { });
                                            }
                                        }
                                        else
                                        {
                                            
                                            GlobalEx.player.FB_id = GlobalEx.facebook.Player.FB_id;
                                            SetSocialNameAndPhoto(ref GlobalEx.player, GlobalEx.facebook.Player, SocialTypes.Facebook);                                                                                
                                        }

                                        GlobalEx.player.Saved = false;
                                        GlobalEx.player.Uploaded = false;
                                        if (GlobalEx.player.Uploading)
                                        {
                                            GlobalEx.player.UploadAgain = true;
                                        }

                                        ReloadData();
                                    }
                                    else
                                    {
                                        result = false;
                                        if (fbPlayer != null)
                                        {
                                            FixFacebookConflict(GlobalEx.player, fbPlayer, null, null, string.IsNullOrEmpty(fbPlayer.GC_id));
                                        }
                                        else
                                        {
                                            FixFacebookConflict(GlobalEx.player, GlobalEx.facebook.Player, null, null, true);
                                        }
                                    }
                                }
                                else
                                {
                                    result = false;
                                    if (fbPlayer != null)
                                    {
                                        FixFacebookConflict(GlobalEx.player, fbPlayer, null, null, false);
                                    }
                                    else
                                    {
                                        FixFacebookConflict(GlobalEx.player, GlobalEx.facebook.Player, null, null, false);
                                    }
                                }
                            }
                            else
                            {
                                Logger.LogInfo("fbPlayer.ID " + fbPlayer.ID + ", GlobalEx.player.ID " + GlobalEx.player.ID);

                                if (fbPlayer.ID != GlobalEx.player.ID)
                                {
                                    wait = true;
                                    CloudList fbCloudList = new CloudList(false);
                                    fbCloudList.LoadedFromDevice = true;
                                    fbCloudList.LoadItemsFromDB(fbPlayer.ID,
                                            (Dictionary<string, CloudItem> items) =>
                                            {
                                                fbCloudList.Items = items;
                                                wait = false;
                                            });
                                    while (wait) yield return null;
                                    if (string.IsNullOrEmpty(GlobalEx.player.FB_id))
                                    {
                                        bool mergePossible = string.IsNullOrEmpty(GlobalEx.player.GC_id) || string.IsNullOrEmpty(fbPlayer.GC_id);
                                        FixFacebookConflict(GlobalEx.player, fbPlayer, fbScoreList, fbCloudList, mergePossible);
                                    }
                                    else
                                    {
                                        FixFacebookConflict(GlobalEx.player, fbPlayer, fbScoreList, fbCloudList, false);
                                    }

                                    result = false;
                                }
                            }
                        }
                        else if (justLoggedIn)
                        {
                            Logger.LogInfo("............................. justLoggedIn");
                            SetSocialNameAndPhoto(ref GlobalEx.player, GlobalEx.facebook.Player, SocialTypes.Facebook);
                        }
                    }
                
            }

            yield return null;

            callbackOK(result);
        }

        public void FixGameCenterConflict(SocialPlayerInfo localPlayer, SocialPlayerInfo gcPlayer, ScoreList scoreList, CloudList cloudList, bool mergePossible)
        {
            Logger.LogInfo("FixGameCenterConflict");

            playerSelector.SocialTypeLabel.text = "GameCenter";
            playerSelector.LocalPlayer = localPlayer;
            playerSelector.ServerPlayer = gcPlayer;
            playerSelector.scoreData = scoreList;
            playerSelector.cloudData = cloudList;
            playerSelector.gamecenterConflict = true;
            playerSelector.facebookConflict = false;
            playerSelector.versionConflict = false;

            NGUITools.SetActive(playerSelector.gameObject, true);
            NGUITools.SetActive(playerSelector.MergeButton.gameObject, mergePossible);

            resolvingConflict = true;
        }

        public void FixFacebookConflict(SocialPlayerInfo localPlayer, SocialPlayerInfo fbPlayer, ScoreList scoreList, CloudList cloudList, bool mergePossible)
        {
            Logger.LogInfo("FixFacebookConflict");

            playerSelector.SocialTypeLabel.text = "Facebook";
            playerSelector.LocalPlayer = localPlayer;
            playerSelector.ServerPlayer = fbPlayer;
            playerSelector.scoreData = scoreList;
            playerSelector.cloudData = cloudList;
            playerSelector.gamecenterConflict = false;
            playerSelector.facebookConflict = true;
            playerSelector.versionConflict = false;

            NGUITools.SetActive(playerSelector.gameObject, true);
            NGUITools.SetActive(playerSelector.MergeButton.gameObject, mergePossible);

            resolvingConflict = true;
        }


        private void SetSocialNameAndPhoto(ref SocialPlayerInfo player, SocialPlayerInfo socialPlayer, SocialTypes socialType)
        {
            if (socialType == SocialTypes.Facebook)
            {
                if (player.Name.ToLower() == GuestName.ToLower() || (player.Name != socialPlayer.Name && NamePriority != SocialDataPriority.GameCenter))
                {
                    player.Name = socialPlayer.Name;
                    player.Saved = false;
                    player.Uploaded = false;
                    if (player.Uploading)
                    {
                        player.UploadAgain = true;
                    }
                }

                if (string.IsNullOrEmpty(player.PhotoID) || (PhotoPriority != SocialDataPriority.GameCenter && !PhotoLoader.Equals(player.Photo, socialPlayer.Photo)))
                {
                    player.Photo = socialPlayer.Photo;
                    if (!string.IsNullOrEmpty(socialPlayer.PhotoID))
                    {
                        player.PhotoID = socialPlayer.PhotoID;
                        player.PhotoVersion = socialPlayer.PhotoVersion;
                    }
                    player.Saved = false;
                    player.Uploaded = false;
                    if (player.Uploading)
                    {
                        player.UploadAgain = true;
                    }
                                        
                    bool gameCenterProfile = !string.IsNullOrEmpty(socialPlayer.GC_id) && player.GC_id == socialPlayer.GC_id;
                    bool facebookProfile = !string.IsNullOrEmpty(socialPlayer.FB_id) && player.FB_id == socialPlayer.FB_id;
                    player.UploadPhoto = gameCenterProfile || facebookProfile || player.ID == socialPlayer.ID || socialPlayer.UploadPhoto;
                    player.DownloadPhoto = false;
                }
            }
            else if (socialType == SocialTypes.GameCenter)
            {
                if (player.Name.ToLower() == GuestName.ToLower() || (player.Name != socialPlayer.Name && NamePriority != SocialDataPriority.Facebook))
                {
                    player.Name = socialPlayer.Name;
                    player.Saved = false;
                    player.Uploaded = false;
                    if (player.Uploading)
                    {
                        player.UploadAgain = true;
                    }
                }
                if (string.IsNullOrEmpty(player.PhotoID) || (PhotoPriority != SocialDataPriority.Facebook && !PhotoLoader.Equals(player.Photo, socialPlayer.Photo)))
                {
                    player.Photo = socialPlayer.Photo;
                    if (!string.IsNullOrEmpty(socialPlayer.PhotoID))
                    {
                        player.PhotoID = socialPlayer.PhotoID;
                        player.PhotoVersion = socialPlayer.PhotoVersion;
                    }
                    player.Saved = false;
                    player.Uploaded = false;
                    if (player.Uploading)
                    {
                        player.UploadAgain = true;
                    }

                    bool gameCenterProfile = !string.IsNullOrEmpty(socialPlayer.GC_id) && player.GC_id == socialPlayer.GC_id;
                    bool facebookProfile = !string.IsNullOrEmpty(socialPlayer.FB_id) && player.FB_id == socialPlayer.FB_id;
                    player.UploadPhoto = gameCenterProfile || facebookProfile || player.ID == socialPlayer.ID || socialPlayer.UploadPhoto;
                    player.DownloadPhoto = false;
                }
            }
        }

        public void ReloadData()
        {
            playerInfoLoaded = false;
            cloudDataLoaded = false;
            playerScoreLoaded = false;
            challengesLoaded = false;
            chatMessagesLoaded = false;
            StartCoroutine(SynchronizePlayer());
            ReloadLeaderBoards();
        }

        public void ReloadLeaderBoards()
        {
            Leaderboards.Clear();
        }

        public void ReloadChatMessages()
        {
            chatMessagesLoaded = false;
        }

        public void ReloadChallenges()
        {
            challengesLoaded = false;
        }
        IEnumerator LoadChallengesCR()
        {            
            string activeChallengesBeforeReload = ChallengeManager.SerializeChallenges(allChallenges.OrderBy(ch => ch.ID).ToList());

            bool wait = true;

            List<ChallengeDBO> challenges = new List<ChallengeDBO>();
            ParseDBAdapter.GetStandardChallenges(GlobalEx.player.ID, delegate(List<ChallengeDBO> chal) { challenges = chal; wait = false; });    
            while (wait) yield return null;            

            if (challenges != null && challenges.Count > 0)
            {     
                challenges.RemoveAll(chall => chall == null);
                var challenges_as_recip = challenges.Where(chall => chall.RecipientId == GlobalEx.player.ID).ToList();
                var players_ids = new List<string>();
                var players_id = challenges_as_recip.Select(chall => chall.SenderId);
                players_ids.AddRange(players_id);                
                var challenges_as_sender = challenges.Where(chall => chall.SenderId == GlobalEx.player.ID).ToList();
                players_id = challenges_as_sender.Select(chall => chall.RecipientId);
                players_ids.AddRange(players_id);
                if (players_ids.Count > 0)
                {                   
                    wait = true;
                    List<SocialPlayerInfo> playersList = new List<SocialPlayerInfo>();
                    ParseDBAdapter.GetFriendsInfoListBySocialID(SocialTypes.Parse, players_ids, (List<SocialPlayerInfo> list) => { playersList = list; wait = false; });
                    while (wait) yield return null;
                    wait = true;
                    StartCoroutine(PhotoLoader.LoadPlayersPhotos(playersList.Cast<IPlayerInfo>(), () => wait = false));
                    while (wait) yield return null;

                    foreach (var chall in challenges_as_recip)
                    {
                        SocialPlayerInfo player = playersList.FirstOrDefault(pl => pl.ID == chall.SenderId);
                        if (player != null)
                        {
                            chall.SenderPlayerInfo = player;
                            chall.Rank = player.Rank;
                            chall.RecipPlayerInfo = GlobalEx.player;
                        }
                    }

                    foreach (var chall in challenges_as_sender)
                    {
                        SocialPlayerInfo player = playersList.FirstOrDefault(pl => pl.ID == chall.RecipientId);
                        if (player != null)
                        {
                            chall.RecipPlayerInfo = player;
                            chall.Rank = player.Rank;
                            chall.SenderPlayerInfo = GlobalEx.player;
                        }
                    }

                    challenges.RemoveAll(ch => ch.SenderPlayerInfo == null || ch.RecipPlayerInfo == null);
                }

                allChallenges = challenges;
            }     
            else
            {
                allChallenges = new List<ChallengeDBO>();
            }     

            string active_chall_ids_str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("active_chall_ids", ChallengeManager.SerializeIDs(new List<ChallengeDBO>()));
            var active_chall_ids = ChallengeManager.DeserializeIDs(active_chall_ids_str);

            foreach (ChallengeDBO ch in activeChallengesAsRecip)
            {
                if (active_chall_ids.FirstOrDefault(id => id == ch.ID) == null)
                {
                    ch.IsNew = true;
                }
            }

            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("active_chall_ids", ChallengeManager.SerializeIDs(activeChallengesAsRecip.Where(ch => !ch.IsNew).ToList()));

            string activeChallengesAfterReload = ChallengeManager.SerializeChallenges(allChallenges.OrderBy(ch => ch.ID).ToList());
            if (activeChallengesBeforeReload != activeChallengesAfterReload)
            {
                OnChallengesReloaded();
                ChallengeManager.ActiveChallenges = activeChallengesAsRecip;
            }
            OnUpdateChallengeNotify();

            challengesLoaded = true;
        }

        private static bool loadFriends = false;

        public static void LoadFriends()
        {
            loadFriends = true;
        }

        public static void DontLoadFriends()
        {
            loadFriends = false;
        }

        public IEnumerator LoadFriendsCR()
        {
            if (!friendsLoading)
            {
                friendsLoading = true;

                loadFriendsAgain = false;

                if (GlobalEx.Friends == null)
                {
                    GlobalEx.Friends = new List<SocialPlayerInfo>();
                }
                if (GlobalEx.FriendsScore == null)
                {
                    GlobalEx.FriendsScore = new Dictionary<string, ScoreList>();
                }

                if (GlobalEx.facebook != null)
                {
                    if (GlobalEx.facebook.Friends == null)
                    {
                        GlobalEx.facebook.Friends = new List<SocialPlayerInfo>();
                    }
                    if (GlobalEx.facebook.AllFriends == null)
                    {
                        GlobalEx.facebook.AllFriends = new List<SocialPlayerInfo>();
                    }
                }
                if (GlobalEx.socialWrapper.Friends == null)
                {
                    GlobalEx.socialWrapper.Friends = new List<SocialPlayerInfo>();
                }

                int counter = 2;
                try
                {
                    if (GlobalEx.facebook != null)
                    {
                        if (ConnectionChecker.Connected && GlobalEx.facebook.IsLoggedIn)
                        {
                            if (!GlobalEx.facebook.FriendsInfoLoaded)
                            {
                                LoadFacebookFriends(() =>
                                {
                                    if (GlobalEx.facebook.Friends != null)
                                    {
                                        Logger.LogInfo("facebook.Friends.Count " + GlobalEx.facebook.Friends.Count);
                                    }
                                    GlobalEx.facebook.FriendsInfoLoaded = true;
                                    counter--;
                                });
                            }
                            else
                            {
                                counter--;
                            }
                        }
                        else
                        {
                            GlobalEx.facebook.FriendsInfoLoaded = false;
                            GlobalEx.facebook.AllFriendsInfoLoaded = false;
                            GlobalEx.facebook.Friends.Clear();
                            GlobalEx.FriendsNotPlayers = new List<SocialPlayerInfo>();
                            counter--;
                        }
                    }
                    else
                    {
                        counter--;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    counter--;
                }

                try
                {
                    if (ConnectionChecker.Connected && !GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn)
                    {
                        if (!GlobalEx.socialWrapper.FriendsInfoLoaded)
                        {
                            LoadGCGPFriends(() =>
                            {
                                if (GlobalEx.socialWrapper.Friends != null)
                                {
                                    Logger.LogInfo("socialWrapper.Friends.Count " + GlobalEx.socialWrapper.Friends.Count);
                                }
                                GlobalEx.socialWrapper.FriendsInfoLoaded = true;
                                counter--;
                            });
                        }
                        else
                        {
                            counter--;
                        }
                    }
                    else
                    {
                        GlobalEx.socialWrapper.FriendsInfoLoaded = false;
                        GlobalEx.socialWrapper.Friends.Clear();
                        counter--;
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    counter--;
                }

                while (counter > 0) yield return null;

                bool wait = true;
                if (GlobalEx.facebook != null)
                {
                    MergeFriendLists(GlobalEx.facebook.Friends, GlobalEx.socialWrapper.Friends, (List<SocialPlayerInfo> playerList) =>
                    {
                        GlobalEx.Friends = playerList;

                        wait = false;
                    });
                    while (wait) yield return null;
                }


                wait = true;
                StartCoroutine(PhotoLoader.LoadPlayersPhotos(GlobalEx.Friends.Cast<IPlayerInfo>(), () => wait = false));
                while (wait)
                {
                    yield return null;

                }

                friendsLoading = false;
                friendsDataLoaded = true;
            }
            else
            {
                loadFriendsAgain = true;
            }

            yield return null;
        }

        private IEnumerator SaveDeviceToDB(SocialPlayerInfo playerInfo)
        {
            while (GlobalEx.player == null)
            {
                yield return null;
            }
            if (!saved_devices.ContainsKey("device_saved_" + GlobalEx.player.ID))
            {
                saved_devices["device_saved_" + GlobalEx.player.ID] = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("device_saved_" + GlobalEx.player.ID, false);
            }
            bool isSaved = saved_devices["device_saved_" + GlobalEx.player.ID];
            if (!saved_devices["device_saved_" + GlobalEx.player.ID] && NotificationsWrapper.Instance != null)
            {
                string device_token = NotificationsWrapper.Instance.deviceToken;
                if (!string.IsNullOrEmpty(device_token))
                {
                    Logger.LogInfo("device_token " + device_token);

                    ParseWrapper.RegisterDeviceTokenREST(device_token);

                    bool wait = true;
                    DeviceDBO device_dbo = new DeviceDBO()
                    {
                        Device_token = device_token,
                        Player_id = playerInfo.ID
                    };
                    ParseDBAdapter.SaveDevice(device_dbo, res =>
                    {
                        if (res)
                        {
                            isSaved = true;
                        }
                        wait = false;
                    });
                    while (wait) yield return null;

                    if (isSaved)
                    {
                        saved_devices["device_saved_" + GlobalEx.player.ID] = true;
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("device_saved_" + GlobalEx.player.ID, true);
                    }
                }
            }
        }

        private IEnumerator SavePlayerInfoToDB(SocialPlayerInfo playerInfo)
        {
            if (!playerInfo.Uploading)
            {
                bool wait = true;
                playerInfo.Uploading = true;
                if (playerInfo.UploadPhoto)
                {
                    bool uploaded = false;
                    ParseDBAdapter.SavePlayerPhoto(playerInfo, playerInfo.Photo, (bool res) =>
                    {
                        if (res) playerInfo.PhotoVersion++;
                        playerInfo.UploadPhoto = !res;
                        uploaded = true;
                    });
                    while (!uploaded) yield return null;
                }

                ParseDBAdapter.SavePlayerInfo(playerInfo, delegate(string objectId)
                {
                    if (!string.IsNullOrEmpty(objectId))
                    {
                        if (playerInfo.ObjectId != objectId)
                        {
                            playerInfo.ObjectId = objectId;
                            playerInfo.Saved = false;
                        }
                        if (!playerInfo.UploadPhoto) playerInfo.Uploaded = true;
                    }
                    else
                    {
                        playerInfo.Uploaded = false;
                    }
                    playerInfo.Uploading = false;
                    wait = false;
                });
                while (wait) yield return null;
            }
        }

        private void LoadFacebookFriends(System.Action callback)
        {
            if (GlobalEx.facebook == null)
            {
                callback();
            }
            else
            {
                try
                {
                    GlobalEx.facebook.LoadFriends(
                        delegate()
                        {
                            callback();
                        });
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    callback();
                }
            }
        }

        private void LoadGCGPFriends(System.Action callback)
        {
            try
            {
                GlobalEx.socialWrapper.LoadFriends(
                    delegate()
                    {
                        callback();
                    });
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                callback();
            }
        }

        public void MergeFriendLists(List<SocialPlayerInfo> fbFriends, List<SocialPlayerInfo> gcgpFriends, Action<List<SocialPlayerInfo>> callback)
        {
            List<SocialPlayerInfo> mergedFriendsList = new List<SocialPlayerInfo>();
            try
            {
                if (fbFriends.Count + gcgpFriends.Count == 0)
                {
                    callback(mergedFriendsList);
                    return;
                }

                int counter = 0;
                if (fbFriends.Count > 0)
                {
                    if (fbFriends.FirstOrDefault(friend => string.IsNullOrEmpty(friend.ID)) != null)
                    {
                        counter++;
                        List<string> FBuserIDs = new List<string>();
                        foreach (var friend in fbFriends)
                        {
                            FBuserIDs.Add(friend.FB_id);
                        }
                        ParseDBAdapter.GetFriendsInfoListBySocialID(SocialTypes.Facebook, FBuserIDs, (List<SocialPlayerInfo> friendList) =>
                        {
                            Logger.LogInfo("Facebook result friendList.Count() == " + friendList.Count);

                            if (GlobalEx.facebook != null) GlobalEx.facebook.Friends = friendList;
                            List<string> added_ids = new List<string>();
                            foreach (var friend in mergedFriendsList)
                            {
                                added_ids.Add(friend.ID);
                            }

                            foreach (var friend in friendList)
                            {
                                if (added_ids.Contains(friend.ID))
                                {
                                    continue;
                                }
                                mergedFriendsList.Add(friend);
                            }

                            counter--;
                            if (counter == 0)
                            {
                                callback(mergedFriendsList);
                            }
                        });
                    }
                }

                if (gcgpFriends.Count > 0)
                {
                    if (gcgpFriends.FirstOrDefault(friend => string.IsNullOrEmpty(friend.ID)) != null)
                    {
                        counter++;
                        List<string> GCuserIDs = new List<string>();
                        string logText = string.Empty;
                        foreach (var friend in gcgpFriends)
                        {
                            GCuserIDs.Add(friend.GC_id);
                        }
#if UNITY_IOS && !UNITY_EDITOR
						logText = "Gamecenter";
#endif
#if UNITY_ANDROID && !UNITY_EDITOR
                        logText = "GooglePlay";
#endif
                        ParseDBAdapter.GetFriendsInfoListBySocialID(SocialTypes.GameCenter, GCuserIDs,
                            (List<SocialPlayerInfo> friendList) =>
                            {
                                Logger.LogInfo(logText + " result friendList.Count() == " + friendList.Count);

                                GlobalEx.socialWrapper.Friends = friendList;
                                List<string> added_ids = new List<string>();
                                foreach (var friend in mergedFriendsList)
                                {
                                    added_ids.Add(friend.ID);
                                }

                                foreach (var friend in friendList)
                                {
                                    if (added_ids.Contains(friend.ID))
                                    {
                                        continue;
                                    }
                                    mergedFriendsList.Add(friend);
                                }

                                counter--;
                                if (counter == 0)
                                {
                                    callback(mergedFriendsList);
                                }
                            });
                    }
                }

                if (!fbFriends.Concat(gcgpFriends).Any(friend => string.IsNullOrEmpty(friend.ID)))
                {
                    List<string> added_ids = new List<string>();
                    foreach (var friend in fbFriends)
                    {
                        if (added_ids.Contains(friend.ID))
                        {
                            continue;
                        }
                        mergedFriendsList.Add(friend);
                    }
                    foreach (var friend in gcgpFriends)
                    {
                        if (added_ids.Contains(friend.ID))
                        {
                            continue;
                        }
                        mergedFriendsList.Add(friend);
                    }
                    callback(mergedFriendsList);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                callback(mergedFriendsList);
            }
        }

        public IEnumerator LoadAllFriendsCR()
        {
            if (!allFriendsLoading)
            {
                allFriendsLoading = true;

                bool ready = false;
                if (ConnectionChecker.Connected && GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn && !GlobalEx.facebook.AllFriendsInfoLoaded)
                {
                    List<SocialPlayerInfo> friends = null;
                    yield return StartCoroutine(GlobalEx.facebook.LoadAllFriends(
                                    delegate(IEnumerable<SocialPlayerInfo> allFriends)
                                    {
                                        friends = allFriends.ToList<SocialPlayerInfo>();
                                    }));

                    int counter = 0;
                    foreach (var friend in friends)
                    {
                        counter++;
                        StartCoroutine(GlobalEx.facebook.DownloadPlayerPhoto(friend, () => { counter--; }));
                    }

                    while (counter > 0) yield return null;

                    GlobalEx.facebook.AllFriendsInfoLoaded = true;
                    GlobalEx.FriendsNotPlayers = new List<SocialPlayerInfo>();
                    foreach (var friend in friends)
                    {
                        GlobalEx.FriendsNotPlayers.Add(friend);
                    }
                    ready = true;
                }
                else
                {
                    ready = true;
                }

                while (!ready) yield return null;

                allFriendsLoading = false;
                allFriendsDataLoaded = true;
            }

            yield return null;
        }

        private void LoadPlayerScore(SocialPlayerInfo player, string score_type, System.Action callback)
        {
            if (score_type == ScoreTypes.Campaign.ToString())
            {
                ParseDBAdapter.GetPlayerScore(player.ID, ScoreTypes.Campaign, delegate(int score)
                    {
                        player.Score = score;
                        callback();
                    });
            }
            else if (score_type == ScoreTypes.Survival.ToString())
            {
                ParseDBAdapter.GetPlayerScore(player.ID, ScoreTypes.Survival, delegate(int score)
                    {
                        player.Score = score;
                        callback();
                    });
            }
            else if (!string.IsNullOrEmpty(score_type))
            {
                ParseDBAdapter.GetPlayerEventScore(player.ID, score_type, delegate(int score)
                    {
                        player.Score = score;
                        callback();
                    });
            }
            else
            {
                callback();
            }
        }

        private SocialPlayerInfo LoadPlayerInfoFromDevice(string prefix = "")
        {
            try
            {
                SocialPlayerInfo info = SocialPlayerInfo.LoadFromDevice(prefix);

                return info;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return null;
            }
        }

        private bool SavePlayerInfoOnDevice(SocialPlayerInfo playerInfo, string prefix = "")
        {
            try
            {
                playerInfo.SaveOnDevice(prefix);

                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }
        }

        public static SocialScore LoadPlayerScoreFromDevice()
        {
            try
            {
                bool anyScore = false;
                SocialScore score = new SocialScore();
                foreach (ScoreTypes key in Enum.GetValues(typeof(ScoreTypes)))
                {
                    if (key == ScoreTypes.Events)
                        continue;

                    string stored_score = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString(key.ToString());
                    if (!string.IsNullOrEmpty(stored_score))
                    {
                        long value = 0;
                        if (long.TryParse(stored_score, out value))
                        {
                            score.SetScore(key, value);
                            anyScore = true;
                        }
                    }
                }
                if (anyScore)
                {
                    return score;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);

                return null;
            }
        }

        public static bool SavePlayerScoreOnDevice(SocialScore score)
        {
            try
            {
                foreach (ScoreTypes key in Enum.GetValues(typeof(ScoreTypes)))
                {
                    if (key == ScoreTypes.Events)
                        continue;

                    if (score != null && score.GetScore(key) > 0)
                    {
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(key.ToString(), score.GetScore(key).ToString());
                    }
                    else
                    {
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString(key.ToString(), "0");
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.LogException(e);

                return false;
            }
        }

        public static void SaveLocalScoreInGame(int _score)
        {
            SocialScore score = LoadPlayerScoreFromDevice();
            if (score == null)
            {
                score = new SocialScore();
            }

            if (_score > score.GetScore(ScoreTypes.Survival))
            {
                score.SetScore(ScoreTypes.Survival, _score);
                SavePlayerScoreOnDevice(score);
            }
        }

        public bool InternetConnection
        {
            get { return ConnectionChecker.Connected; }
        }

        public List<LeaderBoardPlayerInfo> GetLeaderBoard(string scoreType)
        {
            List<SocialPlayerInfo> concatList = new List<SocialPlayerInfo>();

            GlobalEx.player.Score = ScorePrefs.GetInt(scoreType);
            if (GlobalEx.player != null && GlobalEx.Friends != null && GlobalEx.Friends.Count > 0)
            {
                concatList.Add(GlobalEx.player);
            }
            if (GlobalEx.Friends != null)
            {
                foreach (SocialPlayerInfo freind in GlobalEx.Friends)
                {
                    if (GlobalEx.FriendsScore.ContainsKey(freind.ID))
                    {
                        freind.Score = GlobalEx.FriendsScore[freind.ID].GetInt(scoreType);
                    }
                    else
                    {
                        freind.Score = 0;
                    }
                }

                concatList.AddRange(GlobalEx.Friends);
            }

            List<LeaderBoardPlayerInfo> list = new List<LeaderBoardPlayerInfo>();

            int counter = 0;
            foreach (SocialPlayerInfo item in concatList.OrderByDescending(player => player.Score))
            {
                LeaderBoardPlayerInfo lbItem = new LeaderBoardPlayerInfo(item, ++counter);
                lbItem.Score = item.Score;
                list.Add(lbItem);
            }
            return list.OrderBy(player => player.Position).ToList();
        }

        public void SendInvitation()
        {
        }

        public void OnAchievementEarned(string achievementID, string achievementFacebookID, string achievementName, string achievementDescription, int percentage)
        {
            if (!achievementShared && GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn && !string.IsNullOrEmpty(achievementFacebookID))
            {
                achievementShared = GlobalEx.facebook.ShareAchievement(achievementFacebookID, achievementName, achievementDescription, percentage);
            }
            if (GlobalEx.socialWrapper != null && !GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn && !string.IsNullOrEmpty(achievementID))
            {
                GlobalEx.socialWrapper.SendAchievement(achievementID, percentage);
            }
        }

        public bool SendChallenge(SocialPlayerInfo recipient, int score_value, string mission_id)
        {
            if (GlobalEx.player == null) return false;

            if (score_value == 0)
            {
                Logger.LogInfo("SendChallenge Canceled, Player Score <= 0 " + mission_id);
                return false;
            }

            Analytics.Challenge(mission_id, "Sent");

            gameObject.SendMessage("OnSendChallenge", null, SendMessageOptions.DontRequireReceiver);

            string challenge_text = ChallengeManager.default_chall_txt;

            string eventTitle = ScoreTypes.Survival.ToString();

            if (!string.IsNullOrEmpty(mission_id))
            {
                EventDBO eDBO = EventManager.EventsToShow.FirstOrDefault(eDbo => eDbo.ID == mission_id);
                eventTitle = eDBO == null ? mission_id : eDBO.Name;
               
                if (eDBO != null && !string.IsNullOrEmpty(eDBO.ChallengeText))
                {                                        
                    challenge_text = eDBO.ChallengeText;
                }
            }
            challenge_text = string.Format(challenge_text, GlobalEx.player.Name, eventTitle);

            ParseDBAdapter.GetDeviceTokensByPlayerID(recipient.ID, (List<string> device_tokens) =>
            {
                if (device_tokens.Count > 0)
                {
                    ParseWrapper.PushNotifications(device_tokens, challenge_text, LANVORARemoteNotifyTypes.Challenge.ToString());
                }
            });
            
            if(mission_id == ScoreTypes.Survival.ToString())
              mission_id = string.Empty;

            ChallengeDBO challenge = ChallengeManager.SendChallenge(GlobalEx.player.ID, recipient, score_value, 0, mission_id, () =>
            {
            });
            if (challenge != null)
            {
                allChallenges.Add(challenge);
            }

            return true;
        }

        public void SendHelpRequest()
        {
        }

        private void MergeLocalAndDBPlayer(ref SocialPlayerInfo localPlayerInfo, SocialPlayerInfo dbPlayer)
        {
            if (!string.IsNullOrEmpty(dbPlayer.FB_id) && string.IsNullOrEmpty(localPlayerInfo.FB_id))
            {
                localPlayerInfo.FB_id = dbPlayer.FB_id;
                localPlayerInfo.Saved = false;
            }
            else if (!string.IsNullOrEmpty(localPlayerInfo.FB_id) && string.IsNullOrEmpty(dbPlayer.FB_id))
            {
                localPlayerInfo.Uploaded = false;
            }
            if (!string.IsNullOrEmpty(dbPlayer.GC_id) && string.IsNullOrEmpty(localPlayerInfo.GC_id))
            {
                localPlayerInfo.GC_id = dbPlayer.GC_id;
                localPlayerInfo.Saved = false;
            }
            else if (!string.IsNullOrEmpty(localPlayerInfo.GC_id) && string.IsNullOrEmpty(dbPlayer.GC_id))
            {
                localPlayerInfo.Uploaded = false;
            }
            if (!string.IsNullOrEmpty(dbPlayer.GP_id) && string.IsNullOrEmpty(localPlayerInfo.GP_id))
            {
                localPlayerInfo.GP_id = dbPlayer.GP_id;
                localPlayerInfo.Saved = false;
            }
            else if (!string.IsNullOrEmpty(localPlayerInfo.GP_id) && string.IsNullOrEmpty(dbPlayer.GP_id))
            {
                localPlayerInfo.Uploaded = false;
            }
            if (!string.IsNullOrEmpty(dbPlayer.Name) && dbPlayer.Name != localPlayerInfo.Name)
            {
                localPlayerInfo.Name = dbPlayer.Name;
                localPlayerInfo.Saved = false;
            }
            else if (!string.IsNullOrEmpty(localPlayerInfo.Name) && dbPlayer.Name != localPlayerInfo.Name)
            {
                localPlayerInfo.Uploaded = false;
            }
            if (dbPlayer.XP > localPlayerInfo.XP)
            {
                localPlayerInfo.XP = dbPlayer.XP;
                localPlayerInfo.Saved = false;
            }
            else
            if (dbPlayer.XP < localPlayerInfo.XP)
            {
                localPlayerInfo.Uploaded = false;
            }
            if (!localPlayerInfo.UploadPhoto)
            {
                if (localPlayerInfo.PhotoID != dbPlayer.PhotoID || localPlayerInfo.PhotoVersion != dbPlayer.PhotoVersion)
                {
                    localPlayerInfo.Photo = null;
                    localPlayerInfo.PhotoID = dbPlayer.PhotoID;
                    localPlayerInfo.PhotoVersion = dbPlayer.PhotoVersion;
                    localPlayerInfo.Saved = false;
                    localPlayerInfo.DownloadPhoto = true;
                }
            }
        }

        public void OnPlayerInfoReloaded()
        {
            Logger.LogInfo("OnPlayerInfoReloaded event fired");

            DataLoadedEventHandler handler = PlayerInfoReloaded;
            if (handler != null)
            {
                handler();
            }
        }

        public static int GetPlayerLeague()
        {
            int rank = 1;
            if (GlobalEx.player != null)
            {
                rank = GlobalEx.player.Rank;
            }

            var league = 3;

            if (rank >= 14)
                league = 1;
            else if (rank > 6)
                league = 2;

            return league;
        }

        public virtual void OnChallengesReloaded()
        {
            Logger.LogInfo("OnChallengesReloaded event fired");

            DataLoadedEventHandler handler = ChallengesReloaded;
            if (handler != null)
            {
                handler();
            }
        }

        public virtual void OnUpdateChallengeNotify()
        {
            Logger.LogInfo("OnUpdateChallengeNotify");
            int notificationCount = activeNewChallenges.Count + notSawResultChallenges.Count;
            if (NotificationsWrapper.Instance != null)
            {
                NotificationsWrapper.Instance.SetNotificationsCount(GameNotificationType.Challenges, notificationCount);
            }

            DataLoadedEventHandler handler = UpdateChallengeNotify;
            if (handler != null)
            {
                handler();
            }
        }

        public virtual void OnUnreadedChatMessagesLoaded()
        {
            Logger.LogInfo("OnUnreadedChatMessagesLoaded event fired");

            DataLoadedEventHandler handler = UnreadedChatMessagesLoaded;
            if (handler != null)
            {
                handler();
            }
        }

        public void SendTestAchievement()
        {
            if (GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn)
            {
                achievementShared = GlobalEx.facebook.ShareAchievement("ach_Health_Bonus", "Health Bonuses", "I collected 100 Health Bonuses!", 100, true);
            }
        }
    }
}
