/*
 * Keeps a static list of keyed game-data items, downloads them from Parse tables when the server
 * version is newer than the one stored on the device, and caches them in ObscuredPrefs. The
 * coroutine runs the update: it waits for the connection check, fetches the server version and
 * compares it with the stored one. If the server is newer, or a reload is forced, it gathers items
 * from four tables, writes them to prefs, records the new version and raises GameDataUpdated.
 * Readers look items up by key and convert their "value" entry to float or int, with a default as
 * fallback.
 */
using Parse;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using CodeStage.AntiCheat.ObscuredTypes;

namespace VelvoNia.Wrappers
{
    public class GameDataWrapper
    {
        /// <summary>
        /// Raised by OnGameDataUpdated only after a download that produced at least one item, not
        /// when the cached version is already current.
        /// </summary>
        public static event DataLoadedEventHandler GameDataUpdated;

        /// <summary>
        /// True while CheckVersionAndUpdateCR runs, including the time it waits for the connection
        /// check and the server replies.
        /// </summary>
        public static bool DataLoading = false;
        /// <summary>
        /// Set to true when the server version is not newer, or when a download yields items. It is
        /// cleared at the start of a download and left unchanged when there is no connection.
        /// </summary>
        public static bool DataDownloaded = false;

        /// <summary>
        /// Null until something loads it, and set to null while a download is in progress, so
        /// GetItem returns null during that window.
        /// </summary>
        public static List<GameDataItem> Items;

        /// <summary>
        /// Prefs key holding the JSON-encoded cache of all items, mapping each Key to its Values
        /// dictionary.
        /// </summary>
        private static string s_GameDataLocalData = "AA2.GameData_2016_04_17";
        /// <summary>
        /// Prefs key holding the version string that matches the cached items. It is written after
        /// each successful download.
        /// </summary>
        private static string s_GameDataLocalVersion = "AA2.Version_2016_04_17";

        #region Public methods
        /// <summary>
        /// Gets Item with given key from SGameData;
        /// </summary>
        /// <param name="item_key">Key in the SGameData object</param>
        /// <returns>Returns returned SGameData item or null</returns>
        public static GameDataItem GetItem(string item_key)
        {
            if (Items != null)
            {
                // Returns the first match, so with duplicate keys the earlier item in the list
                // wins.
                return Items.FirstOrDefault(it => it.Key == item_key);
            }
            else
                return null;
        }

        public static float DeserializeKey(string _key, float _default_value)
        {
            float value = _default_value;
            GameDataItem item = GetItem(_key);

            try
            {
                if (item != null)
                {
                    // The unboxing cast succeeds only if the stored object is a boxed double. Any
                    // other boxed type, or a missing "value" entry, throws and falls through to
                    // the default.
                    double d_value = (double)item.Values["value"];
                    value = (float)d_value;
                }
                return value;
            }
            catch (Exception e)
            {
                return _default_value;
            }
        }

        public static int DeserializeKey(string _key, int _default_value)
        {
            int value = _default_value;
            GameDataItem item = GetItem(_key);

            try
            {
                if (item != null)
                {
                    double d_value = (double)item.Values["value"];
                    // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                    value = (int)d_value;
                }
                return value;
            }
            catch (Exception e)
            {
                return _default_value;
            }
        }

        public static GameDataItem CreateGameDataItem(string key, object value)
        {
            GameDataItem newItem = new GameDataItem();
            newItem.Key = key;
            newItem.Values = new Dictionary<string, object>();
            // Stores the value under "value", the same entry that both DeserializeKey overloads
            // read.
            newItem.Values["value"] = value;
            return newItem;
        }
        #endregion

