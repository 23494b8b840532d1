/*
 * Builds a scrolling list of chat partners: people who sent the last chat messages, followed by
 * stored friends not already listed. ReloadTable resets the state flags and calls ReloadPeople,
 * whose two nested asynchronous queries fill peopleList. Update then loads photos and, once that
 * completes, instantiates one row per person from a hidden template; LateUpdate lays the new rows
 * out later in the same frame. Update also polls connection and login state each frame and reloads
 * when the global friends list changes, while PrepareGUI toggles the waiting panel, the empty
 * message and the login button from the same flags.
 */
using VelvoNia.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using UnityEngine;

namespace VelvoNia.UIParts
{
    public class GuiChatListPage : MonoBehaviour
    {
        public SocialPlayerGUI chatPlayerLine;
        public UIButton facebookLogInButton;
        public UITable leaderboardTable;
        public GameObject noPlayersMessage;
        public UILabel noPlayersLabel;
        public UIPanel waitingPanel;
        public InternetErrorGUI internetErrorPage;

        /// <summary>
        /// True while ReloadPeople's queries are pending. It blocks a second ReloadPeople and hides
        /// the table in PrepareGUI; ReloadTable clears it, so a new reload can start over a pending
        /// one.
        /// </summary>
        private bool leaderboardLoading = false;
        private bool leaderboardOpened = false;
        private bool needLoadPhotos;
        private bool tableLoaded;
        /// <summary>
        /// Set when rows are built so LateUpdate repositions the table and resets its scroll
        /// exactly once.
        /// </summary>
        private bool tableJustLoaded;
        /// <summary>
        /// Reference to the GlobalEx.Friends list seen in the previous Update, compared each frame
        /// to detect a changed friends list. It may be the same object as the global list.
        /// </summary>
        private List<SocialPlayerInfo> lastLoadedFriendsList;
        private List<SocialPlayerInfo> peopleList;

        /// <summary>
        /// Login and data-prepared states from the previous Update, kept to notice when any of them
        /// changes.
        /// </summary>
        private bool fbFriendLoaded;
        private bool gcFriendLoaded;
        private bool friendLoaded;

        private bool loadingPhotos;

        private void OnDestroy()
        {
            if (lastLoadedFriendsList != null)
            {
                for (int i = 0; i < lastLoadedFriendsList.Count; i++)
                {
                    PhotoLoader.DestroyPlayerPhoto(lastLoadedFriendsList[i], true);
                }
                // After Update has run, this is usually the shared global list itself, so it is
                // only emptied when it is a separate list.
                if (!ReferenceEquals(lastLoadedFriendsList, GlobalEx.Friends))
                {
                    lastLoadedFriendsList.Clear();
                    lastLoadedFriendsList.TrimExcess();
                }
                lastLoadedFriendsList = null;
            }
            if (peopleList != null)
            {
                for (int i = 0; i < peopleList.Count; i++)
                {
                    PhotoLoader.DestroyPlayerPhoto(peopleList[i], true);
                }
                peopleList.Clear();
                peopleList.TrimExcess();
                peopleList = null;
            }
            NotificationsWrapper.NewChatMessageNotify -= ReloadTable;
            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.PlayerInfoReloaded -= ReloadTable;
            }
            ConnectionChecker.InternetReconnected -= OnInternetReconnect;
        }

        public void OnInternetReconnect()
        {
            ClearTable();
        }

