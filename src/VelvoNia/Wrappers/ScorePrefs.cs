/*
 * Keeps the active player's scores in the static ScoreList Current, and most members here simply
 * forward to it. DbList briefly holds records fetched from the Parse backend. DownloadScoreDataCR
 * loads the device copy and waits for the first connection check. It then fetches server records
 * through LoadItemsFromDB, merges them into Current by keeping the higher value per name, drops
 * expired event scores and saves back to the device. SaveItemsToDB pushes items not yet uploaded
 * and keeps Uploading true until the started saves report back. BackupData, GetPendingChanges and
 * DeleteUnsavedList manage per-player copies in Unsaved, whose player IDs are stored as JSON under
 * one ObscuredPrefs entry and read lazily on first use.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using VelvoNia.Wrappers;

namespace VelvoNia.Wrappers
{
    public class ScorePrefs
    {
        /// <summary>
        /// ObscuredPrefs key holding the JSON map of player IDs that have a stored backup list; the
        /// map's values are written as empty strings, so only its keys carry information.
        /// </summary>
        private static string UnsavedLabel = "ScoreUnsaved";

        /// <summary>
        /// GetLeagueName looks up league numbers here and returns an empty string for any number
        /// not listed.
        /// </summary>
        public static readonly Dictionary<int, string> LeagueNames = new Dictionary<int, string>()
        {   
            { 1, "Gold" },
            { 2, "Silver" },
            { 3, "Bronze" },
        };

        /// <summary>
        /// Target of every forwarding member below. ReplaceData first clears this instance's items
        /// and then swaps in another list, so a reference taken before that call points at the
        /// cleared old list.
        /// </summary>
        public static Objects.ScoreList Current = new Objects.ScoreList(false);
        /// <summary>
        /// DownloadScoreDataCR fills this with the server records and empties it again right after
        /// merging them into Current.
        /// </summary>
        public static Objects.ScoreList DbList = new Objects.ScoreList(true);
        /// <summary>
        /// Only its keys are used: it tracks the keys of Unsaved and is what gets serialized under
        /// UnsavedLabel.
        /// </summary>
        private static Dictionary<string, string> unsavedList = new Dictionary<string, string>();
        public static Dictionary<string, Objects.ScoreList> Unsaved = new Dictionary<string, Objects.ScoreList>();
        /// <summary>
        /// Set by LoadUnsavedItems. BackupData, GetPendingChanges and DeleteUnsavedList each check
        /// it first, so the stored IDs are read in before the map is changed and written back.
        /// </summary>
        private static bool unsavedLoaded = false;

        /// <summary>
        /// Age limit in days for event scores. LoadItemsFromDB only queries event records created
        /// within this many days, and DownloadScoreDataCR deletes local event items at least this
        /// old.
        /// </summary>
        public static int event_scores_lifetime = 31;
        
        public static string PlayerObjectId
        {
            get { return Current.PlayerObjectId; }
            set { Current.PlayerObjectId = value; }
        }

        /// <summary>
        /// Snapshots Current into a fresh backup list under GlobalEx.player.ID, replacing any
        /// earlier snapshot for that ID, and saves it to the device. It then records the ID in the
        /// stored key map, so only the latest snapshot per player is kept.
        /// </summary>
        public static void BackupData()
        {
            // Without this load, the SetString at the end would write a map holding only this ID
            // and drop the stored IDs of other players.
            if (!unsavedLoaded)
                LoadUnsavedItems();

            if (Unsaved.ContainsKey(GlobalEx.player.ID))
                Unsaved[GlobalEx.player.ID].ClearAllItems();

            Unsaved[GlobalEx.player.ID] = new Objects.ScoreList(GlobalEx.player.ID);
            unsavedList[GlobalEx.player.ID] = string.Empty;
            // Each item is rebuilt as a new ScoreItem with Saved false, so the backup does not
            // share item objects with Current and later edits to Current leave it unchanged.
            foreach (string key in Current.Items.Keys)
                Unsaved[GlobalEx.player.ID].Items[key] = new Objects.ScoreItem()
                {
                    Name = key,
                    ObjectId = Current.Items[key].ObjectId,
                    Value = Current.Items[key].Value,
                    League = Current.Items[key].League,
                    Downloaded = Current.Items[key].Downloaded,
                    Uploaded = Current.Items[key].Uploaded,
                    Saved = false
                };

            Unsaved[GlobalEx.player.ID].PlayerObjectId = PlayerObjectId;
           
            Unsaved[GlobalEx.player.ID].SaveItemsOnDevice(false);
            Unsaved[GlobalEx.player.ID].LoadedFromDevice = true;

            // The key map is written after the backup list itself has been saved to the device.
            ObscuredPrefs.SetString(
                UnsavedLabel,
                LanvoraJSON.jsonEncode(unsavedList)
            );
        }

        /// <summary>
        /// Clears the old list, adopts the given one, marks it loaded and auto-saving, and clears
        /// Uploading. It writes the list to the device before raising ScoreDataReloaded, so
        /// listeners run after the new data is stored.
        /// </summary>
        public static void ReplaceData(Objects.ScoreList scoreList)
        {
            ClearAllItems();
            Current = scoreList;
            Current.LoadedFromDevice = true;
            Current.AutoSaveOnDevice = true;
            Uploading = false;
            SaveItemsOnDevice();
            OnScoreDataReloaded();
        }

        /// <summary>
        /// Sorts every backup into three cases. Not uploading with changed local data means it is
        /// returned for upload. Not uploading without changes means it is deleted. Still uploading
        /// means it is only logged and left in place.
        /// </summary>
        public static List<Objects.ScoreList> GetPendingChanges()
        {
            if (!unsavedLoaded)
                LoadUnsavedItems();

            List<Objects.ScoreList> scoreList = new List<Objects.ScoreList>();

            // Keys are copied first because DeleteUnsavedList removes entries from Unsaved inside
            // the loop, which is not allowed while enumerating the dictionary itself.
            var keys = Unsaved.Keys.ToList();
            foreach (var key in keys)
            {
                if (!Unsaved[key].Uploading && Unsaved[key].LocalDataChanged)
                {
                    Logger.LogInfo("ScorePrefs saving pending changes to db");
                    scoreList.Add(Unsaved[key]);
                }
                else if (!Unsaved[key].Uploading && !Unsaved[key].LocalDataChanged)
                {
                    Logger.LogInfo("ScorePrefs deleting pending changes to db");
                    DeleteUnsavedList(key);
                }
                else
                {
                    Logger.LogInfo("ScorePrefs Uploading " + Unsaved[key].Uploading);
                    Logger.LogInfo("ScorePrefs LocalDataChanged " + Unsaved[key].LocalDataChanged);
                }
            }

            return scoreList;
        }

        /// <summary>
        /// Parses the stored key map and creates one ScoreList per ID, loading each from the
        /// device. When parsing returns null nothing is added, but the flag is still set, so later
        /// calls through the guards do not read the stored value again.
        /// </summary>
        private static void LoadUnsavedItems()
        {
            string json = ObscuredPrefs.GetString(UnsavedLabel, string.Empty);
            var list = LanvoraJSON.dictionaryFromJson(json);

            if (list != null)
            {
                foreach (var key in list.Keys)
                {
                    unsavedList[key] = string.Empty;
                    Unsaved[key] = new Objects.ScoreList(key);
                    Unsaved[key].LoadItemsFromDevice(false);
                }
            }

            unsavedLoaded = true;
        }

        /// <summary>
        /// Rewrites the stored key map only when the ID was in it, then clears and removes the
        /// in-memory backup. An unknown key changes nothing.
        /// </summary>
        public static void DeleteUnsavedList(string key)
        {
            if(!unsavedLoaded)
                LoadUnsavedItems();

            if (unsavedList.ContainsKey(key))
            {
                unsavedList.Remove(key);
                ObscuredPrefs.SetString(
                    UnsavedLabel,
                    LanvoraJSON.jsonEncode(unsavedList)
                );
            }

            if (Unsaved.ContainsKey(key))
            {
                Unsaved[key].ClearAllItems();
                Unsaved.Remove(key);
            }
        }

        public static event DataLoadedEventHandler ScoreDataReloaded;
        public static void OnScoreDataReloaded()
        {
            Logger.LogInfo("ScorePrefs ScoreDataReloaded event fired");

            // The delegate is copied to a local before the null check, so a handler removed
            // between the check and the call cannot lead to invoking null.
            var handler = ScoreDataReloaded;
            if (handler != null)
                handler();
        }

        #region Currently working Objects.ScoreList

        /// <summary>
        /// This property and the members that follow through SaveItemsToDB act on whatever list
        /// Current holds at call time.
        /// </summary>
        public static bool Downloaded
        {
            get { return Current.Downloaded; }
            set { Current.Downloaded = value; }
        }

        public static bool Uploaded
        {
            get { return Current.Uploaded; }
            set { Current.Uploaded = value; }
        }

        public static bool LoadedFromDevice
        {
            get { return Current.LoadedFromDevice; }
            set { Current.LoadedFromDevice = value; }
        }

        public static bool Uploading
        {
            get { return Current.Uploading; }
            set { Current.Uploading = value; }
        }

        public static bool LocalDataChanged { get { return Current.LocalDataChanged; } }
        public static bool LocalDataDownloaded { get { return Current.LocalDataDownloaded; } }
        public static bool LocalDataSaved { get { return Current.LocalDataSaved; } }

        public static List<string> GetAllKeys()
        {
            return Current.GetAllKeys();
        }

        public static bool HasKey(string itemKey)
        {
            return Current.HasKey(itemKey);
        }

        public static void DeleteKey(string itemKey)
        {
            Current.DeleteKey(itemKey);
        }

        public static int GetInt(ScoreTypes itemKey)
        {
            return Current.GetInt(itemKey);
        }

        public static int GetInt(ScoreTypes itemKey, int defaultValue)
        {
            return Current.GetInt(itemKey, defaultValue);
        }

        public static int GetInt(string itemKey)
        {
            return Current.GetInt(itemKey);
        }

        public static int GetInt(string itemKey, int defaultValue)
        {
            return Current.GetInt(itemKey, defaultValue);
        }

        public static int GetLeague(ScoreTypes itemKey)
        {
            // Every league lookup passes 3 as the second argument to Current.GetLeague; 3 is the
            // number LeagueNames lists as Bronze.
            return Current.GetLeague(itemKey.ToString(), 3);
        }

        public static int GetLeague(string itemKey)
        {
            return Current.GetLeague(itemKey, 3);
        }

        /// <summary>
        /// Resolves the league the same way GetLeague does and maps it through LeagueNames,
        /// returning an empty string for numbers without an entry.
        /// </summary>
        public static string GetLeagueName(string itemKey)
        {
            int league = Current.GetLeague(itemKey, 3);
            if (LeagueNames.ContainsKey(league))
                return LeagueNames[league];

            return string.Empty;
        }

        public static void SetInt(ScoreTypes itemKey, int value)
        {
            Current.SetInt(itemKey, value);
        }

        public static void SetInt(ScoreTypes itemKey, int value, bool overwriteValue)
        {
            Current.SetInt(itemKey, value, overwriteValue);
        }

        public static void SetInt(string itemKey, int value)
        {
            Current.SetInt(itemKey, value);
        }

        public static void SetInt(string itemKey, int value, bool overwriteValue)
        {
            Current.SetInt(itemKey, value, overwriteValue);
        }

        /// <summary>
        /// Coroutine that reaches the callback at the end whether the device is offline, the query
        /// start throws, or the merge runs.
        /// </summary>
        public static IEnumerator DownloadScoreDataCR(Action callback)
        {
            LoadItemsFromDevice();
            yield return null;

            // Connected is only read after the first check completes; until then the coroutine
            // keeps yielding.
            while (!ConnectionChecker.FirstTimeChecked)
                yield return null;

            if (ConnectionChecker.Connected)
            {
                // Set by the query callback or by the catch block; the loop below waits until one
                // of them is set.
                bool canContinue = false;
                bool errorOccured = false;

                try
                {
                    LoadItemsFromDB(
                        GlobalEx.player.ObjectId,
                        (res) =>
                        {
                            // DbList.Items becomes the per-name dictionary built by
                            // LoadItemsFromDB.
                            DbList.Items = res;
                            canContinue = true;
                        }
                    );
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    errorOccured = true;
                }

                while (!canContinue && !errorOccured)
                    yield return null;

                if (!errorOccured)
                {
                    // For local names the server also has, the higher value wins. For example,
                    // local 120 against server 150 becomes 150 with Uploaded true and the server
                    // league and time. Local 200 against server 150 keeps 200 and marks the item
                    // for upload. Equal values take the server time.
                    foreach (string key in Current.Items.Keys)
                    {
                        if (DbList.Items.ContainsKey(key))
                        {
                            var item = DbList.Items[key];
                            // The server objectId is adopted in every case, so a later
                            // SaveItemsToDB sends that id in its record.
                            Current.Items[key].ObjectId = item.ObjectId;
                            if (Current.Items[key].Value < item.Value)
                            {
                                Current.Items[key].Value = item.Value;
                                Current.Items[key].Saved = false;
                                Current.Items[key].Uploaded = true;
                                Current.Items[key].League = item.League;
                                Current.Items[key].CreatedAt = item.CreatedAt;
                            }
                            else if (Current.Items[key].Value > item.Value)
                            {
                                Current.Items[key].Uploaded = false;
                                // MinValue keeps this item out of the expiry filter below, which
                                // only removes items whose CreatedAt is above MinValue.
                                Current.Items[key].CreatedAt = DateTime.MinValue;
                            }
                            else
                            {
                                Current.Items[key].CreatedAt = item.CreatedAt;
                                Current.Items[key].Saved = false;
                            }
                        }
                        else
                        {
                            // Names the server does not have stay local and are flagged for the
                            // next upload.
                            Current.Items[key].Uploaded = false;
                            Current.Items[key].Saved = true;
                        }

                        Current.Items[key].Downloaded = true;
                    }

                    foreach (string key in DbList.Items.Keys)
                    {
                        // Server-only names are added locally as uploaded and downloaded items.
                        if (!Current.Items.ContainsKey(key))
                        {
                            var item = DbList.Items[key];
                            Current.Items[key] = new Objects.ScoreItem()
                            {
                                ObjectId = item.ObjectId,
                                Name = item.Name,
                                Value = item.Value,
                                League = item.League,
                                Uploaded = true,
                                Saved = false,
                                Downloaded = true,
                                CreatedAt = item.CreatedAt
                            };
                        }
                    }

                    //clearing old events
                    DbList.Items.Clear();
                    // Collects event items whose CreatedAt lies at or before the internet time
                    // minus event_scores_lifetime days. With 31, an event created 40 days ago is
                    // removed and one created 10 days ago stays; MinValue and MaxValue times are
                    // never removed. The keys are gathered into a list first because DeleteKey
                    // changes Current.Items.
                    List<string> oldItems = Current.Items.Keys.Where(
                        (key) =>
                        {
                            return Current.Items[key].IsEvent &&
                                Current.Items[key].CreatedAt > DateTime.MinValue &&
                                Current.Items[key].CreatedAt < DateTime.MaxValue &&
                                Current.Items[key].CreatedAt <= InternetTime.UTCNow.AddDays(-event_scores_lifetime);
                        }
                    ).ToList();

                    foreach(string key in Current.Items.Keys)
                        Logger.LogInfo("scoreprefs Item " + Current.Items[key].Name + " " + Current.Items[key].CreatedAt);
                    
                    for (int i = 0; i < oldItems.Count; i++)
                    {
                        if (Current.HasKey(oldItems[i]))
                        {
                            Logger.LogInfo("removing " + oldItems[i] + " " + Current.Items[oldItems[i]].CreatedAt);
                            Current.DeleteKey(oldItems[i]);
                        }
                    }

                    // Saved only after a successful query; offline or failed runs leave the device
                    // copy exactly as loaded.
                    SaveItemsOnDevice();
                }
            }

            callback();
        }

        /// <summary>
        /// Creates a new list first if Current was set to null, so Current is non-null after this
        /// call.
        /// </summary>
        public static void ClearAllItems()
        {
            if (Current == null)
                Current = new Objects.ScoreList(false);

            Current.ClearAllItems();
        }

        public static void SaveItemsOnDevice()
        {
            Current.SaveItemsOnDevice(false);
        }

        public static bool LoadItemsFromDevice(bool downloaded = false)
        {
            return Current.LoadItemsFromDevice(downloaded);
        }
        
        /// <summary>
        /// Coroutine that first reports positive campaign and survival scores to the social
        /// services. If a player object ID is known, it then starts a database save for every item
        /// not marked uploaded and yields until each started save has reported back. Uploading
        /// stays true for the whole run.
        /// </summary>
        public static IEnumerator SaveItemsToDB()
        {
            Uploading = true;

            if (GetInt(ScoreTypes.Campaign, 0) > 0)
            {
                // The social wrapper gets a score only when it reports logged in and not logged
                // out; facebook is sent the campaign score alone.
                if (!GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn)
                    GlobalEx.socialWrapper.SendScore(ScoreTypes.Campaign.ToString(), GetInt(ScoreTypes.Campaign, 0).ToString());

                if (GlobalEx.facebook != null && GlobalEx.facebook.IsLoggedIn)
                    GlobalEx.facebook.SendScore(GetInt(ScoreTypes.Campaign, 0).ToString());
            }

            if (GetInt(ScoreTypes.Survival, 0) > 0)
            {
                if (!GlobalEx.socialWrapper.IsLoggedOut && GlobalEx.socialWrapper.IsLoggedIn)
                    GlobalEx.socialWrapper.SendScore(ScoreTypes.Survival.ToString(), GetInt(ScoreTypes.Survival, 0).ToString());
            }

            // When Current has no player object ID, the global player's ID is adopted and the list
            // saved with it before any record is built.
            if (!string.IsNullOrEmpty(PlayerObjectId) ||
                (GlobalEx.player != null && !string.IsNullOrEmpty(GlobalEx.player.ObjectId)))
            {
                if(string.IsNullOrEmpty(PlayerObjectId))
                {
                    PlayerObjectId = GlobalEx.player.ObjectId;
                    Current.SaveItemsOnDevice(false);
                }

                // Number of saves still outstanding: it is incremented for each started save and
                // decremented by that save's callback or by the catch block. The wait below ends
                // once it returns to zero.
                int counter = 0;
                foreach (string key in Current.Items.Keys)
                {
                    if (!Current.Items[key].Uploaded)
                    {
                        counter++;

                        var dbObject = new Objects.DBObject();
                        dbObject["objectId"] = Current.Items[key].ObjectId;
                        // CreateWithoutData builds a reference to the player row from its ID
                        // alone, without fetching that row.
                        dbObject["playerInfo"] = ParseObject.CreateWithoutData("PlayerInfo_Android", PlayerObjectId); 
                        dbObject["score_value"] = Current.Items[key].Value;

                        // Campaign and survival items store their own name as score_type. Any
                        // other name is stored as an Events record carrying the name as event_id
                        // plus its league, which is the mapping LoadItemsFromDB reverses.
                        if (Current.Items[key].Name == ScoreTypes.Campaign.ToString())
                            dbObject["score_type"] = ScoreTypes.Campaign.ToString();
                        else if (Current.Items[key].Name == ScoreTypes.Survival.ToString())
                            dbObject["score_type"] = ScoreTypes.Survival.ToString();
                        else
                        {
                            //events
                            dbObject["score_type"] = ScoreTypes.Events.ToString();
                            dbObject["event_id"] = Current.Items[key].Name;
                            dbObject["league"] = Current.Items[key].League;
                        }

                        try
                        {
                            Current.Items[key].SaveToDB(
                                dbObject,
                                () =>
                                {
                                    counter--;
                                }
                            );
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                            Logger.LogInfo("ScorePrefs SaveItemsToDB end with Exception");
                            counter--;
                        }
                    }
                }

                // Yields at least one frame even when no save was started, then waits while any
                // save is outstanding.
                yield return null;
                while (counter > 0)
                    yield return null;
            }
            else 
                yield return null;
            
            Uploading = false;
        }

        #endregion

        public static void LoadItemsFromDB(string player_object_id, Action<Dictionary<string, ScoreItem>> callback)
        {
            // Also sets PlayerObjectId on Current as a side effect, before the queries are built.
            PlayerObjectId = player_object_id;
            Dictionary<string, ScoreItem> items = new Dictionary<string, ScoreItem>();

            // Event records are limited to those created within event_scores_lifetime days of the
            // internet time.
            var events = ParseObject.GetQuery("GameScore_Android")
                .WhereEqualTo("playerInfo", ParseObject.CreateWithoutData("PlayerInfo_Android", PlayerObjectId))
                .WhereEqualTo("score_type", ScoreTypes.Events.ToString())
                .WhereGreaterThan("createdAt", InternetTime.UTCNow.AddDays(-event_scores_lifetime));

            // Records of every other score_type are fetched regardless of age.
            var campaignSurvival = ParseObject.GetQuery("GameScore_Android")
                .WhereEqualTo("playerInfo", ParseObject.CreateWithoutData("PlayerInfo_Android", PlayerObjectId))
                .WhereNotEqualTo("score_type", ScoreTypes.Events.ToString());

            // Or merges both filters into one query, so the callback receives events and non-event
            // records together.
            var query = ParseObject.GetQuery("GameScore_Android").Or(events, campaignSurvival);
            ParseDBAdapter.GetAllDBObjectsWithDbTimes(
                query,
                (dbObjects) =>
                {
                    // Records come newest first, so the first record of a name is kept. For each
                    // name the result has the highest value of all its records, with the ObjectId,
                    // league and creation time of the newest one.
                    foreach (var dbo in dbObjects.OrderByDescending(dbo => dbo.ContainsKey("createdAt") ? dbo["createdAt"] : DateTime.MinValue))
                    {
                        // A record that fails to parse, such as one with a non-numeric score_value
                        // or a missing key, is logged and skipped while the rest are still
                        // processed.
                        try
                        {
                            ScoreItem item = new ScoreItem()
                            {
                                ObjectId = dbo["objectId"].ToString(),
                                Value = int.Parse(dbo["score_value"].ToString()),
                                Downloaded = true,
                                Uploaded = true
                            };

                            if (dbo.ContainsKey("league"))
                                item.League = int.Parse(dbo["league"].ToString());
                            if (dbo.ContainsKey("createdAt"))
                                item.CreatedAt = DateTime.Parse(dbo["createdAt"].ToString());

                            // Records whose score_type is none of the three known types are
                            // dropped by the continue.
                            if (dbo["score_type"].ToString() == ScoreTypes.Campaign.ToString())
                                item.Name = ScoreTypes.Campaign.ToString();
                            else if (dbo["score_type"].ToString() == ScoreTypes.Survival.ToString())
                                item.Name = ScoreTypes.Survival.ToString();
                            else if (dbo["score_type"].ToString() == ScoreTypes.Events.ToString())
                                item.Name = dbo["event_id"].ToString();
                            else
                                continue;

                            // An older record only raises the kept one's value.
                            if (items.ContainsKey(item.Name) && items[item.Name] != null)
                            {
                                items[item.Name].Value = Math.Max(items[item.Name].Value, item.Value);
                                continue;
                            }

                            items[item.Name] = item;
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                        }
                    }

                    // Reached after the loop even when no record parsed, in which case the
                    // dictionary is empty.
                    callback(items);
                },
                2
            );
        }
    }
}
