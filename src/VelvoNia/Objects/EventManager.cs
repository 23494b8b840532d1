/*
 * Keeps the game's event list and per-event leaderboards in step with a Parse backend and with
 * encrypted local storage through ObscuredPrefs. Start waits for the clock and connection checks,
 * then loops CoUpdate forever. Each pass starts downloads for registered leaderboards and, when a
 * reload is due, runs GetPlayerEvents. Its callback splits the result into current events
 * (eventsToShow) and expired ones (old_list), keeps IsNew flags, saves both lists if anything
 * changed and fires EventsReloaded. The event lists and the last download date are static, so
 * LoadAllEventsFromDevice can fill them before the singleton exists, and callers read them through
 * EventsToShow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using System.Linq;
using Parse;
using CodeStage.AntiCheat.ObscuredTypes;
using Logger = VelvoNia.Helpers.Logger;

namespace VelvoNia.Objects
{
    public class EventManager : MonoBehaviour
    {
        /// <summary>
        /// Set by each finished load in CoUpdate; while false, every loop pass tries another load.
        /// Cleared by DownloadEvents and by an internet reconnect.
        /// </summary>
        public bool eventsDownloaded = false;
        /// <summary>
        /// True while a CoUpdate load is in flight, which blocks a second load. Setting it back to
        /// false (LoadEvents, DownloadEvents) makes the pending callback drop its result at the
        /// "if( !loading )" check.
        /// </summary>
        private bool loading = false;
        /// <summary>
        /// Set once Start has seen both InternetTime and ConnectionChecker ready; CoUpdate does
        /// nothing until then.
        /// </summary>
        private bool initialized = false;

        /// <summary>
        /// When true in debug builds, the active-events query keeps its "active" filter. Read from
        /// PlayerPrefs in Start and written by SetTesterLoadOnlyActiveEvents.
        /// </summary>
        public static bool s_tester_load_only_active_events = false;

        private const string dateTimeFormat = "yyyy.MM.dd";     // date format used in events from db

        // download events that player participated in for [_player_last_finished_event_id] last finished events
        private const int playerLastFinishedEventsCount = 6;
		
		// number of days for which events are considered as old
        private const int playerLastFinishedEventsExpirtation = 14;
		
		/// <summary>
		/// Events whose ValidTo has passed, rebuilt on each download pass and saved under
		/// "events_old_list" when the list changed.
		/// </summary>
		public static List<EventDBO> old_list = new List<EventDBO>();

        private static EventManager s_instance = null;

        /// <summary>
        /// Current events shared by all callers; null until LoadAllEventsFromDevice or a download
        /// with changes fills it.
        /// </summary>
        private static List<EventDBO> eventsToShow = null;
		
		private EventManager()
		{

		}
		
		/// <summary>
		/// Lazily creates a GameObject carrying the component, because Unity components are made
		/// through AddComponent rather than the private constructor.
		/// </summary>
		public static EventManager Instance
		{
			get {
				if(s_instance == null)
				{
					GameObject go = new GameObject("0_EventManager");
					s_instance = go.AddComponent<EventManager>();
				}
					
				return s_instance;
			}
		}
		
		/// <summary>
		/// Clearing s_instance lets the next Instance call build a new manager. The handler is
		/// removed so the static reconnect event keeps no reference to the destroyed object.
		/// </summary>
		void OnDestroy()
		{
			s_instance = null;
			
			ConnectionChecker.InternetReconnected -= OnInternetReconnect;
			
			if(Leaderboards != null)
			{
				for(int i=0; i<Leaderboards.Count; ++i)
				{
					if(Leaderboards[i].Players != null)
					{
						for(int j=0; j<Leaderboards[i].Players.Count; ++j)
						{
							// Photos are released before the lists are dropped, because
							// GetLeaderboard hands out these same Players lists rather than
							// copies.
							PhotoLoader.DestroyPlayerPhoto(Leaderboards[i].Players[j], true);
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
		}

        public List<LeaderBoard> Leaderboards = new List<LeaderBoard>();
        /// <summary>
        /// A leaderboard is keyed by event id plus type; an unregistered pair reports false, just
        /// like one still downloading.
        /// </summary>
        public bool LeaderboardPrepared(string event_id, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(lb_ =>
                lb_.score_type == ScoreTypes.Events &&
                lb_.event_id == event_id &&
                lb_.leaderboard_type == leaderboard_type);

            if (lb != null)
            {
                return lb.Prepared;
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Returns the live Players list of the matching leaderboard, so later downloads and
        /// OnDestroy change what the caller holds. A missing board or null list yields a fresh
        /// empty list.
        /// </summary>
        public List<LeaderBoardPlayerInfo> GetLeaderboard(string event_id, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(lb_ =>
                lb_.score_type == ScoreTypes.Events &&
                lb_.event_id == event_id &&
                lb_.leaderboard_type == leaderboard_type);
            if (lb != null)
            {
                if (lb.Players != null)
                {
                    return lb.Players;
                }
                else
                {
                    return new List<LeaderBoardPlayerInfo>();
                }
            }
            else
            {
                return new List<LeaderBoardPlayerInfo>();
            }
        }
        /// <summary>
        /// Only registers the board with Download set; the actual fetch starts on a later CoUpdate
        /// pass. A second call for the same pair adds no duplicate.
        /// </summary>
        public void LoadLeaderboard(string event_id, LeaderboardTypes leaderboard_type)
        {
            LeaderBoard lb = Leaderboards.FirstOrDefault(lb_ =>
                lb_.score_type == ScoreTypes.Events &&
                lb_.event_id == event_id &&
                lb_.leaderboard_type == leaderboard_type);

            if (lb == null)
            {
                lb = new LeaderBoard();
                lb.player_id = GlobalEx.player.ID;
                lb.score_type = ScoreTypes.Events;
                lb.event_id = event_id;
                lb.leaderboard_type = leaderboard_type;
                lb.Download = true;
                Leaderboards.Add(lb);
            }

        }

        /// <summary>
        /// Forces a new load attempt. GetPlayerEvents still skips the server if a download already
        /// succeeded on the current day.
        /// </summary>
        public void OnInternetReconnect()
        {
            eventsDownloaded = false;
        }

		#region Public API


        /// <summary>
        /// Static so LoadAllEventsFromDevice, a static method, can set it. Nothing else here sets
        /// it to true.
        /// </summary>
        private static bool eventsPrepared = false;
        public bool EventsPrepared
        {
            get { return eventsPrepared; }
        }
		public static List<EventDBO> EventsToShow { get { return eventsToShow; } }
        /// <summary>
        /// Drops the in-memory list and cancels any pending load result. It does not reset
        /// eventsDownloaded, so it alone does not start a new download.
        /// </summary>
        public void LoadEvents()
        {
			loading = false;
			eventsPrepared = false;
			eventsToShow = null;			           
		}
		
		/// <summary>
		/// Starts a fresh download on the next CoUpdate pass and discards the result of one already
		/// in flight.
		/// </summary>
		public void DownloadEvents()
		{
			loading = false;
			eventsDownloaded = false;
		}

        public static bool DownloadedSuccesfully = false;
        /// <summary>
        /// Day of the last successful download, with the time part dropped. It is restored from
        /// ObscuredPrefs by LoadAllEventsFromDevice, and the default there matches this initial
        /// value.
        /// </summary>
        public static DateTime m_last_download_date = new DateTime(2010, 1, 1);
		
		#endregion

		/// <summary>
		/// Runs as a coroutine: it yields each frame until the clock and the first connection check
		/// are ready, and only then begins the update loop.
		/// </summary>
		private IEnumerator Start()
        {
            if (GlobalEx.s_debug)
            {
                s_tester_load_only_active_events = PlayerPrefs.GetInt("s_tester_load_only_active_events", 0) == 1 ? true : false;
            }

            while( !InternetTime.Initialized || !ConnectionChecker.FirstTimeChecked )
			{
				yield return null;
			}
			initialized = true;

            // CoStart runs for the manager's whole life; the reconnect handler is attached only
            // after initialization.
            StartCoroutine(CoStart());

            ConnectionChecker.InternetReconnected += OnInternetReconnect;
		}

        /// <summary>
        /// Each CoUpdate pass is awaited before the next one starts, so at most one leaderboard
        /// check and one event load run at a time.
        /// </summary>
        private IEnumerator CoStart()
        {
            while (true)
            {
                yield return StartCoroutine(CoUpdate());
            }
        }
		
        private IEnumerator CoUpdate()
        {
            if (initialized)
            {
                for (int i = 0; i < Leaderboards.Count; i++) // download missing leaderboards
                {
                    LeaderBoard lb = Leaderboards[i];
                    if (!lb.Downloading && lb.Download && SocialEx.Instance != null)
                    {
                        bool download = true;
                        // Friends boards wait until the social layer has friend data; other types
                        // start at once.
                        if (lb.leaderboard_type == LeaderboardTypes.Friends)
                        {
                            download = SocialEx.Instance.FriendsDataPrepared;
                        }
                        if (download)
                        {
                            StartCoroutine(DownloadLeaderBoard(lb));
                        }
                    }
                }

                // A load needs player data from SocialEx, because the player's ObjectId drives the
                // queries for the player's own events.
                if (!eventsDownloaded && !loading && SocialEx.Instance != null && SocialEx.Instance.PlayerDataPrepared)
                {
                    loading = true;
                    string player_oid = GlobalEx.player.ObjectId;
                    bool changed = false;
                    // GetPlayerEvents calls this callback before it finishes, so changed is
                    // already set when the yield returns.
                    yield return StartCoroutine(GetPlayerEvents(player_oid, (eventList) =>
                    {
                        // check if events are fresh
                        // only events that are not expired would be present
                        // save expired events to expired event list
						Logger.LogInfo("downloaded events " + SerializeEvents(eventList));
                        // An empty list, as when no download was due or the device is offline,
                        // skips this block and leaves eventsToShow unchanged.
                        if (eventList != null && eventList.Count > 0)
                        {
							old_list.Clear();
                            // need to iterate backwards because of if's "continue", but idea is iterating fowards and removing expired objects from list
                            for (int i = eventList.Count - 1; i >= 0; --i)
                            {
                                // IsNew is first carried over from the same ID in the old list. A
                                // new ID starts as true.
                                EventDBO ev = eventList[i];

                                // copy isNew if event was in list before
                                EventDBO myCopy = eventsToShow == null ? null : eventsToShow.FirstOrDefault(e => e.ID == ev.ID);
                                if (myCopy != null)
                                {
                                    ev.IsNew = myCopy.IsNew;
                                }
                                else // or set isNew to true
                                {
                                    ev.IsNew = true;
                                }

                                // if validTo is in the past, item is old
                                if (InternetTime.UTCNow >= ev.ValidTo)
                                {
                                    // Iterating backwards keeps the indexes of the unvisited items
                                    // valid after RemoveAt. As a side effect old_list ends up in
                                    // reverse order.
                                    eventList.RemoveAt(i);  // remove from list
									old_list.Add (ev);
                                    continue;       // continue with another eventDBO
                                }
                            }
                        }
						
						Logger.LogInfo("old_list.Count "+old_list.Count);
						
						// The load was cancelled by LoadEvents or DownloadEvents while the queries
						// ran. eventsDownloaded stays false, so the next pass tries again.
						if( !loading )
							return;
						
						#region Events comparer
                        // SerializeEvents returns an empty string for both null and empty lists.
                        // Identical contents keep the old list and discard the new objects.
                        if (eventList.Count > 0 && SerializeEvents(eventsToShow) != SerializeEvents(eventList))    // quick and dirty comparer
                        {
                            // mark as new if new events are downloaded
                            for (int i = 0; i < eventList.Count; i++)
                            {
                                EventDBO ev = eventList[i];

                                EventDBO myCopy = eventsToShow == null ? null : eventsToShow.FirstOrDefault(e => e.ID == ev.ID);

                                // Marks an event as new when its ID is new or any serialized field
                                // differs from the copy held before.
                                if (myCopy == null || myCopy.Serialize() != ev.Serialize())
                                {
                                    ev.IsNew = true;
                                    changed = true;
                                }
                            }

                            // check if some event was removed
                            if (eventsToShow != null)
                            {
                                for (int i = 0; i < eventsToShow.Count; i++)
                                {
                                    EventDBO ev = eventsToShow[i];
                                    // An ID present before but missing now also counts as a
                                    // change, even if every remaining event is the same.
                                    EventDBO newEvData = eventList == null ? null : eventList.FirstOrDefault(e => e.ID == ev.ID);
                                    if (newEvData == null)
                                    {
                                        changed = true;
                                    }
                                }
                            }

                            eventsToShow = eventList;
                        }
						#endregion
						
                        // Reached for empty and unchanged results too, so no further load happens
                        // until something resets the flag.
                        eventsDownloaded = true;
						loading = false;
                    }));

                    // Local storage is written only on change, but EventsReloaded fires after
                    // every load attempt and passes the flag along.
                    if (changed)
                    {
                        SaveAllEventsToDevice();
                        SaveAllEventsToDevice(old_list, "events_old_list");

                    }
                    OnEventsReloaded(changed);
                }
            }
        }
        /// <summary>
        /// Prepared is set only after both the board data and all player photos have loaded.
        /// </summary>
        private IEnumerator DownloadLeaderBoard(LeaderBoard lb)
        {
            yield return StartCoroutine(lb.DownloadEventLeaderBoard());
            StartCoroutine(PhotoLoader.LoadPlayersPhotos(lb.Players.Cast<IPlayerInfo>(), () =>
            {
                lb.Download = false;
                lb.Downloading = false;
                lb.Prepared = true;
            }));
        }

        public bool Initialized
        {
            get { return initialized; }
        }

        // Update is called once per frame
        void Update()
        {
        }
		
		/// <summary>
		/// Combines three queries in nested callbacks: events active today, the active ones the
		/// player has scores in, and the player's recently finished events. The combined list goes
		/// to the callback.
		/// </summary>
		public IEnumerator GetPlayerEvents(string player_oid, System.Action<List<EventDBO>> callback)
		{
            // The first yield delays the work by one frame, so the caller's StartCoroutine returns
            // before any query starts.
            yield return null;

			var ready = false;

            DateTime now_date_time = InternetTime.UTCNow;
            DateTime now_date = new DateTime(now_date_time.Year, now_date_time.Month, now_date_time.Day);
            // Compares calendar days only. If the last download was on the same UTC day, the
            // difference is 0 and nothing is fetched; one day later it is 1 and a download runs.
            // Math.Abs also triggers a download when the stored date is in the future.
            bool need_download = (Math.Abs((now_date - m_last_download_date).Days) >= 1);

            // When no download is due or there is no connection, the else branch returns an empty
            // list and leaves the saved date unchanged.
            if (need_download && ConnectionChecker.Connected)
            {
			List<EventDBO> activeEvents = new List<EventDBO>();

			// Get active events
			ParseQuery<ParseObject> query = ParseObject.GetQuery("Event_14_09_15");

            // Dates are stored as yyyy.MM.dd strings, so comparing the strings orders them by
            // date. This keeps events whose validTo is after today and whose validFrom is today or
            // earlier.
            query = query.WhereGreaterThan("validTo", InternetTime.UTCNow.ToString(dateTimeFormat));
			query = query.WhereLessThanOrEqualTo("validFrom", InternetTime.UTCNow.ToString(dateTimeFormat));

            // Release builds always require active; debug builds require it only when the tester
            // flag is set.
            if(!GlobalEx.s_debug)
            {
			    query = query.WhereEqualTo("active", true);
            }
            else if(s_tester_load_only_active_events ) 
            {
                query = query.WhereEqualTo("active", true);
            }

            ParseDBAdapter.GetAllDBObjects(query, (result) =>
                {
                    foreach (var obj in result)
                    {
                        activeEvents.Add(new EventDBO(obj));
                    }

                    Logger.LogInfo(".................... activeEvents count " + activeEvents.Count);
					
                    // Get player events
                    List<EventDBO> playerActiveEvents = new List<EventDBO>();
					// A pointer to the player's PlayerInfo_Android row without fetching it, used
					// to match the score rows that belong to this player.
					ParseObject playerInfoRef = ParseObject.CreateWithoutData("PlayerInfo_Android", player_oid);
					query = ParseObject.GetQuery("GameScore_Android")
						.WhereEqualTo("playerInfo", playerInfoRef);

					// Keeps only events whose event_id appears in one of this player's score rows.
					query = ParseObject.GetQuery("Event_14_09_15").WhereMatchesKeyInQuery("event_id", "event_id", query);
					
					query = query.WhereGreaterThan("validTo", InternetTime.UTCNow.ToString(dateTimeFormat));
					query = query.WhereLessThanOrEqualTo("validFrom", InternetTime.UTCNow.ToString(dateTimeFormat));
                    // Unlike the first query, debug builds never add the active filter here.
                    if (!GlobalEx.s_debug)
                    {
                        query = query.WhereEqualTo("active", true);
                    }

                    ParseDBAdapter.GetAllDBObjects(query, (result2) =>
                        {
                            foreach (var obj in result2)
                            {
                                playerActiveEvents.Add(new EventDBO(obj));
                            }
                            Logger.LogInfo(".................... playerActiveEvents count " + playerActiveEvents.Count);

                            // Get the newest 6 events that are NOT active
                            List<EventDBO> playerNewestNonActiveEvent = new List<EventDBO>();
                            query = ParseObject.GetQuery("GameScore_Android")
								.WhereEqualTo("playerInfo", playerInfoRef);
							query = ParseObject.GetQuery("Event_14_09_15").WhereMatchesKeyInQuery<ParseObject>("event_id", "event_id", query);
                       		
							// Finished events: validTo is today or earlier but within the last
							// playerLastFinishedEventsExpirtation days. At most
							// playerLastFinishedEventsCount of them come back, newest validTo
							// first.
							query = query.WhereLessThanOrEqualTo("validTo", InternetTime.UTCNow.ToString(dateTimeFormat));
							query = query.WhereGreaterThan("validTo", InternetTime.UTCNow.AddDays(-1*playerLastFinishedEventsExpirtation).ToString(dateTimeFormat));
                            query = query.Limit(playerLastFinishedEventsCount).OrderByDescending("validTo");
                            if (!GlobalEx.s_debug)
                            {
                                query = query.WhereEqualTo("active", true);
                            }
                            ParseDBAdapter.GetAllDBObjects(query, (result3) =>
                                {
                                    foreach (var obj in result3)
                                    {
                                        playerNewestNonActiveEvent.Add(new EventDBO(obj));
                                    }
                                    Logger.LogInfo(".................... playerNewestNonActiveEvent count " + playerNewestNonActiveEvent.Count);
                                    List<EventDBO> events = new List<EventDBO>();
                                    // find which events are not in players event list add to "not participate"
                                    foreach (EventDBO item in activeEvents)
                                    {
                                        EventDBO copy = item;
                                        // An active event counts as joined only if its ID is also
                                        // among the player's own active events.
                                        item.Participate = playerActiveEvents
                                            .FirstOrDefault(ev => ev.ID == copy.ID) == null ? false : true;

                                        events.Add(item);
                                    }
                                    // add player newest events
                                    foreach (EventDBO item in playerNewestNonActiveEvent)
                                    {
                                        // Every finished event here came from the player's own
                                        // score rows, so it is joined by definition.
                                        item.Participate = true;
                                        events.Add(item);
                                    }

                                    // The flag is set before the callback so the code after the
                                    // wait sees the success and stores today's date.
                                    DownloadedSuccesfully = true;
                                    callback(events);
                                    ready = true;
                                }, 2);
                        }, 2);
                }, 2);
            }
            else
            {
                DownloadedSuccesfully = false;
                callback(new List<EventDBO>());
                ready = true;
            }


			// Waits for one of the two branches to set ready before the date is saved.
			while(!ready)
				yield return null;

            if(DownloadedSuccesfully)
            {
                // Saved as three separate ints, which LoadAllEventsFromDevice reads back with
                // matching defaults.
                m_last_download_date = new DateTime(now_date.Year, now_date.Month, now_date.Day);
                ObscuredPrefs.SetInt("events_download_date_day", m_last_download_date.Day);
                ObscuredPrefs.SetInt("events_download_date_month", m_last_download_date.Month);
                ObscuredPrefs.SetInt("events_download_date_year", m_last_download_date.Year);
            }
		}
		
		/// <summary>
		/// Rank is 1 plus the number of rows in the same event and league with a strictly higher
		/// score. With scores 900, 800, 800, 700, a player on 800 gets 2 and ties share a rank. The
		/// callback gets 0 when the player has no score row.
		/// </summary>
		public void GetPlayerPosition(string player_id, string event_id, System.Action<int> callback)
		{
			ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore_Android");
			query = query.WhereEqualTo("player_id", player_id);
			query = query.WhereEqualTo("event_id", event_id);

			ParseDBAdapter.GetDBObject(query, result => {
                    if (result != null && result.ContainsKey("score_value"))
                    {
                        // score_value is read through its string form, so a value that int.Parse
                        // cannot handle throws inside the callback.
                        int value = int.Parse(result["score_value"].ToString());

                        query = ParseObject.GetQuery("GameScore_Android");
                        query = query.WhereEqualTo("event_id", event_id);
                        query = query.WhereEqualTo("league", ScorePrefs.GetLeague(event_id));
                        query = query.WhereGreaterThan("score_value", value);

                        ParseDBAdapter.GetDBObjectsCount(query, count =>
                            {
                                callback(count + 1);
                            });
                    }
                    else
                    {
                        callback(0);
                    }
                }, 2);

		}

        /// <summary>
        /// The same counting rule as GetPlayerPosition but for a given score, so a score with no
        /// stored row can be ranked.
        /// </summary>
        public void GetScorePosition(int score_value, string event_id, System.Action<int> callback)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery("GameScore_Android");
            query = query.WhereEqualTo("event_id", event_id);
            query = query.WhereEqualTo("league", ScorePrefs.GetLeague(event_id));
            query = query.WhereGreaterThan("score_value", score_value);

            ParseDBAdapter.GetDBObjectsCount(query, count =>
            {
                callback(count + 1);
            });
        }

		/// <summary>
		/// Reports ok to the callback at once without touching its arguments.
		/// </summary>
		public void SaveOrder(string plane_type, SocialPlayerInfo player, System.Action<SaveEventDataResponse> callback)
		{
			callback(SaveEventDataResponse.ok);
		}


		public void AssignPlayerToEvent( string event_id, string player_id )
		{					
			// -1 marks a missing entry, so an existing score is never reset to 0.
			if( ScorePrefs.GetInt( event_id, -1 ) == -1 )
			{
				ScorePrefs.SetInt(event_id, 0);
			}

			// Only the in-memory copy is marked as joined; nothing is saved to the device here.
			EventDBO _ev = EventsToShow.FirstOrDefault( e => e != null && e.ID == event_id );
			
			if(_ev != null)
                _ev.Participate = true;
		}


		/// <summary>
		/// Only checks the name: ok if no PlayerInfo_Android row has it or the row belongs to
		/// player_id, otherwise wrongInput. Nothing is written.
		/// </summary>
		public void SavePlayerNickName(string player_name, string player_id, System.Action<SaveEventDataResponse> callback)
		{
			ParseQuery<ParseObject> query = ParseObject.GetQuery("PlayerInfo_Android");
			
			query = query.WhereEqualTo("player_name", player_name);
			
			ParseDBAdapter.GetDBObject(query, dbObject => {
                 if (dbObject != null)
                 {
					if (dbObject["player_id"] != null && dbObject["player_id"].ToString() != player_id)
						callback(SaveEventDataResponse.wrongInput);
						
					else
			            callback(SaveEventDataResponse.ok);
			          			
                 }
                 else
                 {
                     callback(SaveEventDataResponse.ok);
                 }
             }, 2);
		}

        /// <summary>
        /// Clearing IsNew is saved to the device at once. Events that are already old, or IDs not
        /// in the list, change nothing.
        /// </summary>
        public void SetEventAsOld(string id)
        {
            if (eventsToShow != null)
            {
                EventDBO ev = eventsToShow.FirstOrDefault(e => e.ID == id);
                if (ev != null)
                {
                    if (ev.IsNew == true)
                    {
                        ev.IsNew = false;
                        SaveAllEventsToDevice();

                        // The badge is either 1 or 0: it shows 1 while any event is still new, not
                        // a count of them.
                        int actEventNotifCount = EventsToShow.Count(e => e.IsNew == true) > 0 ? 1 : 0;
                        if(NotificationsWrapper.Instance)
                        {
                            NotificationsWrapper.Instance.SetNotificationsCount(GameNotificationType.Events, actEventNotifCount);
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// Accepts exactly 11 characters, each of which must parse as a single-digit integer. An
		/// empty or shorter string fails at the length check.
		/// </summary>
		public bool CheckPhoneNumber(string phone)
		{
			if (phone.Length != 11)
				return false;


			int num;
			char[] chars = phone.ToCharArray();
			
			foreach( char c in chars )
			{
				if (!int.TryParse (c.ToString(), out num))
					return false;
			}
			
			return true;
		}


        /// <summary>
        /// Appends one more than the total number of PlayerInfo_Android rows: "Ace" with 41 rows
        /// becomes "Ace42".
        /// </summary>
        public void GetUniquePlayerNickName(string player_name, System.Action<string> callback)
        {
            Logger.LogInfo("GetUniquePlayerNickName called");

            ParseQuery<ParseObject> query = ParseObject.GetQuery("PlayerInfo_Android");

            ParseDBAdapter.GetDBObjectsCount(query, count =>
            {
                string name = player_name + (count + 1).ToString();
                callback(name);
            });
        }

        /// <summary>
        /// Writes the score and saves ScorePrefs to the device at once.
        /// </summary>
        public void SavePlayerScore(string event_id, int score_value)
        {
            ScorePrefs.SetInt(event_id, score_value);
            ScorePrefs.SaveItemsOnDevice();
        }

        /// <summary>
        /// An unknown event reads as 0, unlike the -1 default used by AssignPlayerToEvent to detect
        /// a missing entry.
        /// </summary>
        public int GetPlayerScore(string event_id)
        {
            int score = ScorePrefs.GetInt(event_id, 0);
            return score;
        }

		/// <summary>
		/// Returns null when no event has the ID.
		/// </summary>
		public EventDBO GetEvent (string event_id)
		{
			return EventsToShow.FirstOrDefault(ev => ev.ID == event_id);
		}


		/// <summary>
		/// Fetches every event from the server, newest validTo first, with no date or active
		/// filter. Failures are logged and reported as an empty list.
		/// </summary>
		public static void GetAllEvents(System.Action<List<EventDBO>> callback)
        {
            Logger.LogInfo("GetAllEvents");

            try
            {
				ParseQuery<ParseObject> query = ParseObject.GetQuery("Event_14_09_15").OrderByDescending("validTo");
				
                ParseDBAdapter.GetAllDBObjects(query, (dbObjects) =>
                {
                    List<EventDBO> events = new List<EventDBO>();
                    if (dbObjects.Count == 0)
                    {
                        Logger.LogInfo("dbObjects.Count == 0");
                        callback(events);
                        return;
                    }


                    foreach (var dbObject in dbObjects)
                    {
                        try
                        {
                            events.Add(new EventDBO(dbObject));
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                            callback(new List<EventDBO>());
                        }
                    }

                    callback(events);
                }, 2);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                callback(new List<EventDBO>());
            }
        }

        /// <summary>
        /// Updates the event row with the same event_id or inserts a new one; the result of the
        /// insert or update is ignored. A null event is logged and skipped.
        /// </summary>
        public static void SaveEvent(EventDBO eventDBO)
        {
            if (eventDBO == null)
            {
                Logger.LogInfo("SaveEvent ... event is null");
                return;
            }
            Logger.LogInfo("SaveEvent " + eventDBO.ID);

            try
            {
				ParseQuery<ParseObject> query = ParseObject.GetQuery("Event_14_09_15")
															.WhereEqualTo("event_id", eventDBO.ID);
				
				ParseDBAdapter.GetDBObject(query, (dbObject) => {

                     if (dbObject == null)
                     {
						Logger.LogInfo ("dbObject == null");
                         DBObject obj = new DBObject();
                         obj["event_id"] = eventDBO.ID;
                         obj["active"] = eventDBO.Active;
                         obj["airplane"] = eventDBO.Airplane;
                         obj["description"] = eventDBO.Description;
                         obj["duration"] = eventDBO.Duration;
                         obj["enemy"] = eventDBO.Enemy;
                         obj["goals"] = eventDBO.Goals;
                         obj["isVip"] = eventDBO.IsVip;
                         obj["name"] = eventDBO.Name;
                         obj["prizes"] = eventDBO.Prizes;
                         obj["survival"] = eventDBO.survival;
                         obj["weapon"] = eventDBO.Weapon;
                         obj["missions"] = eventDBO.Missions;
                         obj["is_free"] = eventDBO.IsFree;
                         // GetPlayerEvents filters on these strings with greater and less
                         // comparisons, so every write must use dateTimeFormat.
                         obj["validFrom"] = eventDBO.ValidFrom.ToString(dateTimeFormat);	// using dates as string for sorting
																						// for sorting to work date format must be YYYY.MM.DD
                         obj["validTo"] = eventDBO.ValidTo.ToString(dateTimeFormat);
						 
	                     ParseDBAdapter.InsertDBObject("Event_14_09_15", obj, (res) => {
	                     });

                     }
                     else
                     {
						// The update path leaves event_id, weapon, missions and is_free as stored;
						// only the insert path writes them.
						dbObject["active"] = eventDBO.Active;
                        dbObject["airplane"] = eventDBO.Airplane;
                        dbObject["description"] = eventDBO.Description;
                        dbObject["duration"] = eventDBO.Duration;
                        dbObject["enemy"] = eventDBO.Enemy;
                        dbObject["goals"] = eventDBO.Goals;
                        dbObject["isVip"] = eventDBO.IsVip;
                        dbObject["name"] = eventDBO.Name;
                        dbObject["prizes"] = eventDBO.Prizes;
                        dbObject["survival"] = eventDBO.survival;
                        dbObject["validFrom"] = eventDBO.ValidFrom.ToString(dateTimeFormat);	// using dates as string for sorting
																								// for sorting to work date format must be YYYY.MM.DD
                        dbObject["validTo"] = eventDBO.ValidTo.ToString(dateTimeFormat);

	                    ParseDBAdapter.UpdateDBObject("Event_14_09_15", dbObject, (res) => {
	                     });
                     }
                 }, 2);
            }
            catch (Exception e)
            {

                Logger.LogException(e);
                Logger.LogInfo(eventDBO.ID + " failed...");
            }
        }

        public static void SaveAllEventsToDevice()
        {
            SaveAllEventsToDevice(eventsToShow, "events_list");
        }

        /// <summary>
        /// Writes each event's Serialize output as a JSON array under the given key. Null or empty
        /// input stores an empty string instead of an empty array.
        /// </summary>
        private static void SaveAllEventsToDevice(List<EventDBO> events, string _prefs_name)
        {
            if (events == null)
                events = new List<EventDBO>();
            string eventsString = "";
            List<object> objList = new List<object>();
            // events to object list
            foreach (EventDBO ev in events)
            {
                objList.Add(ev.Serialize());
            }

            // serialize
            if (objList.Count > 0)
            {
                eventsString = LanvoraJSON.jsonEncode(objList);
            }

            ObscuredPrefs.SetString(_prefs_name, eventsString);
            ObscuredPrefs.Save();
        }
		
		/// <summary>
		/// Used only to compare lists; null and empty both give string.Empty.
		/// </summary>
		private static string SerializeEvents(List<EventDBO> events)
        {
            if (events != null && events.Count > 0)
            {
                List<object> objList = new List<object>();
                // events to object list
                foreach (EventDBO ev in events)
                {
                    objList.Add(ev.Serialize());
                }

                // serialize
                return LanvoraJSON.jsonEncode(objList);
            }
			
			return string.Empty;
        }

        /// <summary>
        /// Restores current and old events and the last download date from the device, then marks
        /// events as prepared. A missing or empty key yields an empty list.
        /// </summary>
        public static void LoadAllEventsFromDevice()
        {
			List<EventDBO> events = new List<EventDBO> ();
			string eventsString = null;

            eventsString = ObscuredPrefs.GetString("events_list", string.Empty);

            //Deserialize
            if (!string.IsNullOrEmpty(eventsString))
            {
                List<object> objList = LanvoraJSON.jsonDecode(eventsString) as List<object>;
                foreach (var obj in objList)
                {
                    events.Add(EventDBO.Deserialize(obj.ToString()));
                }
            }
			
			//=================================================
			//Deserialize
			List<EventDBO> _old_events = new List<EventDBO> ();
			eventsString = ObscuredPrefs.GetString("events_old_list", string.Empty);
			
			if (!string.IsNullOrEmpty(eventsString))
            {
				List<object> objList = LanvoraJSON.jsonDecode(eventsString) as List<object>;
                foreach (var obj in objList)
                {
                    _old_events.Add(EventDBO.Deserialize(obj.ToString()));
                }
            }

            // The defaults equal the static initial value of m_last_download_date, so a first run
            // counts as not downloaded today.
            int downloadDateDay = ObscuredPrefs.GetInt("events_download_date_day", 1);
            int downloadDateMonth = ObscuredPrefs.GetInt("events_download_date_month", 1);
            int downloadDateYear = ObscuredPrefs.GetInt("events_download_date_year", 2010);
            m_last_download_date = new DateTime(downloadDateYear, downloadDateMonth, downloadDateDay);

			
			// Replaces the static lists outright, dropping any IsNew flags held only in memory.
			EventManager.eventsToShow = events;
			old_list = _old_events;
			EventManager.eventsPrepared = true;
        }
		
		/// <summary>
		/// Removes the stored list, then passes each comma-separated piece of the stored string to
		/// DeleteEventFromDevice.
		/// </summary>
		public void DeleteAllEventsFromDevice()
		{
			string eventsString = ObscuredPrefs.GetString("events_list");
			
			if (!string.IsNullOrEmpty(eventsString))
			{
				ObscuredPrefs.DeleteKey("events_list");
				ObscuredPrefs.Save();
				
				string[] eventIds = eventsString.Split(',');
				
				foreach(string event_id in eventIds)
				{
					DeleteEventFromDevice(event_id);
				}
			}
		}
		
		/// <summary>
		/// Removes the per-event keys in the "event_&lt;id&gt;_&lt;Field&gt;" pattern that
		/// LoadEventFromDevice reads.
		/// </summary>
		public void DeleteEventFromDevice( string event_id )
		{
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Participate");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Name");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Description");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Prizes");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Goals");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Enemy");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Airplane");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_ValidFrom");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_ValidTo");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Duration");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_IsVip");
			ObscuredPrefs.DeleteKey("event_"+event_id+"_Image");
			
			ObscuredPrefs.Save();
		}

        /// <summary>
        /// Builds an event from the per-event keys. If either date fails to parse, the error is
        /// logged, Active is left unset and the partial event is still returned.
        /// </summary>
        public EventDBO LoadEventFromDevice(string event_id)
        {
            EventDBO ev = new EventDBO();
            ev.Participate      = ObscuredPrefs.GetBool("event_" + event_id + "_Participate");
            ev.Name             = ObscuredPrefs.GetString("event_" + event_id + "_Name");
            ev.Description      = ObscuredPrefs.GetString("event_" + event_id + "_Description");
            ev.Prizes           = ObscuredPrefs.GetString("event_" + event_id + "_Prizes");
            ev.Goals            = ObscuredPrefs.GetString("event_" + event_id + "_Goals");
            ev.Duration         = ObscuredPrefs.GetString("event_" + event_id + "_Duration");
            ev.IsVip            = ObscuredPrefs.GetBool("event_" + event_id + "_IsVip");
            ev.Image            = ObscuredPrefs.GetString("event_" + event_id + "_Image");
            ev.Enemy            = ObscuredPrefs.GetString("event_" + event_id + "_Enemy");
            ev.Airplane         = ObscuredPrefs.GetString("event_" + event_id + "_Airplane");
            try
            {
                string storedDate = ObscuredPrefs.GetString("event_" + event_id + "_ValidFrom");
                ev.ValidFrom = DateTime.Parse(storedDate);
                storedDate = ObscuredPrefs.GetString("event_" + event_id + "_ValidTo");
                ev.ValidTo = DateTime.Parse(storedDate);

                // Active means the current UTC time is inside the window: from ValidFrom inclusive
                // to ValidTo exclusive.
                ev.Active = InternetTime.UTCNow >= ev.ValidFrom && InternetTime.UTCNow < ev.ValidTo;
            }
            catch (Exception e)
            {
                Logger.LogException(new Exception("Some of properties {ValidFrom, ValidTo} couldn't be parsed"));
                Logger.LogException(e);
            }

            return ev;
        }
		
		
		//Events
		public static void OnEventsReloaded(bool changed)
        {
            // Fired after every load attempt in CoUpdate; the changed flag tells subscribers
            // whether the list contents differ.
            Logger.LogInfo ("EventManager EventsReloaded event fired, changed: "+changed);

            if (EventsReloaded != null)
                EventsReloaded(changed);
        }
		
		/// <summary>
		/// Of these values, the methods here return only ok and wrongInput.
		/// </summary>
		public enum SaveEventDataResponse
		{
			noInternet,
			dbError,
			wrongInput,
			ok
		}

        //Other
        public static void SetTesterLoadOnlyActiveEvents(bool _value)
        {
            // Saved to PlayerPrefs so the choice survives a restart; Start reads it back only in
            // debug builds.
            s_tester_load_only_active_events = _value;
            PlayerPrefs.SetInt("s_tester_load_only_active_events", s_tester_load_only_active_events ? 1 : 0);
        }

		/// <summary>
		/// Static, so subscribers stay attached across manager instances and must remove
		/// themselves.
		/// </summary>
		public static event EventsLoadedEventHandler EventsReloaded;
		
	
    }
}