        /// <summary>
        /// On resume with social state missing or resolving a conflict, only the row objects are
        /// removed; the loading flags are kept as they are.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                if (SocialEx.Instance == null || SocialEx.Instance.resolvingConflict)
                {
                    ClearTable();
                    return;
                }
            }
        }

        void Awake()
        {
            ConnectionChecker.InternetReconnected += OnInternetReconnect;
        }

        private void Start()
        {
            NotificationsWrapper.NewChatMessageNotify += ReloadTable;

            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.PlayerInfoReloaded += ReloadTable;
            }
        }

        /// <summary>
        /// The template row is hidden first. When offline the error page is shown and no friends or
        /// people query is started here.
        /// </summary>
        private void OnEnable()
        {
            NGUITools.SetActive(chatPlayerLine.gameObject, false);
            ClearTable();

            if (!ConnectionChecker.Connected)
            {
                NGUITools.SetActive(internetErrorPage.gameObject, true);
                return;
            }

            NGUITools.SetActive(internetErrorPage.gameObject, false);

            SocialEx.LoadFriends();
            ReloadTable();
        }

        /// <summary>
        /// peopleList is dropped so the next enable rebuilds from a fresh query. loadingPhotos is
        /// reset because a photo coroutine cut off by deactivation would never run its callback to
        /// clear it.
        /// </summary>
        private void OnDisable()
        {
            NGUITools.SetActive(internetErrorPage.gameObject, false);
            ClearTable();

            peopleList = null;
            loadingPhotos = false;

            SocialEx.DontLoadFriends();
        }

        void Update()
        {
            // The error page waits for the first connection check, so it is not shown before the
            // state is known.
            NGUITools.SetActive(internetErrorPage.gameObject, ConnectionChecker.FirstTimeChecked && !ConnectionChecker.Connected);

            PrepareGUI();

            if (!ConnectionChecker.Connected || SocialEx.Instance == null)
            {
                return;
            }

            // At most one photo coroutine runs at a time. Its callback clears needLoadPhotos,
            // which until then holds back row building below.
            if (!this.loadingPhotos && this.needLoadPhotos && this.peopleList != null)
            {
                this.loadingPhotos = true;

                StartCoroutine(PhotoLoader.LoadPlayersPhotos(peopleList.Cast<IPlayerInfo>(), () => {
                    this.needLoadPhotos = false;
                    this.loadingPhotos = false;
                }));
            }

            if (SocialEx.Instance == null || !SocialEx.Instance.FriendsDataPrepared)
            {
                SocialEx.LoadFriends();
            }

            bool fb = GlobalEx.facebook != null && GlobalEx.facebook.FriendsInfoLoaded;
            bool gc = GlobalEx.socialWrapper != null && GlobalEx.socialWrapper.FriendsInfoLoaded;
            bool friendDataPrepared = SocialEx.Instance == null ? false : SocialEx.Instance.FriendsDataPrepared;
            
            bool rebuildImList = false;
            // Any change in Facebook, platform social or friends-prepared state since the last
            // frame triggers a friends reload further down.
            if (fbFriendLoaded != fb) { rebuildImList = true; }
            if (gcFriendLoaded != gc) { rebuildImList = true; }
            if (friendLoaded != friendDataPrepared) { rebuildImList = true; }

            // A different count or a missing ID restarts the people query. On the first frame the
            // stored reference is null, so any non-null friends list triggers this.
            if (!CompareFriendsList(lastLoadedFriendsList, GlobalEx.Friends))
            {
                ReloadTable();
            }

            fbFriendLoaded = fb;
            gcFriendLoaded = gc;
            friendLoaded = friendDataPrepared;
            // Only the reference is kept, so a list changed in place on the same object compares
            // equal to itself in the next frame.
            lastLoadedFriendsList = GlobalEx.Friends;

            // While login state is still settling, no rows are built this frame; clearing
            // tableLoaded makes them rebuild later.
            if (rebuildImList && friendDataPrepared)
            {
                Logger.LogInfo(rebuildImList);
                SocialEx.LoadFriends();
                tableLoaded = false;
            }
            else
            {
                if (needLoadPhotos)
                {
                    return;
                }
                if (!tableLoaded && leaderboardOpened && peopleList != null)
                {
                    // Rows are instantiated before ClearTable and parented to the table only
                    // afterwards, so ClearTable does not remove them.
                    List<SocialPlayerGUI> newRows = new List<SocialPlayerGUI>();
                    Logger.LogInfo("Getting leaderboard from SocialEx");
                    foreach (var info in peopleList)
                    {
                        var row = Instantiate(chatPlayerLine) as SocialPlayerGUI;
                        row.FillChatPlayerInfo(info);
                        newRows.Add(row);
                    }

                    this.ClearTable();

                    for (int i = 0; i < newRows.Count; i++)
                    {
                        newRows[i].transform.parent = leaderboardTable.transform;
                        newRows[i].transform.localScale = new Vector3(1f, 1f, 1f);
                        // Each row sits 105 units below the previous one; for example, the third
                        // row (i = 2) is placed at y = -210.
                        newRows[i].transform.localPosition = new Vector3(0, -105 * i, 0);
                        NGUITools.SetActive(newRows[i].gameObject, true);
                    }
                    tableLoaded = true;
                    tableJustLoaded = true;
                }
                else if (peopleList == null)
                {
                    // With no people list, any leftover rows are removed each frame until a query
                    // result arrives.
                    ClearTable();
                }
            }
        }

        /// <summary>
        /// Gets the IDs from the last chat messages and fetches profiles only for IDs not among the
        /// stored friends. It lists people in the IDs' order, using the fetched profile first and
        /// the stored friend as fallback, then appends stored friends not yet listed. For example,
        /// IDs [A, B] with stored friends [B, C] fetch only A and give [A, B, C] if A is found. IDs
        /// that match nobody have their messages marked as not last.
        /// </summary>
        private void ReloadPeople()
        {
            if (leaderboardLoading)
            {
                return;
            }
            Logger.LogInfo(UnityEngine.StackTraceUtility.ExtractStackTrace());
            this.peopleList = null;
            leaderboardLoading = true;
            // The friends list is captured now, so both callbacks work from the same snapshot.
            var storedFriends = GlobalEx.Friends;

            ParseDBAdapter.GetAllLastChatMessages(ids => {
                var friendsIds = new List<string>();
                if (storedFriends != null)
                {
                    var storedFriendsIds = storedFriends.Select(friend => friend.ID);
                    foreach (var id in ids)
                    {
                        if (!storedFriendsIds.Contains(id))
                        {
                            friendsIds.Add(id);
                        }
                    }
                }
                else
                {
                    friendsIds = ids;
                }
                ParseDBAdapter.GetFriendsInfoListBySocialID(SocialTypes.Parse, friendsIds, playerInfos => {
                    peopleList = new List<SocialPlayerInfo>();

                    foreach (var id in ids)
                    {
                        var player = playerInfos.FirstOrDefault(pl => pl.ID == id);
                        
                        if (player == null && storedFriends != null)
                        {
                            player = storedFriends.FirstOrDefault(pl => pl.ID == id);
                        }
                        
                        if (player != null)
                        {
                            peopleList.Add(player);
                        }
                    }
                    
                    if (storedFriends != null)
                    {
                        foreach (var friend in storedFriends)
                        {
                            var player = peopleList.FirstOrDefault(pl => pl.ID == friend.ID);
                            if(player == null)
                            {
                                peopleList.Add(friend);
                            }
                        }
                    }

                    // These flags let Update load photos first and then build rows from the new
                    // list.
                    needLoadPhotos = true;
                    leaderboardLoading = false;
                    leaderboardOpened = true;
                    tableLoaded = false;

                    for(int i = 0; i < ids.Count; i++)
                    {
                        if(peopleList.FirstOrDefault(pl => pl.ID == ids[i]) == null)
                        {
                            ParseDBAdapter.SetChatPlayerMessagesAsNotLast(ids[i]);
                        }
                    }
                });
            });
        }

        /// <summary>
        /// True when both lists are null, or when both have the same count and every ID in last
        /// also appears in current.
        /// </summary>
        private bool CompareFriendsList(List<SocialPlayerInfo> last, List<SocialPlayerInfo> current)
        {
            if(last == null && current == null)
            {
                return true;
            }
            if(last == null || current == null)
            {
                return false;
            }
            if(last.Count != current.Count)
            {
                return false;
            }
            foreach(var friend in last)
            {
                if(current.FirstOrDefault(f => f.ID == friend.ID) == null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Runs after the rows built in Update, so the table lays them out and the scroll view
        /// returns to its start in the same frame.
        /// </summary>
        private void LateUpdate()
        {
            if (tableJustLoaded)
            {
                if (leaderboardOpened)
                {
                    leaderboardTable.Reposition();
                    var comp = leaderboardTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
                    comp.ResetPosition();
                }
                tableJustLoaded = false;
            }
        }

        /// <summary>
        /// Shows the waiting panel until rows are built, the empty message only once an empty list
        /// has been built, and the login button only when Facebook is available but not logged in.
        /// </summary>
        private void PrepareGUI()
        {
            if (!ConnectionChecker.Connected)
            {
                NGUITools.SetActive(waitingPanel.gameObject, false);
                NGUITools.SetActive(leaderboardTable.gameObject, false);
                return;
            }

            if (facebookLogInButton != null)
            {
                NGUITools.SetActive(facebookLogInButton.gameObject, GlobalEx.facebook != null && !GlobalEx.facebook.IsLoggedIn && GlobalEx.HasFacebook());
            }
            if (waitingPanel != null) NGUITools.SetActive(waitingPanel.gameObject, !tableLoaded);
            if (noPlayersMessage != null)
            {
                NGUITools.SetActive(noPlayersMessage, tableLoaded && peopleList != null && peopleList.Count == 0);
            }
            if (noPlayersLabel != null)
            {
                if (peopleList == null || peopleList.Count == 0)
                {
                    // With neither Facebook nor platform social logged in, the empty label asks
                    // the user to connect; otherwise it reports that no friends were found.
                    if ((GlobalEx.facebook == null || !GlobalEx.facebook.IsLoggedIn) && (GlobalEx.socialWrapper == null || !GlobalEx.socialWrapper.IsLoggedIn || GlobalEx.socialWrapper.IsLoggedOut))
                    {
                        noPlayersLabel.text = Localization.Get("You are not connected to Google Play Games");
                    }
                    else
                    {
                        noPlayersLabel.text = Localization.Get("No friends found");
                    }
                }
            }

            if (leaderboardLoading)
            {
                NGUITools.SetActive(leaderboardTable.gameObject, false);
            }
            else if (leaderboardOpened)
            {
                NGUITools.SetActive(leaderboardTable.gameObject, true);
            }
        }

        private void ClearTable()
        {
            // Walks children from last to first and keeps the hidden template row; Destroy takes
            // effect at the end of the frame.
            for (int i = leaderboardTable.transform.childCount; i > 0; i--)
            {
                var child = leaderboardTable.transform.GetChild(i - 1);
                if (child != chatPlayerLine.gameObject.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }
            }
        }

        public void OnFacebookLogin()
        {
            Analytics.FacebookLoginFromPage("Chat_List");
            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.FacebookLogIn(() => {
                    ReloadTable();
                });
            }
        }

        /// <summary>
        /// Clearing leaderboardLoading lets ReloadPeople start even while an earlier query is
        /// pending; whichever callback finishes last sets peopleList.
        /// </summary>
        public void ReloadTable()
        {
            tableLoaded = false;
            leaderboardLoading = false;
            leaderboardOpened = false;

            this.ReloadPeople();
        }
    }
}
