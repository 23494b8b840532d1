/*
 * Builds the list of challenge rows for one event page by cloning the challengeLine template into
 * challengesTable. The static tableLoaded flag and reloadCount counter are shared by every page.
 * Enabling a page, resuming the app, reconnecting or calling ReloadTable increments the counter.
 * Each page rebuilds on its next Update when its own loadedCount differs from the counter. After a
 * rebuild, LateUpdate repositions the table and resets its scroll view at the end of the same
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Objects;

namespace VelvoNia.UIParts
{
    public class ChallengesPageGUI : MonoBehaviour
    {
        public ChallengeGUI challengeLine;
        public UILabel noChallengesLabel;
        public UITable challengesTable;
        public bool isResultPage;
        public GameObject waitingPanel;


        public System.Action callbackOnAcceptClick { get; set; }

        public List<ChallengeDBO> challenges = new List<ChallengeDBO>();

        private string score_type = string.Empty;
        
		/// <summary>
		/// These are static, so a reload requested anywhere reaches every page instance.
		/// </summary>
		private static bool tableLoaded = false;
		private static int reloadCount = 0;
		/// <summary>
		/// Starts at -1 so the first Update always rebuilds the table.
		/// </summary>
		private int loadedCount = -1;
		private bool waitingForRepositionTable = false;

		/// <summary>
		/// Subscribed in Awake and removed in OnDestroy, so the static event does not keep calling
		/// a destroyed page.
		/// </summary>
		void Awake() {
			ConnectionChecker.InternetReconnected += OnInternetReconnect;
		}

		void OnDestroy() {
			ConnectionChecker.InternetReconnected -= OnInternetReconnect;
		}

        void Start()
        {

        }
		
		// *) on user return from facebook app
        void OnApplicationPause(bool pause)
        {
            // Pausing, an ongoing login or conflict resolution, or a just-started game skip the
            // reload; only a resume with none of these set triggers it.
            if (pause ||
                (SocialEx.Instance != null && SocialEx.Instance.loggingToFacebook) ||
                GlobalEx.isGameJustStarted ||
                (SocialEx.Instance != null && SocialEx.Instance.resolvingConflict))
            {
                // wait for facebook session
                return;
            }
			ChallengesPageGUI.tableLoaded = false;
			ChallengesPageGUI.reloadCount++;
        }

        // *) on reconnect to Internet
		public void OnInternetReconnect()
		{
				ChallengesPageGUI.tableLoaded = false;
				ChallengesPageGUI.reloadCount++;
		}

        // *) on start challenge battle
        public static void ReloadTable()
        {
            ChallengesPageGUI.tableLoaded = false;
            ChallengesPageGUI.reloadCount++;
        }

        public void SetEventId(string eventId)
        {
            score_type = eventId;
        }

        public void SetCallbackOnAcceptClick(Action callback)
        {
            this.callbackOnAcceptClick = callback;
        }

        void OnEnable()
        {
            ChallengesPageGUI.tableLoaded = false;
            ChallengesPageGUI.reloadCount++;
        }

        void OnDisable()
        {
            NGUITools.SetActive(noChallengesLabel.gameObject, false);
        }

        void Update()
        {
			PrepareGUI();
			
            if (SocialEx.Instance != null)
            {



                // This runs after PrepareGUI, so when SocialEx exists this event-based check
                // decides the label's final state for the frame.
                if (!isResultPage && SocialEx.Instance.GetEventChallenges(score_type).Count() == 0)
                {
                    NGUITools.SetActive(noChallengesLabel.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(noChallengesLabel.gameObject, false);
                }
            }
            if ((!ChallengesPageGUI.tableLoaded || loadedCount != ChallengesPageGUI.reloadCount) && SocialEx.Instance != null)
            {
				// collect all to new table
				var lChallenges = new List<ChallengeGUI>();			
				// The result page reads this page's own challenges list filtered to score_type;
				// other pages ask SocialEx for the event's challenges.
				if (isResultPage)
				{
					foreach (ChallengeDBO challenge in this.challenges)
					{
                        if (score_type != challenge.EventId)
                        {
                            continue;
                        }

						ChallengeGUI challengeRow = Instantiate(challengeLine) as ChallengeGUI;
						
						// Rows get only Challenge and a few labels here. Their
						// played_line_initialized starts false, so each row's own Update then
						// calls InitializePlayed.
						challengeRow.Challenge = challenge;

						challengeRow.NameLabel.EmojiText = challenge.SenderPlayerInfo.Name;
                        challengeRow.ScoreLabel.text = challenge.SenderScore.ToString();
                        
                        // The outcome is judged from the recipient's side: a higher RecipientScore
                        // is a win.
                        if (challenge.RecipientScore == challenge.SenderScore)
						{
                            NGUITools.SetActive(challengeRow.DrawLabel.gameObject, true);
						}
                        else if (challenge.RecipientScore > challenge.SenderScore)
						{
                            NGUITools.SetActive(challengeRow.WinLabel.gameObject, true);
						}
						else
						{
                            NGUITools.SetActive(challengeRow.LoseLabel.gameObject, true);
						}

						if (challengeRow.PhotoSprite != null)
						{
							challengeRow.PhotoSprite.mainTexture = challenge.SenderPlayerInfo.Photo;
						}
						NGUITools.SetActive(challengeRow.gameObject, true);
                        lChallenges.Add(challengeRow);
					}
					ChallengesPageGUI.tableLoaded = false;
				}
				else
				{
                    VelvoNia.Helpers.Logger.LogInfo("SocialEx.Instance.challengesAsRecip count " + SocialEx.Instance.activeChallengesAsRecip.Count().ToString());
                    foreach (ChallengeDBO challenge in SocialEx.Instance.GetEventChallenges(score_type))
					{
						ChallengeGUI challengeRow = Instantiate(challengeLine) as ChallengeGUI;
						challengeRow.Challenge = challenge;

						challengeRow.NameLabel.EmojiText = challenge.SenderPlayerInfo.Name;
						challengeRow.ScoreLabel.text = challenge.SenderScore.ToString();
						if (challengeRow.PhotoSprite != null)
						{
							challengeRow.PhotoSprite.mainTexture = challenge.SenderPlayerInfo.Photo;
						}
						NGUITools.SetActive(challengeRow.gameObject, true);
                        lChallenges.Add(challengeRow);
					}
				}
				
				// remove old clones from table
				for (int i = challengesTable.transform.childCount; i > 0; i--) {
					var child = challengesTable.transform.GetChild(i - 1);
					if (child != challengeLine.gameObject.transform) {
						GameObject.Destroy(child.gameObject);
					}
				}
				
				// put next challenge buttons to table
				for (int i = 0; i < lChallenges.Count; i++)
                {
                    lChallenges[i].transform.parent = challengesTable.transform;
                    lChallenges[i].transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    // Rows are placed 105 units apart, and Reposition in LateUpdate then lays out
                    // the table.
                    lChallenges[i].transform.localPosition = new Vector3(0, -105 * i, 0);
                }
				
                tableLoaded = true;
				loadedCount = ChallengesPageGUI.reloadCount;
				waitingForRepositionTable = true;
            }
        }
		
		void LateUpdate() {
			if (waitingForRepositionTable) {
				challengesTable.Reposition();
				var scrollView = challengesTable.GetComponent(typeof(UIScrollView)) as UIScrollView;
				scrollView.ResetPosition();
				waitingForRepositionTable = false;
			}
		}

        void PrepareGUI()
        {
            // The template stays hidden every frame, and the waiting panel shows until a table has
            // been loaded.
            NGUITools.SetActive(challengeLine.gameObject, false);
			if (waitingPanel != null) {
				NGUITools.SetActive(waitingPanel, !tableLoaded);
			}

            if (ChallengeManager.ActiveChallenges.Count > 0)
            {
                NGUITools.SetActive(noChallengesLabel.gameObject, false);
            }
            else
            {
                noChallengesLabel.text = "There are no challenges..";
                NGUITools.SetActive(noChallengesLabel.gameObject, true);
            }
        }
    }
}
