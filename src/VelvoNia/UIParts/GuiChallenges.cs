/*
 * Builds NGUI tables of challenge rows for three tabs: received active challenges, sent active
 * challenges and finished challenges. In result-page mode it lists only its own Challenges list.
 * OnEnable and the button handlers only set flags. Update picks the tab on the first frame, then
 * rebuilds the open tab's rows from SocialEx once its challenge data is prepared, and afterwards
 * marks new or unseen challenges as seen. LateUpdate runs after a rebuild to reposition the
 * tables, show group borders and reset the scroll view. Reload events from SocialEx, the
 * connection checker and app resume clear the loaded flags, so the next Update rebuilds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;
using UnityEngine;

namespace VelvoNia.UIParts
{
    /// <summary>
    /// Container for several rows that share an EventId; its Border sprite is switched on only
    /// after the tables have been repositioned.
    /// </summary>
    public class GuiChallengeGroup : UITable
    {
        public UISprite Border;
    }

    public class GuiChallenges : MonoBehaviour
    {
        /// <summary>
        /// Rows for result-page mode; each entry's photos are destroyed when this component is
        /// destroyed.
        /// </summary>
        public List<ChallengeDBO> Challenges = new List<ChallengeDBO>();

        /// <summary>
        /// Parent of every row and group; LateUpdate expects a UIScrollView component on the same
        /// GameObject.
        /// </summary>
        public UITable MainTable;

        /// <summary>
        /// Tab buttons; each may be null, and every access checks for that.
        /// </summary>
        public UIButton ActiveButton;
        public UIButton SentButton;
        public UIButton FinishedButton;

        /// <summary>
        /// Template for EventId groups; it is cast to GuiChallengeGroup when cloned, so the
        /// template must carry that component.
        /// </summary>
        public UITable challengeLineGroup;
        /// <summary>
        /// Row templates are cloned for each challenge, and Update hides the templates themselves
        /// every frame.
        /// </summary>
        public ChallengeGUI challengeLineActive;
        public ChallengeGUI challengeLineSent;
        public ChallengeGUI challengeLineFinished;
        /// <summary>
        /// Shown while the open tab is not loaded, hidden while offline.
        /// </summary>
        public GameObject waitingPanel;

        /// <summary>
        /// When true, Update skips the tabs and lists Challenges once, and the active and sent
        /// templates may be left unset.
        /// </summary>
        public bool isResultPage;
        /// <summary>
        /// Shown only after a tab finishes loading with no rows; its label text depends on which
        /// tab was built.
        /// </summary>
        public UIWidget noPlayersWidget;
        public UILabel noPlayersLabel;
        public InternetErrorGUI internetErrorPage;

        private float tableLoadedTime;
        /// <summary>
        /// False means the open tab must be built; Update keeps retrying each frame until SocialEx
        /// reports its challenges are prepared.
        /// </summary>
        private bool tableLoaded;
        /// <summary>
        /// Per-tab loaded flags; only the flag of the currently opened tab is checked in Update.
        /// </summary>
        private bool activeTableLoaded;
        private bool sentTableLoaded;
        private bool finishedTableLoaded;

        /// <summary>
        /// Exactly one of these is set by each button handler.
        /// </summary>
        private bool isActiveTableOpened;
        private bool isSentTableOpened;
        private bool isFinishedTableOpened;

        /// <summary>
        /// Every row or group placed directly under MainTable; ClearTables destroys and forgets
        /// them, and rows inside a group go with their group.
        /// </summary>
        private List<Transform> allAddedTransforms = new List<Transform>();
        /// <summary>
        /// Tables queued for Reposition in the next LateUpdate.
        /// </summary>
        private List<UITable> tablesToReposition = new List<UITable>();

        private string score_type = string.Empty;

        /// <summary>
        /// Starts true so the first Update after enabling runs LateEnable.
        /// </summary>
        private bool callLateEnable = true;
        /// <summary>
        /// Set by each build so LateUpdate repositions once and then clears it.
        /// </summary>
        private bool waitingForRepositionTable;


        /// <summary>
        /// Group borders waiting to be shown after the repositioning in LateUpdate.
        /// </summary>
        private List<GameObject> bordersToActivate = new List<GameObject>();

        void Awake()
        {
            // Subscribed for the whole lifetime of the component, not only while enabled, and
            // removed in OnDestroy.
            ConnectionChecker.InternetReconnected += OnInternetReconnect;
        }

        void OnDestroy()
        {
            ConnectionChecker.InternetReconnected -= OnInternetReconnect;

            if (allAddedTransforms != null) { allAddedTransforms.Clear(); allAddedTransforms.TrimExcess(); allAddedTransforms = null; }
            if (tablesToReposition != null) { tablesToReposition.Clear(); tablesToReposition.TrimExcess(); tablesToReposition = null; }
            if (bordersToActivate != null) { bordersToActivate.Clear(); bordersToActivate.TrimExcess(); bordersToActivate = null; }

            if (Challenges != null)
            {
                for (int i = 0; i < Challenges.Count; i++)
                {
                    // Challenge photos are destroyed only for the result-page list, not for the
                    // SocialEx lists used by the tabs.
                    PhotoLoader.DestroyChallengePhotos(Challenges[i], true);
                }
                Challenges.Clear();
                Challenges.TrimExcess();
                Challenges = null;
            }
        }

        /// <summary>
        /// Clears all three loaded flags so that whichever tab is open is rebuilt on the next
        /// Update.
        /// </summary>
        private void ReloadTables()
        {
            tableLoaded = false;

            activeTableLoaded = false;
            sentTableLoaded = false;
            finishedTableLoaded = false;

            tableLoadedTime = Time.time;

            // Passes false so the buttons are not reset; a tab is switched only when there is a
            // new received challenge or an unseen result, otherwise the current tab stays open.
            LateEnable(false);
        }

        /// <summary>
        /// Aplikácia bola pozastavená x načítaná naspäť
        /// </summary>
        /// <param name="pause">Či bola aplikácia pozastavená</param>
        void OnApplicationPause(bool pause)
        {
            // Reloads only on resume, and not while a Facebook login, conflict resolution or game
            // start is in progress.
            if (pause || SocialEx.Instance.loggingToFacebook || GlobalEx.isGameJustStarted || SocialEx.Instance.resolvingConflict) { return; }
            ReloadTables();
        }

        /// <summary>
        /// Internet bol obnovený
        /// </summary>
        public void OnInternetReconnect()
        {
            ReloadTables();
        }

        void OnEnable()
        {
            if (SocialEx.Instance)
            {
                // Removed again in OnDisable, so these reloads happen only while the screen is
                // enabled.
                SocialEx.Instance.ChallengesReloaded += ReloadTables;
                SocialEx.Instance.PlayerInfoReloaded += ReloadTables;
            }

            // Drops rows left from the previous time the screen was shown; tableLoaded is then
            // cleared so Update rebuilds.
            ClearTables();

            tableLoaded = false;
            // Re-enables any tab button that was left disabled.
            if (ActiveButton != null)
            {
                if (!ActiveButton.isEnabled) { ActiveButton.isEnabled = true; }
            }
            if (SentButton != null)
            {
                if (!SentButton.isEnabled) { SentButton.isEnabled = true; }
            }
            if (FinishedButton != null)
            {
                if (!FinishedButton.isEnabled) { FinishedButton.isEnabled = true; }
            }

            // Missing references fail here with an exception, before any table is built.
            if (MainTable == null) { throw new Exception("Treba napojit MainTable na UITable!"); }
            if (challengeLineActive == null && !isResultPage) { throw new Exception("Treba napojit challengeLineActive, ak tato obrazovka nie je vo Victory Screen!"); }
            if (challengeLineSent == null && !isResultPage) { throw new Exception("Treba napojit challengeLineSent, ak tato obrazovka nie je vo Victory Screen!"); }
            if (challengeLineFinished == null) { throw new Exception("Treba napojit challengeLineFinished!"); }

            // Starts hidden with the active tab's empty text; Update shows it only after a build
            // that found no challenges.
            if (noPlayersWidget != null && noPlayersLabel != null)
            {
                NGUITools.SetActive(noPlayersWidget.gameObject, false);
                noPlayersLabel.text = "No active received challenges";
            }

            // Offline at enable time shows the error page at once; Update keeps it in sync later.
            if (!ConnectionChecker.Connected)
            {
                ClearTables();
                if (waitingPanel != null) { NGUITools.SetActive(waitingPanel, false); }
                if (internetErrorPage != null) { NGUITools.SetActive(internetErrorPage.gameObject, true); }
            }

            // Tab selection is deferred to the first Update.
            callLateEnable = true;
        }

        /// <summary>
        /// Chooses which tab to show. On the first opening, all three buttons receive
        /// OnToggleSetTrue, with Active last. DontRequireReceiver avoids an error when a button has
        /// no handler. New received challenges take priority over unseen finished results. Without
        /// either, only a first opening falls back to the active tab.
        /// </summary>
        void LateEnable(bool firstTimeOpened = true)
        {
            if (firstTimeOpened)
            {
                if (SentButton != null)
                {
                    SentButton.SendMessage("OnToggleSetTrue", SendMessageOptions.DontRequireReceiver);
                }

                if (FinishedButton != null)
                {
                    FinishedButton.SendMessage("OnToggleSetTrue", SendMessageOptions.DontRequireReceiver);
                }
                
                if (ActiveButton != null)
                {
                    ActiveButton.SendMessage("OnToggleSetTrue", SendMessageOptions.DontRequireReceiver);
                }
            }

            // A single received challenge flagged IsNew is enough to open the active tab.
            var newChallenge = SocialEx.Instance.activeChallengesAsRecip.FirstOrDefault(ch => ch.IsNew);
            if (newChallenge != null)
            {
                if (ActiveButton != null)
                {
                    ActiveButton.SendMessage("OnToggleSetTrue", SendMessageOptions.DontRequireReceiver);
                }
                OnActiveBtnClicked();
            }
            else if (SocialEx.Instance.notSawResultChallenges.Count > 0)
            {
                // Unseen results open the finished tab when there is no new received challenge.
                if (FinishedButton != null)
                {
                    FinishedButton.SendMessage("OnToggleSetTrue", SendMessageOptions.DontRequireReceiver);
                }
                OnFinishedBtnClicked();
}
            else if (firstTimeOpened)
            {
                // On a reload with nothing new, this branch is skipped so the user's current tab
                // is kept.
                OnActiveBtnClicked();
            }
        }

        /// <summary>
        /// Event handlers are removed here, but the row lists are kept until OnEnable clears them.
        /// </summary>
        void OnDisable()
        {
            if (internetErrorPage != null) { NGUITools.SetActive(internetErrorPage.gameObject, false); }

            if (SocialEx.Instance != null)
            {
                SocialEx.Instance.ChallengesReloaded -= ReloadTables;
                SocialEx.Instance.PlayerInfoReloaded -= ReloadTables;
            }
        }

        /// <summary>
        /// Runs every frame. It first hides the templates and handles the offline case. If the open
        /// tab is not loaded, it rebuilds it; otherwise it marks what the user is now seeing as
        /// seen. In result-page mode it builds the Challenges list once.
        /// </summary>
        void Update()
        {
            if (callLateEnable)
            {
                LateEnable();
                callLateEnable = false;
            }

            // Hides the templates every frame so only the clones show; clones are switched on
            // explicitly after creation.
            if (challengeLineGroup != null)
            {
                NGUITools.SetActive(challengeLineGroup.gameObject, false);
            }

            if (challengeLineActive != null) { NGUITools.SetActive(challengeLineActive.gameObject, false); }
            if (challengeLineSent != null) { NGUITools.SetActive(challengeLineSent.gameObject, false); }
            if (challengeLineFinished != null) { NGUITools.SetActive(challengeLineFinished.gameObject, false); }

            // When the first check has finished and there is no connection, rows are removed and
            // building is skipped for this frame.
            if (ConnectionChecker.Instance != null && internetErrorPage != null)
            {
                NGUITools.SetActive(internetErrorPage.gameObject, ConnectionChecker.FirstTimeChecked && !ConnectionChecker.Connected);
                if (ConnectionChecker.FirstTimeChecked && !ConnectionChecker.Connected)
                {
                    ClearTables();
                    if (waitingPanel != null) { NGUITools.SetActive(waitingPanel, false); }
                    return;
                }
            }

            // The waiting panel stays visible for as long as the open tab has not been built.
            if (waitingPanel != null) { NGUITools.SetActive(waitingPanel, !tableLoaded); }
            if (!tableLoaded && noPlayersWidget != null)
            {
                NGUITools.SetActive(noPlayersWidget.gameObject, false);
            }

            if (!isResultPage)
            {
                if (!tableLoaded)
                {
                    // Clears and rebuilds from scratch each frame until the challenge data is
                    // prepared, so rows never pile up.
                    ClearTables();
                    tablesToReposition.Clear();

                    // Rank counts rows across all groups of one build; rows not in a group get no
                    // rank.
                    int rank = 0;
                    bool noPlayers = true;

                    // If data is not prepared yet, tableLoaded stays false and the build is
                    // retried next frame.
                    if (SocialEx.Instance.ChallengesPrepared)
                    {
                        //===========================
                        // Active challanges
                        //===========================

                        if (isActiveTableOpened && !activeTableLoaded)
                        {
                            // Challenges sharing an EventId are nested in one group container; a
                            // lone challenge goes directly under MainTable. For example, EventIds
                            // A, A, B give one group holding ranks 1 and 2, plus one plain row for
                            // B.
                            if (SocialEx.Instance.activeChallengesAsRecip.Count > 0)
                            {
                                IEnumerable<IGrouping<string, ChallengeDBO>> groupsWithSameEventId = SocialEx.Instance.activeChallengesAsRecip.GroupBy(
                                    ch => ch.EventId, ch => ch);

                                foreach (IGrouping<string, ChallengeDBO> grgroup in groupsWithSameEventId)
                                {
                                    if (grgroup.Count() > 1) // Create group
                                    {
                                        // The group is created active or inactive like its hidden
                                        // template, and is switched on after its rows are added.
                                        var group = Instantiate(challengeLineGroup) as GuiChallengeGroup;

                                        foreach (var challenge in grgroup)
                                        {
                                            rank++;
                                            CreateActiveChallengeRow(challenge, group.transform, rank);
                                        }

                                        // The border is shown only in LateUpdate, after the main
                                        // table has been repositioned.
                                        bordersToActivate.Add(group.Border.gameObject);

                                        group.transform.parent = MainTable.transform;
                                        group.transform.localScale = new Vector3(1, 1, 1);
                                        group.transform.localPosition = new Vector3(0, 0, 0);
                                        // Lays out the group's own rows before it takes its place
                                        // in MainTable.
                                        group.Reposition();
                                        NGUITools.SetActive(group.gameObject, true);
                                        allAddedTransforms.Add(group.transform);
                                    }
                                    else
                                    {
                                        var challenge = grgroup.FirstOrDefault();
                                        if (challenge != null)
                                        {
                                            allAddedTransforms.Add(CreateActiveChallengeRow(challenge, MainTable.transform).transform);
                                        }
                                    }
                                }

                                // Reached only when the list is non-empty, so the no-players
                                // widget is hidden.
                                noPlayers = false;
                            }
                            else
                            {
                                if (noPlayersLabel != null) { noPlayersLabel.text = "No active received challenges"; }
                            }

                            // Marks the tab built; the repositioning is left to LateUpdate.
                            activeTableLoaded = true;
                            tableLoadedTime = Time.time;
                            tableLoaded = true;
                            waitingForRepositionTable = true;

                            if (noPlayersWidget != null)
                            {
                                NGUITools.SetActive(noPlayersWidget.gameObject, noPlayers);
                            }
                        }

                        //===========================
                        // Sent challanges
                        //===========================

                        else if (isSentTableOpened && !sentTableLoaded)
                        {
                            // Same grouping by EventId as the active tab, using sent challenges
                            // and the sent row template.
                            if (SocialEx.Instance.activeChallengesAsSender.Count > 0)
                            {
                                IEnumerable<IGrouping<string, ChallengeDBO>> groupsWithSameEventId = SocialEx.Instance.activeChallengesAsSender.GroupBy(
                                    ch => ch.EventId, ch => ch);

                                foreach (IGrouping<string, ChallengeDBO> grgroup in groupsWithSameEventId)
                                {
                                    if (grgroup.Count() > 1) // Create group
                                    {
                                        var group = Instantiate(challengeLineGroup) as GuiChallengeGroup;

                                        foreach (var challenge in grgroup)
                                        {
                                            rank++;
                                            CreateSentChallengeRow(challenge, group.transform, rank);
                                        }

                                        bordersToActivate.Add(group.Border.gameObject);

                                        group.transform.parent = MainTable.transform;
                                        group.transform.localScale = new Vector3(1, 1, 1);
                                        group.transform.localPosition = new Vector3(0, 0, 0);
                                        group.Reposition();
                                        NGUITools.SetActive(group.gameObject, true);
                                        allAddedTransforms.Add(group.transform);
                                    }
                                    else
                                    {
                                        var challenge = grgroup.FirstOrDefault();
                                        if (challenge != null)
                                        {
                                            allAddedTransforms.Add(CreateSentChallengeRow(challenge, MainTable.transform).transform);
                                        }
                                    }
                                }

                                noPlayers = false;
                            }
                            else
                            {
                                if (noPlayersLabel != null) { noPlayersLabel.text = "No sent challenges.\nChallenge your friends"; }
                            }

                            sentTableLoaded = true;
                            tableLoadedTime = Time.time;
                            tableLoaded = true;
                            waitingForRepositionTable = true;

                            if (noPlayersWidget != null)
                            {
                                NGUITools.SetActive(noPlayersWidget.gameObject, noPlayers);
                            }
                        }

                        //===========================
                        // Finished challanges
                        //===========================

                        else if (isFinishedTableOpened && !finishedTableLoaded)
                        {
                            // Finished challenges are listed flat, with no grouping and no rank,
                            // newest Finished time first.
                            if (SocialEx.Instance.notActiveChallenges.Count > 0)
                            {
                                for (int i = 0; i < SocialEx.Instance.notActiveChallenges.Count; i++)
                                {
                                    var challenge = SocialEx.Instance.notActiveChallenges[i];
                                    // Fills in a missing finish time. If SentTime plus
                                    // ChallengeLifetime days is still in the future, SentTime is
                                    // used; otherwise that end time is used. For example, with a
                                    // three-day lifetime, a challenge sent five days ago gets
                                    // SentTime plus three days. The value is written back to the
                                    // shared challenge object.
                                    if (challenge != null && challenge.Finished == DateTime.MinValue)
                                    {
                                        var tmp_end = challenge.SentTime.AddDays(ChallengeDBO.ChallengeLifetime);
                                        challenge.Finished = tmp_end > InternetTime.UTCNow ? challenge.SentTime : tmp_end;
                                    }
                                }

                                foreach (var ch in SocialEx.Instance.notActiveChallenges.OrderByDescending(ch => ch.Finished))
                                {
                                    allAddedTransforms.Add(CreateChallengeResultRow(ch, MainTable.transform).transform);
                                }

                                noPlayers = false;
                            }
                            else
                            {
                                // The label changes only when the widget exists too, unlike the
                                // other two tabs.
                                if (noPlayersWidget != null && noPlayersLabel != null) { noPlayersLabel.text = "No finished challenges"; }
                            }

                            finishedTableLoaded = true;
                            tableLoadedTime = Time.time;
                            tableLoaded = true;
                            waitingForRepositionTable = true;

                            if (noPlayersWidget != null)
                            {
                                NGUITools.SetActive(noPlayersWidget.gameObject, noPlayers);
                            }
                        }

                        // MainTable is queued whenever data was prepared, even if no tab branch
                        // ran.
                        tablesToReposition.Add(MainTable);
                    }
                }
                else if (SocialEx.Instance.ChallengesPrepared)
                {
                    //=============
                    // Notify completed challenges
                    //=============

                    bool notified = false;
                    // Runs every frame after the active tab is built: it clears IsNew flags and
                    // stores the serialized ids of the received challenges in obscured prefs.
                    if (isActiveTableOpened && activeTableLoaded)
                    {
                        foreach (ChallengeDBO ch in SocialEx.Instance.activeChallengesAsRecip)
                        {
                            if (ch.IsNew)
                            {
                                ch.IsNew = false;
                                notified = true;
                            }
                        }

                        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetString("active_chall_ids", ChallengeManager.SerializeIDs(SocialEx.Instance.activeChallengesAsRecip));
                    }

                    // Every unseen result is marked, both locally and through ParseDBAdapter. The
                    // flag passed is true when the player sent the challenge and false when the
                    // player received it.
                    if (isFinishedTableOpened)
                    {
                        foreach (ChallengeDBO ch in SocialEx.Instance.notSawResultChallenges)
                        {
                            if (GlobalEx.player != null)
                            {
                                if (ch.SenderId == GlobalEx.player.ID)
                                {
                                    ch.SawResult = true;
                                    ParseDBAdapter.SetChallengeAsSeen(ch.ID, true);
                                }
                                else if (ch.RecipientId == GlobalEx.player.ID)
                                {
                                    ch.RecipSawResult = true;
                                    ParseDBAdapter.SetChallengeAsSeen(ch.ID, false);
                                }
                            }
                            // Set for every challenge in the list, even when no player is known or
                            // the player is neither sender nor recipient.
                            notified = true;
                        }
                    }

                    // SocialEx is told only when something was marked in this frame.
                    if (notified)
                    {
                        NotifyChallengesUpdated();
                    }
                }
            }
            else
            {
                // Result-page mode builds its rows once, in list order, and never rebuilds until
                // tableLoaded is cleared again.
                if (!tableLoaded)
                {
                    ClearTables();

                    foreach (ChallengeDBO ch in Challenges)
                    {
                        allAddedTransforms.Add(CreateChallengeResultRow(ch, MainTable.transform).transform);
                    }

                    tablesToReposition.Add(MainTable);

                    tableLoaded = true;
                    waitingForRepositionTable = true;
                }
            }
        }

        /// <summary>
        /// Nastav challenge na notified episode
        /// </summary>
        private void NotifyChallengesUpdated()
        {
            SocialEx.Instance.OnUpdateChallengeNotify();
        }

        /// <summary>
        /// Vymaže tabuľky
        /// </summary>
        void ClearTables()
        {
            // Destroys only what was recorded in allAddedTransforms; the templates and MainTable
            // stay.
            foreach (Transform t in allAddedTransforms)
            {
                Destroy(t.gameObject);
            }

            allAddedTransforms.Clear();
        }

        /// <summary>
        /// Clones the active row template, fills it from the challenge and places it under the
        /// parent at unit scale and zero local position. A rank other than -1 prefixes the name
        /// with a fixed eight-character string. "3.000000" has its tail replaced by the rank: rank
        /// 5 gives "3.000005" and rank 12 gives "3.000012". Compared as text, these names keep rank
        /// order. A rank of nine or more digits makes Substring throw.
        /// </summary>
        ChallengeGUI CreateActiveChallengeRow(ChallengeDBO challenge, Transform parent, int order = -1)
        {
            ChallengeGUI line = Instantiate(challengeLineActive) as ChallengeGUI;
            line.InitializeActive(challenge);

            if (order != -1)
            {
                string tmp = "3.000000";
                tmp = tmp.Substring(0, tmp.Length - order.ToString().Length) + order;
                line.name = tmp + line.name;
            }

            line.transform.parent = parent;
            line.transform.localScale = new Vector3(1, 1, 1);
            line.transform.localPosition = new Vector3(0, 0, 0);
            NGUITools.SetActive(line.gameObject, true);

            return line;
        }

        /// <summary>
        /// Same as the active row builder, but uses the sent template and InitializeSent. The rank
        /// prefix follows the same rule.
        /// </summary>
        ChallengeGUI CreateSentChallengeRow(ChallengeDBO challenge, Transform parent, int order = -1)
        {
            ChallengeGUI line = Instantiate(challengeLineSent) as ChallengeGUI;
            line.InitializeSent(challenge);

            if (order != -1)
            {
                string tmp = "3.000000";
                tmp = tmp.Substring(0, tmp.Length - order.ToString().Length) + order;
                line.name = tmp + line.name;
            }

            line.transform.parent = parent;
            line.transform.localScale = new Vector3(1, 1, 1);
            line.transform.localPosition = new Vector3(0, 0, 0);
            NGUITools.SetActive(line.gameObject, true);

            return line;
        }

        /// <summary>
        /// Vytvorí riadok so zvoleným challenge vo finished tabuľke
        /// </summary>
        /// <param name="challenge"></param>
        /// <param name="parent"></param>
        ChallengeGUI CreateChallengeResultRow(ChallengeDBO challenge, Transform parent)
        {
            ChallengeGUI line = Instantiate(challengeLineFinished) as ChallengeGUI;
            line.InitializePlayed(challenge);

            line.transform.parent = parent;
            line.transform.localScale = new Vector3(1, 1, 1);
            line.transform.localPosition = new Vector3(0, 0, 0);
            NGUITools.SetActive(line.gameObject, true);

            return line;
        }

        /// <summary>
        /// Update time, aby sa reposition vykonal aj mimo gui objektov (minimálne NGUI :D)
        /// </summary>
        void LateUpdate()
        {
            // Runs once after each build, after every Update, so all rows created this frame exist
            // before the tables are repositioned.
            if (waitingForRepositionTable)
            {
                foreach (UITable t in tablesToReposition)
                {
                    t.Reposition();
                }
                tablesToReposition.Clear();

                // Borders appear only after repositioning, then the queue is emptied.
                foreach (GameObject go in bordersToActivate)
                {
                    NGUITools.SetActive(go, true);
                }
                bordersToActivate.Clear();

                // Scrolls back to the top of the rebuilt list; this needs a UIScrollView on
                // MainTable.
                var sw = MainTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
                sw.ResetPosition();

                waitingForRepositionTable = false;
            }
        }

        /// <summary>
        /// Zobrazí aktuálne challenge
        /// </summary>
        public void OnActiveBtnClicked()
        {
            // Each handler clears tableLoaded and only the chosen tab's loaded flag, so the next
            // Update rebuilds just that tab. The opened flags select which branch runs there.
            tableLoaded = false;

            activeTableLoaded = false;
            sentTableLoaded = true;
            finishedTableLoaded = true;

            isActiveTableOpened = true;
            isSentTableOpened = false;
            isFinishedTableOpened = false;
        }

        /// <summary>
        /// Zobrazí odoslané challenge
        /// </summary>
        public void OnSentBtnClicked()
        {
            tableLoaded = false;

            activeTableLoaded = true;
            sentTableLoaded = false;
            finishedTableLoaded = false;

            isActiveTableOpened = false;
            isSentTableOpened = true;
            isFinishedTableOpened = false;
        }

        /// <summary>
        /// Zobrazí ukončené challenge
        /// </summary>
        public void OnFinishedBtnClicked()
        {
            tableLoaded = false;

            activeTableLoaded = true;
            sentTableLoaded = true;
            finishedTableLoaded = false;

            isActiveTableOpened = false;
            isSentTableOpened = false;
            isFinishedTableOpened = true;
        }

        private void PrepareGUI()
        {
        }
    }
}