        public static IEnumerator CheckVersionAndUpdateCR(bool force_reload)
        {
            DataLoading = true;
            string deviceVersion = GetVersionFromDevice();
            // Waits one frame at a time until the connection state is known, so the Connected
            // check below is reliable.
            while (!ConnectionChecker.FirstTimeChecked)
                yield return null;

            string serverVersion = string.Empty;

            if (ConnectionChecker.Connected)
            {
                bool canContinue = false;
                GetVersionFromDB((version) =>
                {
                    serverVersion = version;
                    canContinue = true;
                });
                // GetVersionFromDB reports through a callback, so the coroutine polls this flag
                // each frame until the reply arrives.
                while (!canContinue)
                    yield return null;
                // CompareVersions returns true when the device version is lower. For example, a
                // first launch with nothing cached compares "0.0.0" with the server fallback
                // "1.0.0"; at part 0, 0 < 1 gives true, so a download starts.
                if (CompareVersions(deviceVersion, serverVersion) || force_reload)
                {
                    DataDownloaded = false;
                    Items = null;
                    canContinue = false;

                    bool errorOccured = false;
                    List<GameDataItem> itemsList = new List<GameDataItem>();

                    try
                    {
                        LoadItemsFromDB((list) =>
                        {
                            // Fetching Items from Server
                            itemsList = list;

                            canContinue = true;
                        });
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                        errorOccured = true;
                    }

                    // The try only covers the synchronous part of the call. If a query callback
                    // never runs, canContinue stays false and this loop keeps waiting.
                    while (!canContinue && !errorOccured)
                        yield return null;

                    if (!errorOccured)
                    {
                        SaveItemsOnDevice(itemsList);
                        Items = itemsList;

                        // The server version is stored even when the downloaded list is empty, so
                        // the next run sees no newer version and skips the download.
                        ObscuredPrefs.SetString(s_GameDataLocalVersion, serverVersion);
                        if (Items != null && Items.Count > 0)
                        {
                            DataDownloaded = true;
                            OnGameDataUpdated();
                        }
                    }
                }
                else
                    DataDownloaded = true;
            }

            DataLoading = false;
        }

        public static string GetVersionFromDevice()
        {
            ObscuredString local_version = ObscuredPrefs.GetString(s_GameDataLocalVersion);
            Logger.LogInfo("local version: " + local_version);

            // An empty prefs entry becomes "0.0.0", which compares lower than any version that has
            // a nonzero part.
            if (string.IsNullOrEmpty(local_version))
                local_version = "0.0.0";

            return local_version;
        }

        public static void GetVersionFromDB(Action<string> callback)
        {
            // Takes the row with the latest validFrom that is not in the future, so a version can
            // be scheduled ahead of time.
            ParseQuery<ParseObject> query = ParseObject.GetQuery("Version_Android").
                                                        WhereLessThanOrEqualTo("validFrom", DateTime.Now).
                                                        OrderByDescending("validFrom");  
            ParseDBAdapter.GetDBObject(query, (dbObject) =>
            {
                // A missing row or a missing "version" field both yield "1.0.0", which is still
                // newer than the device default "0.0.0".
                if (dbObject == null)
                    callback("1.0.0");
                else if (dbObject.ContainsKey("version"))
                    callback(dbObject["version"].ToString());
                else
                    callback("1.0.0");
            });
        }

