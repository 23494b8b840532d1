/*
 * Drives an NGUI leaderboard page that shows campaign, survival or event scores in a friends,
 * local or global scope, plus a mode for inviting friends who do not play yet. The public handlers
 * set score_type, leaderboard_type and event_id, clear the table and ask SocialEx or EventManager
 * to load data. Update then acts as a state machine on leaderboardLoading, leaderboardOpened and
 * tableLoaded: it polls LeaderboardPrepared, builds rows from prefab templates once data is ready,
 * and parents them under leaderboardTable. LateUpdate repositions the table two frames later.
 * Reconnect, resume, player-info reload and challenge-sent events only clear tableLoaded, so the
 * next Update rebuilds the rows from whatever data is already cached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoNia.Objects;
using VelvoNia;
using VelvoNia.Wrappers;
using VelvoNia.Helpers;

namespace VelvoNia.UIParts
{
    /// <summary>
    /// Unity drives this MonoBehaviour through Awake, OnEnable, Update, LateUpdate, OnDisable and
    /// OnDestroy. UI buttons and other pages drive it through the public handlers. Most state is
    /// held in private flags that Update reads once per frame.
    /// </summary>
    public class GlobalLeaderboardPageGUI : MonoBehaviour
    {
        public UILabel scoreTypeLabel;

        // prefab gameObjects
        public SocialPlayerGUI playerLine;
        public SocialPlayerGUI otherPlayerLine;
        public SocialPlayerGUI inviteLine;
        /// <summary>
        /// Template cloned between two rows whose positions are not consecutive, once positions
        /// pass LeaderBoard.top_count. The template itself is kept inactive.
        /// </summary>
        public Transform emptySeparator;

        // no players in this leaderboard
        public UIWidget noPlayersWidget;
        public UILabel noPlayersLabel;

        /// <summary>
        /// Built rows become children of this table. ClearTable destroys those children but only
        /// deactivates the templates and the invite button if they sit under it. LateUpdate expects
        /// a UIScrollView on the same GameObject.
        /// </summary>
        public UITable leaderboardTable;
        public UIPanel waitingPanel;

        public PlayerNickNamePageGUI nickNamePage;
        public InternetErrorGUI internetErrorPage;

        public UITexture localCountryFlag;
        public UILabel localCountryCode;

        // buttons
        public UIButton friendsButton;
        public UIButton localButton;
        public UIButton globalButton;
        public UIButton randomChallengeButton;

        public UIButton loginButton;
        public UIButton logoutButton;

        // inviting buttons
        public UIButton inviteButton;
        public UIButton backInviteButton;
        public UIButton backStandardButton;

        /// <summary>
        /// While true, Update fills the table with invite rows from GlobalEx.FriendsNotPlayers
        /// instead of scores. OnInviteMoreFriends sets it. OnReturnFromInviting and OnDisable clear
        /// it. Update also clears it when the scope leaves Friends or Facebook is not logged in.
        /// </summary>
        private bool invitingFriends;


        public UIToggle campaignTab;
        public UIToggle survivalTab;

        public GameObject OpenChallengesPageGO;
        public GameObject BackButtonGO;

        public UILabel Top50Label;
        /// <summary>
        /// Together with score_type and event_id, this selects which cached leaderboard Update asks
        /// for. event_id is only meaningful when score_type is Events.
        /// </summary>
        private LeaderboardTypes leaderboard_type = LeaderboardTypes.Global;
        private string event_id = string.Empty;

        // a switch to check if scene is going to be closed
        private bool goBackToPilotPage;

        // a switch to know when we are loading and when
        // the leaderboard is opened
        private bool leaderboardLoading;
        /// <summary>
        /// Cycle driven by Update: a handler sets leaderboardLoading. Once the data is prepared,
        /// Update sets loading false, opened true and tableLoaded false. The next frame builds the
        /// rows and sets tableLoaded true. If the cache is later cleared while opened, Update
        /// returns to loading.
        /// </summary>
        private bool leaderboardOpened;

        // a switch to know that table is loaded
        // and we don't need to reload it anymore
        private bool tableLoaded;

        // a switch to tell the script that tableLoaded was
        // set to true recently and we need to reposition
        // the table
        private bool tableJustLoaded;

        // a switch to reposition table after
        // all previous GameObjects are destroyed
        private bool waitingForRepositionTable;

        // a switch to monitor internet connection
        private bool lastTimeInternetConnected;
        
        // the points of localPlayer
        private int last_score = -1;

        private ScoreTypes score_type;

        /// <summary>
        /// Static, so the value is shared by every instance of this page. Only
        /// OpenSurvivalForChallenge and OpenEventForChallenge set it to true; every other open or
        /// scope handler resets it. While it is true, Update reads last_score and leaves the local
        /// player's own row out of the table.
        /// </summary>
        private static bool challenging = false;

        public Transform NormalHeader;
        public Transform GoldHeader;
        public Transform SilverHeader;
        public Transform BronzeHeader;

        public UILabel LastScoreLabel;

        /// <summary>
        /// The reconnect event is static and outlives this component, so the handler must be
        /// removed here. Otherwise a destroyed page would still receive callbacks.
        /// </summary>
        private void OnDestroy()
        {
            // if this event is alive, delete it
            ConnectionChecker.InternetReconnected -= OnInternetReconnect;
            ClearTable();
        }

        /// <summary>
        /// Only a resume (pause == false) does anything. It marks the table for rebuilding unless
        /// SocialEx reports that a Facebook login is in progress.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (pause)
                return;
            else
            {
                if (SocialEx.Instance != null && (!SocialEx.Instance.loggingToFacebook))
                {
                    tableLoaded = false;
                }
            }
        }

        /// <summary>
        /// Rows are only rebuilt, not reloaded. If the cached leaderboard was dropped meanwhile,
        /// the LeaderboardPrepared checks in Update move the page back to loading.
        /// </summary>
        public void OnInternetReconnect() // from delegates and events
        {
            tableLoaded = false;
        }

        private void Awake()
        {
            // This is paired with OnDestroy rather than OnEnable/OnDisable, so reconnect events
            // keep clearing tableLoaded while the page is hidden.
            ConnectionChecker.InternetReconnected += OnInternetReconnect;
        }

        // when we opening tab we want to be reloaded 
        private void OnEnable()
        {
            // With both flags false, Update's idle rule sets leaderboardLoading on the next frame.
            // That restarts the prepared/load checks for the current score type and scope.
            leaderboardLoading = false;
            leaderboardOpened = false;
            ReloadTable();

            // we don't need these lines
            // but better save
            if (playerLine != null)
            {
                // Hides the row templates in case they are active in the scene, so they never show
                // as real rows.
                NGUITools.SetActive(playerLine.gameObject, false);
            }
            if (otherPlayerLine != null)
            {
                NGUITools.SetActive(otherPlayerLine.gameObject, false);
            }


            // if we are opening leaderboards and we are not connected
            // to internet - we show error page
            if (ConnectionChecker.Instance != null)
            {
                lastTimeInternetConnected = ConnectionChecker.Connected;
            }
            else
            {
                lastTimeInternetConnected = false;
            }

            // Offline: hide the table and show the error page. Update keeps re-evaluating the
            // error page each frame from ConnectionChecker.FirstTimeChecked and Connected.
            if (!ConnectionChecker.Connected)
            {
                if (leaderboardTable != null)
                    NGUITools.SetActive(leaderboardTable.gameObject, false);

                if (internetErrorPage != null)
                    NGUITools.SetActive(internetErrorPage.gameObject, true);
            }
            else
            {
                // set internet error page to not active;
                // this page will be active if we have problems with connection
                if (internetErrorPage != null)
                    NGUITools.SetActive(internetErrorPage.gameObject, false);

                if (leaderboardTable != null)
                    NGUITools.SetActive(leaderboardTable.gameObject, true);

                // setup reloading after PlayerInfo changed
                if (!initialized && SocialEx.Instance != null && GlobalEx.player != null)
                {
                    initialized = true;
                    SocialEx.Instance.PlayerInfoReloaded += this.ReloadTable;
                }

                // Clears the flags that carry a challenge-mode Facebook login across an account
                // conflict. loggedInFacebook is static, so this reset also affects other
                // instances.
                loggedInFacebook = false;
                saveScoreToNewPlayer = false;
            }
        }

        /// <summary>
        /// PlayerInfoReloaded handler. Flagging the table is enough, because Update rebuilds on its
        /// next pass while leaderboardOpened is true.
        /// </summary>
        void ReloadTable()
        {
            tableLoaded = false;
        }

        /// <summary>
        /// Update reacts to this flag on its next pass by deactivating this page's GameObject.
        /// </summary>
        void CancelNickName()
        {
            goBackToPilotPage = true;
        }

        /// <summary>
        /// Undoes the OnEnable subscription, hides the overlay pages, and leaves invite mode with
        /// the standard back button restored. Finally it tells SocialEx to stop loading friends.
        /// </summary>
        private void OnDisable()
        {
            if (SocialEx.Instance != null && initialized)
            {
                SocialEx.Instance.PlayerInfoReloaded -= this.ReloadTable;
                initialized = false;
            }

            if (noPlayersWidget != null)
            {
                NGUITools.SetActive(noPlayersWidget.gameObject, false);
            }
            if (nickNamePage != null)
            {
                NGUITools.SetActive(nickNamePage.gameObject, false);
            }
            if (internetErrorPage != null)
            {
                NGUITools.SetActive(internetErrorPage.gameObject, false);
            }

            invitingFriends = false;
            if (backStandardButton != null)
                NGUITools.SetActive(backStandardButton.gameObject, true);
            if (backInviteButton != null)
                NGUITools.SetActive(backInviteButton.gameObject, false);

            SocialEx.DontLoadFriends();
        }

        /// <summary>
        /// Opens an event leaderboard in Friends scope. The label shows "Event " plus the event
        /// name when the id is found among EventManager.EventsToShow.
        /// </summary>
        public void OnShowLeaderboardsForEventId(string e_id)
        {
            ClearTable();
            challenging = false;
            score_type = ScoreTypes.Events;

            // default leaderboard type for event is Friends
            leaderboard_type = LeaderboardTypes.Friends;
            event_id = e_id;

            if (EventManager.EventsToShow != null)
            {
                EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == e_id);
                if (ev != null)
                {
                    if (scoreTypeLabel != null)
                        scoreTypeLabel.text = "Event " + ev.Name;
                }
            }
            
            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                // An empty country code is shown as "XX". Update hides the local-scope button
                // whenever the code is "XX".
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }
            
            // A load is requested only after the first connectivity check has passed and the
            // device is online. In Friends scope it also waits for SocialEx.FriendsDataPrepared.
            // Otherwise leaderboardLoading stays set and Update issues LoadLeaderboard once the
            // data is unprepared and friends are ready.
            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected && SocialEx.Instance != null && (EventManager.Instance != null))
            {
                leaderboardLoading = true;

                if (leaderboard_type != LeaderboardTypes.Friends || SocialEx.Instance.FriendsDataPrepared)
                    if (!EventManager.Instance.LeaderboardPrepared(event_id, leaderboard_type))
                        EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
            }
            // Index 0 shows only NormalHeader. Only OnLocalClick and OnGlobalClick pick a league
            // header for events.
            SetHeaderColor(0);
        }
        void Update()
        {
            // Any exception in the frame is caught below. The catch resets loading, opened and
            // tableLoaded, so the whole load cycle starts again on the next frame instead of
            // stopping.
            try
            {
                if (!initialized && SocialEx.Instance != null && GlobalEx.player != null)
                {
                    initialized = true;
                    SocialEx.Instance.PlayerInfoReloaded += this.ReloadTable;
                }
                // last_score is read only while it still holds -1. After the first read in
                // challenge mode it keeps that value for this component; the key is the player ID,
                // "_last_score_" and the event id or score type name, and it defaults to 0.
                if (challenging && last_score == -1)
                {
                    if (score_type == ScoreTypes.Events)
                    {
                        last_score = ObscuredPrefs.GetInt(GlobalEx.player.ID + "_last_score_" + event_id, 0);
                    }
                    else
                    {
                        last_score = ObscuredPrefs.GetInt(GlobalEx.player.ID + "_last_score_" + score_type, 0);
                    }
                }
                UITable l_table = leaderboardTable;
                // if we are opening leaderboards and we are not connected
                // to internet - we show error page
                if (ConnectionChecker.Instance != null && internetErrorPage != null)
                        NGUITools.SetActive(internetErrorPage.gameObject,
                            ConnectionChecker.FirstTimeChecked && !ConnectionChecker.Connected);

                if (challenging && LastScoreLabel != null && LastScoreLabel.text != last_score.ToString())
                {
                    LastScoreLabel.text = last_score.ToString();
                }

                // A Facebook login made in challenge mode that runs into an account conflict is
                // remembered here. The score is written once SocialEx finishes resolving the
                // conflict.
                if (loggedInFacebook && SocialEx.Instance != null && SocialEx.Instance.resolvingConflict)
                {
                    saveScoreToNewPlayer = true;
                    loggedInFacebook = false;
                }

                // Without SocialEx, the player or the Facebook wrapper, the page is emptied and
                // reset every frame until all three exist.
                if (SocialEx.Instance == null || GlobalEx.player == null || GlobalEx.facebook == null)
                {
                    ClearTable();
                    leaderboardLoading = false;
                    leaderboardOpened = false;
                    tableLoaded = false;
                    return;
                }
                else
                {
                    // Runs once the conflict is resolved. If Facebook ended up logged out, the
                    // pending save is dropped. Otherwise the save waits, retried each frame, until
                    // scores are prepared and the player's ObjectId matches
                    // ScorePrefs.PlayerObjectId.
                    if (saveScoreToNewPlayer && GlobalEx.facebook != null && 
                         SocialEx.Instance != null && !SocialEx.Instance.resolvingConflict)
                    {
                        if (!GlobalEx.facebook.IsLoggedIn)
                        {
                            Logger.LogInfo("zzz... GlobalEx.facebook.IsLoggedIn " + GlobalEx.facebook.IsLoggedIn);
                            saveScoreToNewPlayer = false;
                        }
                        else if (SocialEx.Instance.ScoresPrepared && GlobalEx.player.ObjectId == ScorePrefs.PlayerObjectId)
                        {
                            // Example: last_score 1200 with 900 stored for the event.
                            // "_last_high_score_" becomes 900, and both the ScorePrefs entry and
                            // the per-player "_last_score_" key become 1200. Survival does the
                            // same, keyed by score_type.
                            int newScore = last_score;
                            if (score_type == ScoreTypes.Events)
                            {
                                ObscuredPrefs.SetInt("_last_high_score_", ScorePrefs.GetInt(event_id, 0));
                                ScorePrefs.SetInt(event_id, newScore);
                                ObscuredPrefs.SetInt(GlobalEx.player.ID + "_last_score_" + event_id, newScore);
                            }
                            else
                            {
                                ObscuredPrefs.SetInt("_last_high_score_", ScorePrefs.GetInt(score_type, 0));
                                ScorePrefs.SetInt(score_type, newScore);
                                ObscuredPrefs.SetInt(GlobalEx.player.ID + "_last_score_" + score_type, newScore);
                            }

                            saveScoreToNewPlayer = false;
                        }
                    }


                    // turning on and off appropriate buttons
                    if (friendsButton != null)
                    {
                        // The button for the current scope is disabled and the other two are
                        // enabled, so each acts as a tab.
                        friendsButton.isEnabled = (leaderboard_type != LeaderboardTypes.Friends);
                    }

                    if (localButton != null)
                    {
                        localButton.isEnabled = (leaderboard_type != LeaderboardTypes.Local);
                    }

                    if (globalButton != null)
                    {
                        globalButton.isEnabled = (leaderboard_type != LeaderboardTypes.Global);
                    }

                    // if scene is to be closed
                    // we must not create new game objects
                    // so we return
                    if (goBackToPilotPage)
                    {
                        goBackToPilotPage = false;
                        NGUITools.SetActive(gameObject, false);
                    }

                    // if we are inviting friends 
                    // and we are switching to other tab - we must reset switch invitingFriends
                    if (invitingFriends)
                    {
                        // Invite rows belong only to the Facebook friends scope. Switching scope
                        // or losing the login drops invite mode and its rows.
                        if (leaderboard_type != LeaderboardTypes.Friends || GlobalEx.facebook == null || !GlobalEx.facebook.IsLoggedIn)
                        {
                            SetSwitchesToFalse();
                            invitingFriends = false;
                            ClearTable();
                        }
                    }

                    // we are loading and it must be applied once
                    if (!leaderboardLoading && !leaderboardOpened)
                    {
                        leaderboardLoading = true;
                    }

                    // Defaults to "XX" when the player or CountryDetection is missing. The flag
                    // texture is reloaded only when the shown code differs, so LoadFlag does not
                    // run every frame.
                    string countryCode = "XX";
                    if (GlobalEx.player != null && CountryDetection.Instance != null)
                    {
                        countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                        // local country flag settings
                        if (localCountryCode != null && localCountryCode.text != countryCode)
                        {
                            if (localCountryFlag != null)
                                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                            localCountryCode.text = countryCode;
                        }
                    }
                    if (localButton != null)
                        NGUITools.SetActive(localButton.gameObject, (countryCode != "XX" && CountryDetection.Instance != null));


                    // preparing GUI elements 
                    // we must check for GlobalEx.player there
                    // cause prepareGUI can make some problems
                    // (NullReferenceExceptions)
                    PrepareGUI();

                    // if we are not connected to internet - we must clear leaderboards,
                    // make them closed for loding and opened
                    // cause after resaming connection 
                    // we need to reload them all
                    if (!ConnectionChecker.Connected)
                    {
                        // Offline: drop all rows and reset the cycle, so the leaderboard is
                        // reloaded from scratch after the connection returns.
                        ClearTable();
                        leaderboardLoading = false;
                        leaderboardOpened = false;
                        tableLoaded = false;

                        return;
                    }

                    // if we are opening leaderboards and we dont have friends
                    // then we are loading friends

                    // if we are opening leaderboards and we dont have facebook
                    // we must clear this page 
                    // cause next time we can use this page
                    // with facebook, and we need to reload data
                    if (leaderboard_type == LeaderboardTypes.Friends)
                    {
                        // Normal Friends view: until SocialEx.FriendsDataPrepared, no table is
                        // shown. Each frame clears the cached social and event leaderboards and
                        // asks for friends again, so scores are fetched only after the friend list
                        // exists.
                        if (!invitingFriends && SocialEx.Instance != null)
                        {
                            if (!SocialEx.Instance.FriendsDataPrepared)
                            {
                                if (GlobalEx.facebook == null)
                                {
                                    ClearTable();
                                    leaderboardLoading = false;
                                    leaderboardOpened = false;
                                    tableLoaded = false;

                                    return;
                                }
                                // Friends are loaded here only when Facebook or the social wrapper
                                // is logged in. The unconditional LoadFriends call further down
                                // runs either way.
                                if (GlobalEx.facebook.IsLoggedIn || (GlobalEx.socialWrapper.IsLoggedIn && !GlobalEx.socialWrapper.IsLoggedOut))
                                {
                                    SocialEx.LoadFriends();
                                }

                                ClearTable();
                                if (SocialEx.Instance != null)
                                {
                                    SocialEx.Instance.ReloadLeaderBoards();
                                }
                                if (EventManager.Instance && EventManager.Instance.Leaderboards != null)
                                {
                                    EventManager.Instance.Leaderboards.Clear();
                                }
                                SocialEx.LoadFriends();

                                leaderboardLoading = false;
                                leaderboardOpened = false;
                                tableLoaded = false;
                                return;
                            }
                        }
                        else if (SocialEx.Instance != null && !SocialEx.Instance.AllFriendsDataPrepared)
                        {
                            if (GlobalEx.facebook == null)
                            {
                                ClearTable();
                                leaderboardLoading = false;
                                leaderboardOpened = false;
                                tableLoaded = false;

                                return;
                            }
                            if (GlobalEx.facebook.IsLoggedIn || (GlobalEx.socialWrapper.IsLoggedIn && !GlobalEx.socialWrapper.IsLoggedOut))
                            {
                                StartCoroutine(SocialEx.Instance.LoadAllFriendsCR());
                            }
                            leaderboardLoading = false;
                            leaderboardOpened = false;
                            tableLoaded = false;
                            return;
                        }
                    }

                    // loaded leaderboard
                    if (SocialEx.Instance != null && EventManager.Instance != null)
                    {
                        // Three states per frame. Loading but not prepared: request the load,
                        // which repeats each frame until prepared. Loading and prepared: open and
                        // mark the rows for building. Opened but no longer prepared, for example
                        // after a cache clear: go back to loading and request again.
                        if (score_type == ScoreTypes.Events)
                        {
                            if (leaderboardLoading && !EventManager.Instance.LeaderboardPrepared(event_id, leaderboard_type))
                            {
                                // loading leaderboard
                                EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
                            }
                            else if (leaderboardLoading && EventManager.Instance.LeaderboardPrepared(event_id, leaderboard_type))
                            {
                                // opening leaderboard
                                SetSwitchesToFalse();
                                leaderboardOpened = true;
                                tableLoaded = false;
                            }
                            else if (leaderboardOpened && !EventManager.Instance.LeaderboardPrepared(event_id, leaderboard_type))
                            {
                                // switching to another leaderboard
                                SetSwitchesToFalse();
                                leaderboardLoading = true;
                                EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
                                tableLoaded = false;
                            }
                        }
                        else
                        {
                            if (leaderboardLoading && !SocialEx.Instance.LeaderboardPrepared(score_type, leaderboard_type))
                            {
                                // loading leaderboard
                                SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                            }
                            else if (leaderboardLoading && SocialEx.Instance.LeaderboardPrepared(score_type, leaderboard_type))
                            {
                                // opening leaderboard
                                SetSwitchesToFalse();
                                leaderboardOpened = true;
                                tableLoaded = false;
                            }
                            else if (leaderboardOpened && !SocialEx.Instance.LeaderboardPrepared(score_type, leaderboard_type))
                            {
                                // switching to another leaderboard
                                SetSwitchesToFalse();
                                leaderboardLoading = true;
                                SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                                tableLoaded = false;
                            }
                        }
                        // Data state has been updated above. The row-building steps below need the
                        // table, so they are skipped without it.
                        if (l_table == null) return;

                        // first part - all friends is loaded
                        // and we need to create invite lines
                        if (invitingFriends && SocialEx.Instance.AllFriendsDataPrepared)
                        {
                            // Invite rows are built once per open. The table is cleared first, and
                            // the rows are sorted by friend name before they are cloned from
                            // inviteLine.
                            if (!tableLoaded && leaderboardOpened)
                            {
                                ClearTable();

                                List<SocialPlayerGUI> friendsToInvite = new List<SocialPlayerGUI>();

                                // creating others from FacebookFriends and list of IDs
                                if (GlobalEx.FriendsNotPlayers != null)
                                {
                                    foreach (SocialPlayerInfo fr in (from fr in GlobalEx.FriendsNotPlayers
                                                                     orderby fr.Name
                                                                     select fr))
                                    {
                                        SocialPlayerGUI line = Instantiate(inviteLine) as SocialPlayerGUI;
                                        line.FillPlayerInfo(fr, SocialPlayerGUI.PlayerType.FriendToInvite);
                                        NGUITools.SetActive(line.gameObject, true);
                                        friendsToInvite.Add(line);
                                    }
                                }


                                // adding all lines to table
                                // so they can be placed well
                                for (int i = 0; i < friendsToInvite.Count; i++)
                                {
                                    // Each row is parented to the table at unit scale and stacked
                                    // 105 units apart. LateUpdate's Reposition then lays them out
                                    // properly.
                                    friendsToInvite[i].transform.parent = l_table.transform;
                                    friendsToInvite[i].transform.localScale = new Vector3(1f, 1f, 1f);
                                    friendsToInvite[i].transform.localPosition = new Vector3(0f, -105 * i);
                                }
                                // tableJustLoaded makes LateUpdate schedule a reposition.
                                // tableLoaded stops this block from running again until something
                                // clears it.
                                tableLoaded = true;
                                tableJustLoaded = true;
                            }
                        }
                        // first we must create all player lines
                        // cause we need to calculate empty place between
                        // friends
                        else if (!invitingFriends && !tableLoaded && leaderboardOpened)
                        {
                            // previous position
                            int prevPos = 0;
                            // Rows are collected into this list before ClearTable runs, because
                            // the old children must be removed without touching the new rows. The
                            // new rows are attached to the table only after the clear.
                            List<Transform> list = new List<Transform>();


                            // loading players
                            Logger.LogInfo("Showing leaderboard start .." + 
                                " score_type: " + score_type +
                                " leaderboard_type: " + leaderboard_type +
                                " event_id: " + event_id);
                            List<LeaderBoardPlayerInfo> players;
                            if (score_type == ScoreTypes.Events)
                            {
                                Logger.LogInfo("Getting leaderboard from EventManager");
                                players = EventManager.Instance.GetLeaderboard(event_id, leaderboard_type);
                            }
                            else
                            {
                                Logger.LogInfo("Getting leaderboard from SocialEx");
                                players = SocialEx.Instance.GetLeaderboard(score_type, leaderboard_type);
                            }
                            foreach (var player in players)
                            {

                                // empty separator
                                if (prevPos != 0 && player.Position > LeaderBoard.top_count)
                                    if (player.Position > (prevPos + 1))
                                        if (emptySeparator != null)
                                        {
                                            GameObject go = Instantiate(emptySeparator.gameObject) as GameObject;
                                            NGUITools.SetActive(go, true);

                                            list.Add(go.transform);
                                        }

                                // changing prev position
                                prevPos = player.Position;

                                // adding player
                                SocialPlayerGUI line;
                                SocialPlayerGUI.PlayerType pt;
                                if (GlobalEx.player == null)
                                {
                                    Logger.LogInfo("GlobalEx.player == null");
                                }
                                if (player == null)
                                {
                                    Logger.LogInfo("player == null");
                                }
                                // The local player's row uses the playerLine template. In
                                // challenge mode that row is skipped entirely, but prevPos has
                                // already been updated, so separator logic still counts its
                                // position.
                                if (player.ID == GlobalEx.player.ID)
                                {
                                    if (challenging)
                                        continue;
                                    line = Instantiate(playerLine) as SocialPlayerGUI;
                                    pt = SocialPlayerGUI.PlayerType.LoggedPlayer;
                                }
                                else
                                {
                                    line = Instantiate(otherPlayerLine) as SocialPlayerGUI;
                                    pt = SocialPlayerGUI.PlayerType.EventPlayer;
                                }
                                // Any scope other than Friends, and Campaign in any scope, uses
                                // the plain fill. Friends with Survival or events uses the
                                // leaderboard fill, which shows last_score and a challenge button
                                // state. The flag passed as true when last_score > 0 in challenge
                                // mode.
                                if (leaderboard_type != LeaderboardTypes.Friends || score_type == ScoreTypes.Campaign)
                                {
                                    line.FillPlayerInfo(player, pt, false, (leaderboard_type == LeaderboardTypes.Friends));
                                }
                                else if (score_type == ScoreTypes.Survival)
                                {
                                    line.FillLeaderboardPlayerInfo(player, pt, score_type.ToString(), last_score, last_score > 0 && challenging, (leaderboard_type == LeaderboardTypes.Friends));
                                    if (player.ID != GlobalEx.player.ID)
                                    {
                                        // A survival challenge counts as already sent when an
                                        // active outgoing challenge with no event id targets this
                                        // player. Rows that have a sent texture show it and
                                        // disable the button; rows without one hide the button
                                        // instead.
                                        bool sent = SocialEx.Instance.activeChallengesAsSender.FirstOrDefault(ch => ch.EventId == string.Empty && ch.RecipientId == player.ID) != null;

                                        if (line.ChallengeSentTexture != null)
                                        {
                                            line.ChallengeButton.isEnabled = !sent;
                                            NGUITools.SetActive(line.ChallengeSentTexture.gameObject, sent);
                                        }
                                        else
                                        {
                                            NGUITools.SetActive(line.ChallengeButton.gameObject, !sent);
                                        }
                                    }
                                }
                                else
                                {
                                    // Event variant: the sent check matches event_id, and the
                                    // button is also disabled unless the event is listed in
                                    // EventsToShow and marked Active.
                                    line.FillLeaderboardPlayerInfo(player, pt, event_id, last_score, last_score > 0 && challenging, (leaderboard_type == LeaderboardTypes.Friends));
                                    if (player.ID != GlobalEx.player.ID)
                                    {
                                        bool sent = SocialEx.Instance.activeChallengesAsSender.FirstOrDefault(ch => ch.EventId == event_id && ch.RecipientId == player.ID) != null;
                                        bool en = EventManager.EventsToShow != null && EventManager.EventsToShow.FirstOrDefault(e => e.ID == event_id && e.Active) != null;
                                        if (line.ChallengeSentTexture != null)
                                        {
                                            line.ChallengeButton.isEnabled = !sent && en;
                                            NGUITools.SetActive(line.ChallengeSentTexture.gameObject, sent);
                                        }
                                        else
                                        {
                                            NGUITools.SetActive(line.ChallengeButton.gameObject, !sent && en);
                                        }
                                    }
                                }

                                NGUITools.SetActive(line.gameObject, true);

                                list.Add(line.transform);
                            }

                            // Removes the previous rows now that the new ones are built. The new
                            // rows are not yet children of the table, so they survive this call.
                            ClearTable();

                            // inviteButton
                            if (inviteButton != null)
                            {
                                // The invite button appears only in Friends scope, with the
                                // Facebook wrapper logged in, GlobalEx.HasFacebook true, and not
                                // already inviting. PrepareGUI applies a similar rule each frame
                                // that also requires tableLoaded.
                                NGUITools.SetActive(inviteButton.gameObject, leaderboard_type == LeaderboardTypes.Friends && GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn && GlobalEx.HasFacebook() && !invitingFriends);
                            }

                            // adding all lines to table
                            // so they can be placed well
                            for (int i = 0; i < list.Count; i++)
                            {
                                // Same placement as the invite rows. Row i sits at y = -105 * i,
                                // so the third row (i = 2) starts at -210 until Reposition runs.
                                list[i].parent = l_table.transform;
                                list[i].localScale = new Vector3(1f, 1f, 1f);
                                list[i].localPosition = new Vector3(0f, -105 * i);
                            }

                            tableLoaded = true;
                            tableJustLoaded = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The cycle is reset so the next frame starts loading again. The exception is only
                // logged, not rethrown.
                leaderboardLoading = false;
                leaderboardOpened = false;
                tableLoaded = false;

                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Runs after Update each frame. The order of the two checks delays the reposition by one
        /// extra frame: Update builds in frame N, this sets waitingForRepositionTable in frame N,
        /// and frame N+1 repositions. Objects removed with Destroy are gone by then.
        /// </summary>
        void LateUpdate()
        {
            // this part resets positions
            if (waitingForRepositionTable)
            {
                // Repositioning is skipped when the leaderboard is no longer open, but the pending
                // flag is still cleared. The table needs a UIScrollView on the same GameObject,
                // and its scroll position goes back to the start.
                if (leaderboardOpened)
                {
                    UITable table = leaderboardTable;
                    table.Reposition();
                    UIScrollView scrollView = (UIScrollView)table.GetComponent(typeof(UIScrollView));
                    scrollView.ResetPosition();
                }

                waitingForRepositionTable = false;
            }

            if (tableJustLoaded)
            {
                tableJustLoaded = false;
                waitingForRepositionTable = true;
            }
        }

        // this method prepares GUI
        private void PrepareGUI()
        {
            // last_score is set only in challenge mode, and stays -1 otherwise. So the
            // random-challenge button shows only after a positive challenge score has been read,
            // and never in Friends scope or for Campaign.
            bool t_randomChallengeButton = last_score > 0 && leaderboard_type != LeaderboardTypes.Friends && score_type != ScoreTypes.Campaign;

            // sending challenges
            if (randomChallengeButton != null)
            {
                NGUITools.SetActive(randomChallengeButton.gameObject, t_randomChallengeButton);
            }

            // Offline view: the table and waiting panel are hidden and only the no-players widget
            // shows, with a connection message. The rest of the method is skipped, including
            // hiding the templates.
            if (!ConnectionChecker.Connected)
            {
                // if we are not connected to internet
                // we must show text that can tell them about it
                // and don't show all other elements on GUI

                if (waitingPanel != null)
                {
                    NGUITools.SetActive(waitingPanel.gameObject, false);
                }
                if (leaderboardTable != null)
                {
                    NGUITools.SetActive(leaderboardTable.gameObject, false);
                }
                if (noPlayersLabel != null)
                {
                    noPlayersLabel.text = Localization.Get("You are not connected to internet..");
                }
                if (noPlayersWidget != null)
                {
                    NGUITools.SetActive(noPlayersWidget.gameObject, true);
                }
                return;
            }

            // Activate Top50 Title
            if (Top50Label != null) {
                // The top-50 title is shown for local and global scopes and hidden for friends.
                NGUITools.SetActive(Top50Label.gameObject, leaderboard_type != LeaderboardTypes.Friends);
            }

            // loading or loaded leaderboard
            // making proper controls GUI active
            if (noPlayersLabel != null)
            {
                noPlayersLabel.text = Localization.Get("No players in this leaderboard..");
            }

            // In invite mode the invite back button replaces the standard one. The standard button
            // is only toggled when the invite back button is assigned.
            if (backInviteButton != null)
            {
                NGUITools.SetActive(backInviteButton.gameObject, leaderboard_type == LeaderboardTypes.Friends && invitingFriends);
                if (backStandardButton != null)
                    NGUITools.SetActive(backStandardButton.gameObject, leaderboard_type != LeaderboardTypes.Friends || !invitingFriends);
            }
            if (loginButton != null)
            {
                // Login shows only in Friends scope while Facebook is available and logged out.
                // Logout shows under the same conditions while it is logged in.
                NGUITools.SetActive(loginButton.gameObject, (GlobalEx.facebook != null && leaderboard_type == LeaderboardTypes.Friends && !GlobalEx.facebook.IsLoggedIn && GlobalEx.HasFacebook()));
            }
            if (logoutButton != null)
            {
                NGUITools.SetActive(logoutButton.gameObject, (GlobalEx.facebook != null && leaderboard_type == LeaderboardTypes.Friends && GlobalEx.facebook.IsLoggedIn && GlobalEx.HasFacebook()));
            }
            bool socialNotConnected = false;
            if (leaderboard_type == LeaderboardTypes.Friends)
            {
                // if we cannot load friends (not connected to twitter/googlePlay)
                // we must show text on line
                if (GlobalEx.Friends == null || GlobalEx.Friends.Count == 0)
                {
                    // Friends scope with no friends loaded, and neither Facebook nor the social
                    // wrapper logged in (or either missing). The "not connected" message is shown.
                    // socialNotConnected then keeps the loading and opened branches below from
                    // overriding these panels.
                    if(GlobalEx.facebook == null || GlobalEx.socialWrapper == null ||
                       (!GlobalEx.facebook.IsLoggedIn && (!GlobalEx.socialWrapper.IsLoggedIn || GlobalEx.socialWrapper.IsLoggedOut)))
                    {
                        if (noPlayersLabel != null)
                        {
                            noPlayersLabel.text = Localization.Get("You are not connected to Google Play Games");
                        }
                        if (noPlayersWidget != null)
                        {
                            NGUITools.SetActive(noPlayersWidget.gameObject, (GlobalEx.facebook != null));
                        }
                        if (waitingPanel != null)
                        {
                            // If a wrapper is missing, only the waiting panel shows. If both
                            // exist, the table stays active alongside the message widget.
                            NGUITools.SetActive(waitingPanel.gameObject, (GlobalEx.facebook == null || GlobalEx.socialWrapper == null));
                        }
                        if (leaderboardTable != null)
                        {
                            NGUITools.SetActive(leaderboardTable.gameObject, (GlobalEx.facebook != null && GlobalEx.socialWrapper != null));
                        }
                        socialNotConnected = true;
                    }
                }
            }

            // manage active state of leaderboards
            if (!socialNotConnected && leaderboardLoading)
            {
                if (waitingPanel != null)
                {
                    NGUITools.SetActive(waitingPanel.gameObject, true);
                }
                if (noPlayersWidget != null)
                {
                    NGUITools.SetActive(noPlayersWidget.gameObject, false);
                }
                if (leaderboardTable != null)
                {
                    NGUITools.SetActive(leaderboardTable.gameObject, false);
                }
            }
            else if (!socialNotConnected && leaderboardOpened && EventManager.Instance != null && SocialEx.Instance != null)
            {
                if (waitingPanel != null)
                {
                    NGUITools.SetActive(waitingPanel.gameObject, false);
                }
                if (leaderboardTable != null)
                {
                    NGUITools.SetActive(leaderboardTable.gameObject, true);
                }
                if (score_type == ScoreTypes.Events && EventManager.Instance.GetLeaderboard(event_id, leaderboard_type).Count > 0
                    || score_type != ScoreTypes.Events && SocialEx.Instance.GetLeaderboard(score_type, leaderboard_type).Count > 0)
                {
                    if (noPlayersWidget != null)
                    {
                        NGUITools.SetActive(noPlayersWidget.gameObject, false);
                    }
                }
                else
                {
                    if (leaderboard_type == LeaderboardTypes.Friends)
                    {
                        if (noPlayersLabel != null)
                        {
                            noPlayersLabel.text = Localization.Get("No friends in this leaderboard..");
                        }
                    }
                    if (noPlayersWidget != null)
                    {
                        NGUITools.SetActive(noPlayersWidget.gameObject, !invitingFriends);
                    }
                }
            }

            // inviteButton
            if (inviteButton != null)
            {
                // Unlike the rule in Update, this one also requires tableLoaded, so the button
                // stays hidden while rows are being rebuilt.
                NGUITools.SetActive(inviteButton.gameObject, GlobalEx.facebook != null && tableLoaded && leaderboard_type == LeaderboardTypes.Friends && GlobalEx.facebook.IsLoggedIn && !invitingFriends);
            }

            // turn off prefab gameObject
            if (inviteLine != null)
            {
                // Templates are forced inactive every frame, so a template left active after being
                // cloned never appears as a row.
                NGUITools.SetActive(inviteLine.gameObject, false);
            }
            if (playerLine != null)
            {
                NGUITools.SetActive(playerLine.gameObject, false);
            }
            if (otherPlayerLine != null)
            {
                NGUITools.SetActive(otherPlayerLine.gameObject, false);
            }
            if (emptySeparator != null)
            {
                NGUITools.SetActive(emptySeparator.gameObject, false);
            }
        }


        /// <summary>
        /// Only templates and the invite button that sit under the table are deactivated. Every
        /// other child is destroyed. Children are visited from the last index down to 0.
        /// </summary>
        private void ClearTable()
        {
            // deleting childs
            // but not leaving their parent
            // by setting them inactive
            if (leaderboardTable != null)
            {
                for (int i = leaderboardTable.transform.childCount; i > 0; i--)
                {
                    Transform child = leaderboardTable.transform.GetChild(i - 1);
                    if (playerLine != null && child == playerLine.gameObject.transform)
                    {
                        NGUITools.SetActive(child.gameObject, false);
                    }
                    else if (child == otherPlayerLine.gameObject.transform)
                    {
                        NGUITools.SetActive(child.gameObject, false);
                    }
                    else if (inviteLine != null && child == inviteLine.gameObject.transform)
                    {
                        NGUITools.SetActive(child.gameObject, false);
                    }
                    else if (emptySeparator != null && child == emptySeparator.gameObject.transform)
                    {
                        NGUITools.SetActive(child.gameObject, false);
                    }
                    else if (inviteButton != null && child == inviteButton.gameObject.transform)
                    {
                        NGUITools.SetActive(child.gameObject, false);
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the page idle. Update's idle rule then turns leaderboardLoading back on, unless a
        /// handler sets it directly.
        /// </summary>
        private void SetSwitchesToFalse()
        {
            leaderboardLoading = false;
            leaderboardOpened = false;
        }

        /// <summary>
        /// Guards the single PlayerInfoReloaded subscription made in OnEnable or Update and removed
        /// in OnDisable.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// Set in Update when a challenge-mode Facebook login runs into an account conflict.
        /// Cleared once the score has been written or Facebook turned out to be logged out.
        /// </summary>
        private bool saveScoreToNewPlayer = false;

        // redirecting events
        public void OpenCampaignTab()
        {
            // Switches to Campaign in Global scope, leaving challenge mode. The load is requested
            // directly when online; Update then waits for LeaderboardPrepared and opens the table.
            ClearTable();
            challenging = false;
            if (campaignTab != null)
            {
                campaignTab.OnToggleSetTrue();
            }
            SetSwitchesToFalse();
            score_type = ScoreTypes.Campaign;
            scoreTypeLabel.text = ScoreTypes.Campaign.ToString();

            leaderboard_type = LeaderboardTypes.Global;
            event_id = string.Empty;

            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }

            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected && SocialEx.Instance != null)
            {
                leaderboardLoading = true;
                SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
            }
            SetHeaderColor(0);
        }

        public void OpenSurvivalTab()
        {
            // Switches to Survival in Friends scope, leaving challenge mode. The load is requested
            // right away without waiting for friends data; Update's Friends branch handles the
            // friends list.
            ClearTable();
            challenging = false;
            if (survivalTab != null)
            {
                survivalTab.OnToggleSetTrue();
            }
            SetSwitchesToFalse();
            score_type = ScoreTypes.Survival;
            scoreTypeLabel.text = ScoreTypes.Survival.ToString();
            leaderboard_type = LeaderboardTypes.Friends;
            event_id = string.Empty;

            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }

            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected && SocialEx.Instance != null)
            {
                leaderboardLoading = true;
                SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
            }
            SetHeaderColor(0);
        }

        public void OnFriendsClick()
        {
            // The rows are cleared only on a real scope change, so clicking Friends again keeps
            // the current rows until Update rebuilds them.
            if (leaderboard_type != LeaderboardTypes.Friends)
            {
                ClearTable();
            }
            challenging = false;
            SetSwitchesToFalse();
            leaderboard_type = LeaderboardTypes.Friends;
            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;
                
                // A leaderboard load is requested only when friends data is already prepared.
                // Otherwise leaderboardLoading stays set and Update's Friends branch loads friends
                // first.
                SocialEx.LoadFriends();
                if (SocialEx.Instance != null && SocialEx.Instance.FriendsDataPrepared)
                {
                    if (score_type == ScoreTypes.Events)
                    {
                        EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
                    }
                    else
                    {
                        SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                    }
                }
            }
            if (score_type == ScoreTypes.Campaign || score_type == ScoreTypes.Survival)
            {
                // For events, the label is refreshed from EventManager.EventsToShow and left
                // unchanged when the id is not found.
                scoreTypeLabel.text = score_type.ToString();
            }
            else
            {
                EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == event_id);
                if (ev != null)
                {
                    if (scoreTypeLabel != null)
                        scoreTypeLabel.text = "Event " + ev.Name;
                }
                
            }
            SetHeaderColor(0);
        }

        public void OpenFriendsPage()
        {
            // Opens the campaign leaderboard in Friends scope, with the campaign tab selected and
            // challenge mode turned off.
            ClearTable();
            challenging = false;
            if (campaignTab != null)
            {
                campaignTab.OnToggleSetTrue();
            }
            SetSwitchesToFalse();
            score_type = ScoreTypes.Campaign;
            scoreTypeLabel.text = ScoreTypes.Campaign.ToString();
            leaderboard_type = LeaderboardTypes.Friends;
            event_id = string.Empty;

            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }

            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;

                SocialEx.LoadFriends();
                if (SocialEx.Instance != null && SocialEx.Instance.FriendsDataPrepared)
                {
                    SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                }
            }

            if (score_type == ScoreTypes.Campaign || score_type == ScoreTypes.Survival)
            {
                scoreTypeLabel.text = score_type.ToString();
            }
            else
            {
                EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == event_id);
                if (ev != null)
                {
                    if (scoreTypeLabel != null)
                        scoreTypeLabel.text = "Event " + ev.Name;
                }

            }
			SetHeaderColor(0);
		}

        public void OnLocalClick()
        {
            // The scope only changes to Local while online. Offline, the flags are reset and
            // leaderboard_type keeps its previous value.
            challenging = false;
            if (leaderboard_type != LeaderboardTypes.Local)
            {
                ClearTable();
            }
            SetSwitchesToFalse();
            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;
                leaderboard_type = LeaderboardTypes.Local;
                if (score_type == ScoreTypes.Events && EventManager.Instance != null)
                {
                    EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
                }
                else if (SocialEx.Instance != null)
                {
                    SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                }
            }
            if (score_type == ScoreTypes.Campaign || score_type == ScoreTypes.Survival)
            {
                SetHeaderColor(0);
            }
            else
            {
                EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == event_id);
                if (ev != null)
                {
                    if (scoreTypeLabel != null)
                        scoreTypeLabel.text = "Event " + ev.Name;
                }
                // Events show the league header from ScorePrefs.GetLeague. For example, 2 shows
                // only SilverHeader, and a value outside 0 to 3 hides all four headers.
                SetHeaderColor(ScorePrefs.GetLeague(event_id));
            }
        }

        public void OnGlobalClick()
        {
            // Same flow as OnLocalClick for the Global scope, including leaving the scope
            // unchanged when offline.
            challenging = false;
            if (leaderboard_type != LeaderboardTypes.Global)
            {
                ClearTable();
            }
            SetSwitchesToFalse();
            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;
                leaderboard_type = LeaderboardTypes.Global;
                if (score_type == ScoreTypes.Events && EventManager.Instance != null)
                {
                    EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
                }
                else if (SocialEx.Instance != null)
                {
                    SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
                }
            }
            if (score_type == ScoreTypes.Campaign || score_type == ScoreTypes.Survival)
            {
                SetHeaderColor(0);
            }
            else
            {
                EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == event_id);
                if (ev != null)
                {
                    if (scoreTypeLabel != null)
                        scoreTypeLabel.text = "Event " + ev.Name;
                }
                SetHeaderColor(ScorePrefs.GetLeague(event_id));
            }
        }

        public void OnChallengeSent()
        {
            // Flags the rows for rebuilding so challenge buttons and sent markers reflect the new
            // challenge.
            tableLoaded = false;
        }

        public void OnInviteMoreFriends()
        {
            // Enters invite mode. The invite rows are built by Update once LoadAllFriendsCR has
            // prepared all friends and the idle, loading and opened cycle has passed.
            ClearTable();
            invitingFriends = true;
            SetSwitchesToFalse();

            if (SocialEx.Instance != null)
                StartCoroutine(SocialEx.Instance.LoadAllFriendsCR());
            tableLoaded = false;
        }

        public void OnReturnFromInviting()
        {
            // Leaves invite mode and resets the cycle, so Update reloads the normal Friends
            // leaderboard.
            ClearTable();
            invitingFriends = false;
            SetSwitchesToFalse();
            tableLoaded = false;
        }

        /// <summary>
        /// Static. It carries the challenge flag across the OnFriendsClick call in the login
        /// callback, and it tells Update that a challenge-mode login may need its score saved after
        /// an account conflict.
        /// </summary>
        private static bool loggedInFacebook = false;

        public void OnFacebookLogin()
        {
            if (challenging)
            {
                // The analytics tag records whether the login came from the challenge flow or the
                // plain leaderboard.
                Analytics.FacebookLoginFromPage("Challenge_Friends");
            }
            else
            {
                Analytics.FacebookLoginFromPage("Leaderboard");
            }
            if (SocialEx.Instance != null && EventManager.Instance != null)
            {
                // After the login succeeds, both leaderboard caches are dropped and the friends
                // view is reopened. OnFriendsClick resets challenging, so its value is kept in
                // loggedInFacebook and restored right after the call.
                SocialEx.Instance.FacebookLogIn(() =>
                {
                    SocialEx.Instance.ReloadLeaderBoards();
                    EventManager.Instance.Leaderboards.Clear();
                    SetSwitchesToFalse();
                    tableLoaded = false;
                    leaderboardLoading = true;
                    loggedInFacebook = challenging;
                    OnFriendsClick();
                    challenging = loggedInFacebook;
                });
            }
        }

        public void OnFacebookLogout()
        {
            // Logout is ignored while SocialEx is resolving an account conflict. Otherwise both
            // caches are dropped before logging out, so the friends view reloads without Facebook
            // data.
            if (SocialEx.Instance != null && !SocialEx.Instance.resolvingConflict)
            {
                SetSwitchesToFalse();
                SocialEx.Instance.ReloadLeaderBoards();
                EventManager.Instance.Leaderboards.Clear();
                SocialEx.Instance.FacebookLogout();
                tableLoaded = false;
                leaderboardLoading = false;
            }
        }

        public void OpenSurvivalForChallenge()
        {
            // Enters challenge mode for Survival in Friends scope. Unlike the normal tab, it loads
            // only when friends data is prepared and the leaderboard is not yet cached; Update
            // covers the other cases.
            ClearTable();
            challenging = true;
            if (survivalTab != null)
            {
                survivalTab.OnToggleSetTrue();
            }
            score_type = ScoreTypes.Survival;
            leaderboard_type = LeaderboardTypes.Friends;
            event_id = string.Empty;

            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }

            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;

                if (SocialEx.Instance != null && SocialEx.Instance.FriendsDataPrepared && !SocialEx.Instance.LeaderboardPrepared(score_type, leaderboard_type))
                    SocialEx.Instance.LoadLeaderboard(score_type, leaderboard_type);
            }
            SetHeaderColor(0);
		}

        public void OpenEventForChallenge(string e_id)
        {
            // Enters challenge mode for an event in Friends scope, starting a friends load.
            // EventsToShow is used here without a null check, unlike OnShowLeaderboardsForEventId.
            ClearTable();
            challenging = true;
            score_type = ScoreTypes.Events;

            // default leaderboard type for event is Friends
            leaderboard_type = LeaderboardTypes.Friends;
            event_id = e_id;

            EventDBO ev = EventManager.EventsToShow.FirstOrDefault(e => e.ID == e_id);
            if (ev != null)
            {
                if (scoreTypeLabel != null)
                    scoreTypeLabel.text = "Event " + ev.Name;
            }

            // local country flag settings
            if (GlobalEx.player != null && localCountryFlag != null && localCountryCode != null && CountryDetection.Instance != null)
            {
                string countryCode = GlobalEx.player.CountryCode == string.Empty ? "XX" : GlobalEx.player.CountryCode;

                localCountryFlag.mainTexture = CountryDetection.Instance.LoadFlag(countryCode);
                localCountryCode.text = countryCode;
            }

            if (ConnectionChecker.FirstTimeChecked && ConnectionChecker.Connected)
            {
                leaderboardLoading = true;

                SocialEx.LoadFriends();
                // The event leaderboard is requested only once friends are prepared and it is not
                // already cached. Otherwise Update requests it later.
                if (leaderboard_type != LeaderboardTypes.Friends || (SocialEx.Instance != null && SocialEx.Instance.FriendsDataPrepared))
                    if (!EventManager.Instance.LeaderboardPrepared(event_id, leaderboard_type))
                        EventManager.Instance.LoadLeaderboard(event_id, leaderboard_type);
            }
            SetHeaderColor(0);
        }

        public void SendRandomChallenge()
        {
            // Campaign scores cannot be challenged. Survival uses challenges with no event id,
            // while event challenges are matched by event_id.
            if (score_type != ScoreTypes.Campaign && SocialEx.Instance != null)
            {
                string score_name;
                IEnumerable<string> previousRecipients;

                if (score_type == ScoreTypes.Events)
                {
                    score_name = event_id;
                    // These queries are lazy and are evaluated by ToList at the call below.
                    // Players who already have an active challenge from this player are excluded
                    // from the random pick.
                    previousRecipients = from ch in SocialEx.Instance.activeChallengesAsSender
                                         where ch.EventId == event_id
                                         select ch.RecipientId;
                }
                else
                {
                    score_name = score_type.ToString();
                    previousRecipients = from ch in SocialEx.Instance.activeChallengesAsSender
                                         where string.IsNullOrEmpty(ch.EventId)
                                         select ch.RecipientId;
                }


                int score_value = ScorePrefs.GetInt(score_name);
                // No challenge is sent without a positive stored score for this score name.
                if (score_value <= 0)
                {
                    return;
                }

                if (previousRecipients == null) previousRecipients = new List<string>();

                // The random opponent is drawn from the local pool when the scope is Local. The
                // callback may run later; a null result sends nothing, otherwise the player's
                // photo is queued and the challenge is sent.
                ParseDBAdapter.GetRandomChallengePlayer(
                    (leaderboard_type == LeaderboardTypes.Local),
                    previousRecipients.ToList(),
                    plInfo =>
                    {
                        if (plInfo != null)
                        {
                            SocialEx.Instance.LoadPhotosList.Add(plInfo);

                            SendChallenge(plInfo, score_name, score_value);
                        }
                    });

                // The switch to the challenges page runs right away, without waiting for the
                // callback. It activates every UIButtonActivate target on OpenChallengesPageGO,
                // turns on its UIToggle, and sends OnClick to the back button.
                if (OpenChallengesPageGO != null)
                {
                    Component[] buttons = OpenChallengesPageGO.GetComponents(typeof(UIButtonActivate));
                    if (buttons != null)
                    {
                        Logger.LogInfo("buttons.Count " + buttons.Count());
                        foreach (Component activateButton in buttons)
                        {
                            Logger.LogInfo("activateButton as UIButtonActivate " + (activateButton as UIButtonActivate));
                            NGUITools.SetActive((activateButton as UIButtonActivate).target, true);
                        }
                    }
                    else
                    {
                        Logger.LogInfo("buttons == null");
                    }
                    UIToggle toggle = (UIToggle)OpenChallengesPageGO.GetComponent(typeof(UIToggle));
                    toggle.value = true;
                }
                else
                {
                    Logger.LogInfo("OpenChallengesPageGO == null");
                }
                if (BackButtonGO != null)
                {
                    BackButtonGO.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void SendChallenge(SocialPlayerInfo playerInfo, string score_name, int score_value)
        {
            Logger.LogInfo("Push notification IOS...");
            // sending challenge
            string facebook_ID = playerInfo.FB_id;
            // The Facebook notification is sent only if SocialEx accepted the challenge, Facebook
            // is logged in and the recipient has a Facebook id. An exception from it is logged and
            // does not stop the table refresh below.
            if (SocialEx.Instance != null && SocialEx.Instance.SendChallenge(playerInfo, score_value, score_name))
            {
                try
                {
                    // sending etra notification for Facebook friend
                    if (GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn && !string.IsNullOrEmpty(facebook_ID))
                    {
                        Logger.LogInfo("Before FB SendNotification");
                        FacebookWrapper.SendNotification(facebook_ID);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }

            // updating leaderboard
            OnChallengeSent();
        }

        /// <summary>
        /// Shows exactly one header for index 0 (normal), 1 (gold), 2 (silver) or 3 (bronze). Any
        /// other index hides all four.
        /// </summary>
        private void SetHeaderColor(int index)
        {
            if (NormalHeader != null)
            {
                NGUITools.SetActive(NormalHeader.gameObject, index == 0);
            }
            if (GoldHeader != null)
            {
                NGUITools.SetActive(GoldHeader.gameObject, index == 1);
            }
            if (SilverHeader != null)
            {
                NGUITools.SetActive(SilverHeader.gameObject, index == 2);
            }
            if (BronzeHeader != null)
            {
                NGUITools.SetActive(BronzeHeader.gameObject, index == 3);
            }
        }
    }
}