        public static bool CompareVersions(string lower, string higher)
        {
            if (string.IsNullOrEmpty(lower) || string.IsNullOrEmpty(higher))
                return false;

            // Only as many parts as lower has are compared. "1.2" against "1.2.5" returns false,
            // because the extra part in higher is never read.
            string[] low = lower.Split('.');
            string[] high = higher.Split('.');
            try
            {
                for (int i = 0; i < low.Length; i++)
                {
                    // Parts are compared as integers, so "1.10" is newer than "1.9" (10 > 9),
                    // unlike a string comparison.
                    if (int.Parse(low[i]) < int.Parse(high[i]))
                        return true;
                    else if (int.Parse(low[i]) > int.Parse(high[i]))
                        return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                // A part that is not a number, or a lower with more parts than higher (which
                // causes an out-of-range index), ends up here, and the method returns true, which
                // triggers a download.
                return true;
            }
            return false;
        }

        public static void SaveItemsOnDevice(List<GameDataItem> _items)
        {
            // A null list clears the cache. LoadItemsFromDevice then treats the empty string as
            // "no cached data".
            if (_items == null)
                ObscuredPrefs.SetString(s_GameDataLocalData, string.Empty);
            else
            {
                Dictionary<string, object> list = new Dictionary<string, object>();
                foreach (GameDataItem item in _items)
                    list[item.Key] = item.Values;
                string serializedList = LanvoraJSON.jsonEncode(list);
                ObscuredPrefs.SetString(s_GameDataLocalData, serializedList);
            }
        }

        public static bool LoadItemsFromDevice()
        {
            ObscuredString serializedList = ObscuredPrefs.GetString(s_GameDataLocalData);
            if (string.IsNullOrEmpty(serializedList))
            {
                // Items is set to an empty list, not left null, so GetItem returns null instead of
                // skipping the lookup. The false result tells the caller nothing was cached.
                Items = new List<GameDataItem>();
                return false;
            }
            Dictionary<string, object> list = (Dictionary<string, object>)LanvoraJSON.jsonDecode(serializedList.ToString());
            List<GameDataItem> result = new List<GameDataItem>();
            foreach (string key in list.Keys)
            {
                GameDataItem item = new GameDataItem();
                item.Key = key;
                // Each value must decode as a JSON object, since the cast requires a dictionary.
                // This matches the shape that SaveItemsOnDevice writes.
                item.Values = (Dictionary<string, object>)list[key];
                result.Add(item);
            }
            Items = result;
            return true;
        }

        public static void SaveItem(string tableName, GameDataItem item)
        {
            var query = ParseObject.GetQuery(tableName)
                                   .WhereEqualTo("Key", item.Key);
            // Upserts by Key: when no row matches, a new row is inserted, otherwise the found
            // row's Order and Value are overwritten. The insert and update results are ignored.
            ParseDBAdapter.GetDBObject(query, (result) =>
            {
                // Values are stored as one JSON string in the "Value" column, the same format that
                // LoadItemsFromDB decodes.
                string encodedValues = LanvoraJSON.jsonEncode(item.Values);
                if (result == null)
                {
                    DBObject dbItem = new DBObject();
                    dbItem.Add("Key", item.Key);
                    dbItem.Add("Order", item.Order);
                    dbItem.Add("Value", encodedValues);
                    ParseDBAdapter.InsertDBObject(tableName, dbItem, (res) =>
                    {
                    });
                }
                else
                {
                    result["Order"] = item.Order;
                    result["Value"] = encodedValues;
                    ParseDBAdapter.UpdateDBObject(tableName, result, (res) =>
                    {
                    });
                }
            });
        }


        public static void LoadItemsFromDB(Action<List<GameDataItem>> callback)
        {
            // GameData items for background
            ParseQuery<ParseObject> missionsQuery = ParseObject.GetQuery("Missions_Android");
            ParseQuery<ParseObject> shopItemsQuery = ParseObject.GetQuery("Shop_Android");
            ParseQuery<ParseObject> airplanesQuery = ParseObject.GetQuery("Airplanes_Android");
            ParseQuery<ParseObject> playerInventory = ParseObject.GetQuery("PlayerInventory_Android");

            List<GameDataItem> result = new List<GameDataItem>();
            // Shared countdown for the four queries below. Each completion decrements it, and the
            // one that reaches zero hands the combined list to the caller.
            int count = 4;

            ParseDBAdapter.GetAllDBObjects(missionsQuery, (dbObjects) =>
            {
                List<GameDataItem> items = new List<GameDataItem>();
                foreach (DBObject obj in dbObjects)
                {
                    GameDataItem item = new GameDataItem();
                    item.Key = obj["Key"].ToString();
                    item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode(obj["Value"].ToString());
                    items.Add(item);
                }

                // Items are appended in the order the queries complete, so the final list order
                // can vary between runs.
                result.AddRange(items);
                // With four queries, callback runs once, after the fourth completion, when the
                // count goes from 1 to 0.
                if(--count == 0)
                    callback(result);
            });

            ParseDBAdapter.GetAllDBObjects(shopItemsQuery, (dbObjects) =>
            {
                List<GameDataItem> items = new List<GameDataItem>();
                foreach (DBObject obj in dbObjects)
                {
                    GameDataItem item = new GameDataItem();
                    item.Key = obj["Key"].ToString();
                    item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode(obj["Value"].ToString());
                    items.Add(item);
                }

                result.AddRange(items);
                if (--count == 0)
                    callback(result);
            });

            ParseDBAdapter.GetAllDBObjects(airplanesQuery, (dbObjects) =>
            {
                List<GameDataItem> items = new List<GameDataItem>();
                foreach (DBObject obj in dbObjects)
                {
                    GameDataItem item = new GameDataItem();
                    item.Key = obj["Key"].ToString();
                    item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode(obj["Value"].ToString());
                    items.Add(item);
                }

                result.AddRange(items);
                if (--count == 0)
                    callback(result);
            });

            ParseDBAdapter.GetAllDBObjects(playerInventory, (dbObjects) =>
            {
                List<GameDataItem> items = new List<GameDataItem>();
                foreach (DBObject obj in dbObjects)
                {
                    GameDataItem item = new GameDataItem();
                    item.Key = obj["Key"].ToString();
                    item.Values = (Dictionary<string, object>)LanvoraJSON.jsonDecode(obj["Value"].ToString());
                    items.Add(item);
                }

                result.AddRange(items);
                if (--count == 0)
                    callback(result);
            });
        }

        #region Event Handling
        private static void OnGameDataUpdated()
        {
            Logger.LogInfo("OnGameDataUpdated event fired");
            // Copying the event into a local before the null check means a handler removed between
            // the check and the call cannot cause a null invocation.
            DataLoadedEventHandler handler = GameDataUpdated;
            if (handler != null)
            {
                handler();
            }
        }
        #endregion
    }
}
