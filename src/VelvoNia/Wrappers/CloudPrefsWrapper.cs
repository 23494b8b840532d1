/*
 * A static facade over CloudList objects that hold the player's cloud-synced preferences. Current
 * is the live list, read and written through the Get and Set pass-throughs. DbList receives the
 * server copy during a download, and Unsaved keeps per-player backups persisted in ObscuredPrefs.
 * DownloadCloudDataCR loads the device copy, waits for connectivity and player data, and fetches
 * the server copy. It then either adopts server values and version or, when a newer server version
 * meets local changes, calls MergeData, which keeps the larger numeric value per key. The backup
 * lists load lazily from the device on first use.
 */
using VelvoNia.Helpers;
using VelvoNia.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Text;

namespace VelvoNia.Wrappers
{
    public class CloudPrefsWrapper
    {
        /// <summary>
        /// Raised only through OnCloudDataReloaded, which ReplaceData calls. DownloadCloudDataCR
        /// reports its outcome through its callback instead.
        /// </summary>
        public static event DataLoadedEventHandler CloudDataReloaded;

        /// <summary>
        /// These properties forward to Current, so after ReplaceData reassigns Current they refer
        /// to the new list.
        /// </summary>
        public static string PlayerId
        {
            get { return Current.PlayerId; }
            set { Current.PlayerId = value; }
        }
        public static string ObjectId
        {
            get { return Current.ObjectId; }
            set { Current.ObjectId = value; }
        }
        public static int Version
        {
            get { return Current.Version; }
            set { Current.Version = value; }
        }


        /// <summary>
        /// The ids of players that have a backup. Only the keys matter, since every value is an
        /// empty string. The whole dictionary is JSON-encoded under UnsavedLabel so the set
        /// survives restarts, and Unsaved holds the matching CloudList per id.
        /// </summary>
        private static Dictionary<string, string> unsavedList = new Dictionary<string,string>();
        private static string UnsavedLabel = "CloudUnsaved";
        public static Dictionary<string, CloudList> Unsaved = new Dictionary<string, CloudList>();
        /// <summary>
        /// Guards the lazy load. Each public method that touches backups loads from the device
        /// first, so ids already on disk are kept when unsavedList is rewritten.
        /// </summary>
        private static bool unsavedLoaded = false;

        /// <summary>
        /// Create backup for downloaded key-value pairs before overriding it. 
        /// If logout before uploading new values to DB.
        /// </summary>
        public static void BackupData()
        {
            if (!unsavedLoaded)
            {
                LoadUnsavedItems();
            }
            // Any existing backup for the logged-in player is cleared and replaced by a fresh
            // snapshot, so GlobalEx.player must be set.
            if (Unsaved.ContainsKey(GlobalEx.player.ID))
            {
                Unsaved[GlobalEx.player.ID].ClearAllItems();
            }
            
            Unsaved[GlobalEx.player.ID] = new CloudList(GlobalEx.player.ID);
            foreach (var key in CloudPrefsWrapper.Current.Items.Keys)
            {
                    // Copies each item field by field, with Saved set to false, so the backup
                    // holds new CloudItem objects rather than the ones in Current.
                    Unsaved[GlobalEx.player.ID].Items[key] = new CloudItem()
                    {
                        Name = key,
                        Value = CloudPrefsWrapper.Current.Items[key].Value,
                        ValueType = CloudPrefsWrapper.Current.Items[key].ValueType,
                        Downloaded = CloudPrefsWrapper.Current.Items[key].Downloaded,
                        Uploaded = CloudPrefsWrapper.Current.Items[key].Uploaded,
                        Saved = false
                    };
            }

            Unsaved[GlobalEx.player.ID].PlayerId = PlayerId;
            // The snapshot is written to the device first. The player's id is then added to the
            // index and the index is persisted.
            Unsaved[GlobalEx.player.ID].SaveItemsOnDevice(false);
            Unsaved[GlobalEx.player.ID].LoadedFromDevice = true;
            
            unsavedList[GlobalEx.player.ID] = string.Empty;
            ObscuredPrefs.SetString(UnsavedLabel, LanvoraJSON.jsonEncode(unsavedList));
        }

        /// <summary>
        /// Replace data
        /// </summary>
        /// <param name="cloudList"></param>
        public static void ReplaceData(CloudList cloudList)
        {
            // Order matters: it wipes the old list's items, swaps in the new list, marks it loaded
            // and auto-saving, clears Uploading and persists it. Only then does it fire the reload
            // event, so listeners read the new data.
            ClearAllItems();
            CloudPrefsWrapper.Current = cloudList;
            CloudPrefsWrapper.Current.LoadedFromDevice = true;
            CloudPrefsWrapper.Current.AutoSaveOnDevice = true;
            CloudPrefsWrapper.Uploading = false;
            CloudPrefsWrapper.SaveItemsOnDevice();
            CloudPrefsWrapper.OnCloudDataReloaded();
        }


        /// <summary>
        /// Example: backups A (changed, not uploading), B (unchanged, not uploading) and C
        /// (uploading). The method returns [A], deletes B, and keeps and logs C.
        /// </summary>
        public static List<CloudList> GetPendingChanges()
        {
            if (!unsavedLoaded)
            {
                LoadUnsavedItems();
            }
            var newData = new List<CloudList>();

            // Takes a copy of the keys because DeleteUnsavedList removes entries from Unsaved
            // inside the loop, and changing a Dictionary while enumerating it throws.
            List<string> keys = Unsaved.Keys.ToList();
 
            foreach (var key in keys)
            {
                if (!Unsaved[key].Uploading
                    && Unsaved[key].LocalDataChanged)
                {
                    Logger.LogInfo("CloudPrefsWrapper saving pending changes to db");
                    newData.Add(Unsaved[key]);
                }
                else if (!Unsaved[key].Uploading
                    && !Unsaved[key].LocalDataChanged)
                {
                    Logger.LogInfo("CloudPrefsWrapper deleting pending changes to db");
                    DeleteUnsavedList(key);
                }
                else
                {
                    Logger.LogInfo("ScorePrefs Uploading " + Unsaved[key].Uploading);
                    Logger.LogInfo("ScorePrefs LocalDataChanged " + Unsaved[key].LocalDataChanged);
                }
            }

            return newData;
        }

        private static void LoadUnsavedItems()
        {
            // Defaults to an empty string when nothing is stored. If parsing yields null, no
            // backups load, but the loaded flag is still set, so the load is not retried.
            string unsavedItemsJSON_enc = ObscuredPrefs.GetString(UnsavedLabel, string.Empty);
            var unsavedItems = LanvoraJSON.dictionaryFromJson(unsavedItemsJSON_enc);
            if (unsavedItems != null)
            {
                foreach (var key in unsavedItems.Keys)
                {
                    // Each listed id gets its own CloudList, filled from the device with
                    // downloaded set to false.
                    unsavedList[key] = string.Empty;
                    Unsaved[key] = new CloudList(key);
                    Unsaved[key].LoadItemsFromDevice(false);            
                } 
            }

            unsavedLoaded = true;
        }

        public static void DeleteUnsavedList(string key)
        {
            if (!unsavedLoaded)
            {
                LoadUnsavedItems();
            }
            // Removal from the index is persisted at once, and the list's items are cleared before
            // the list is dropped.
            if (unsavedList.ContainsKey(key))
            {
                unsavedList.Remove(key);
                ObscuredPrefs.SetString(UnsavedLabel, LanvoraJSON.jsonEncode(unsavedList));
            }
            if (Unsaved.ContainsKey(key))
            {
                Unsaved[key].ClearAllItems();
                Unsaved.Remove(key);
            }
        }

        public static void OnCloudDataReloaded()
        {
            Logger.LogInfo("CloudPrefs CloudDataReloaded event fired");

            // Copies the delegate to a local before the null check, so a handler removed between
            // the check and the call cannot leave it null.
            DataLoadedEventHandler handler = CloudDataReloaded;
            if (handler != null)
            {
                handler();
            }
        }

        /// <summary>
        /// These flags and the Get, Set and Clear methods below all forward to whatever list
        /// Current holds at call time.
        /// </summary>
        public static bool Downloaded
        {
            get
            { return CloudPrefsWrapper.Current.Downloaded; }
            set
            { CloudPrefsWrapper.Current.Downloaded = value; }
        }

        public static bool Uploaded
        {
            get
            { return CloudPrefsWrapper.Current.Uploaded; }
            set
            { CloudPrefsWrapper.Current.Uploaded = value; }
        }

        public static bool LoadedFromDevice
        {
            get
            { return CloudPrefsWrapper.Current.LoadedFromDevice; }
            set
            { CloudPrefsWrapper.Current.LoadedFromDevice = value; }
        }

        public static bool Uploading
        {
            get
            { return CloudPrefsWrapper.Current.Uploading; }
            set
            { CloudPrefsWrapper.Current.Uploading = value; }
        }

        public static bool LocalDataChanged
        {
            get { return CloudPrefsWrapper.Current.LocalDataChanged; }
        }

        public static bool LocalDataDownloaded
        {
            get { return CloudPrefsWrapper.Current.LocalDataDownloaded; }
        }
        public static bool LocalDataSaved
        {
            get { return CloudPrefsWrapper.Current.LocalDataSaved; }
        }

        public static bool HasKey(string itemKey)
        {
            return CloudPrefsWrapper.Current.HasKey(itemKey);
        }

        public static void DeleteKey(string itemKey)
        {
            CloudPrefsWrapper.Current.DeleteKey(itemKey);
        }

        /// <summary>
        /// The overloads without a default fall back to 0, 0, an empty string or false.
        /// </summary>
        public static int GetInt(string itemKey)
        {
            return Current.GetInt(itemKey, 0);
        }
        public static int GetInt(string itemKey, int defaultValue)
        {
            return Current.GetInt(itemKey, defaultValue);
        }

        public static float GetFloat(string itemKey)
        {
            return Current.GetFloat(itemKey, 0);
        }
        public static float GetFloat(string itemKey, float defaultValue)
        {
            return Current.GetFloat(itemKey, defaultValue);
        }

        public static string GetString(string itemKey)
        {
            return Current.GetString(itemKey, string.Empty);
        }

        public static string GetString(string itemKey, string defaultValue)
        {
            return Current.GetString(itemKey, defaultValue);
        }

        public static bool GetBool(string itemKey)
        {
            return Current.GetBool(itemKey, false);
        }

        public static bool GetBool(string itemKey, bool defaultValue)
        {
            return Current.GetBool(itemKey, defaultValue);
        }

        public static void SetInt(string itemKey, int value)
        {
            Current.SetInt(itemKey, value);
        }

        public static void SetFloat(string itemKey, float value)
        {
            Current.SetFloat(itemKey, value);
        }

        public static void SetString(string itemKey, string value)
        {
            Current.SetString(itemKey, value);
        }

        public static void SetBool(string itemKey, bool value)
        {
            Current.SetBool(itemKey, value);
        }

        public static void ClearAllItems()
        {
            Current.ClearAllItems();
        }

        public static void ClearFromDevice()
        {
            CloudPrefsWrapper.Current.ClearFromDevice();
        }

        public static void SaveItemsOnDevice()
        {
            CloudPrefsWrapper.Current.SaveItemsOnDevice(false);

        }

        public static bool LoadItemsFromDevice(bool downloaded = false)
        {
            return CloudPrefsWrapper.Current.LoadItemsFromDevice(downloaded);

        }

        public static void LoadItemsFromDB(string player_id, Action<Dictionary<string, CloudItem>> callback)
        {
            CloudPrefsWrapper.Current.LoadItemsFromDB(player_id, callback);
        }
        

        /// <summary>
        /// DbList.Items is overwritten by each download and cleared after a download without a
        /// conflict.
        /// </summary>
        public static CloudList Current = new CloudList(false);
        public static CloudList DbList = new CloudList(true);

        public static IEnumerator DownloadCloudDataCR(Action<bool> callback)
        {
            // Loads the device copy first, so local values are available while the coroutine
            // waits.
            LoadItemsFromDevice(false);
            yield return null;

            // Yields frame by frame, with no time limit, until connection checking has run once
            // and SocialEx reports the player data prepared.
            while (!ConnectionChecker.FirstTimeChecked)
            {
                yield return null;
            }
            while (SocialEx.Instance == null || !SocialEx.Instance.PlayerDataPrepared)
            {
                yield return null;
            }

            //clone collected Items to findout whether any new data was added while silent merging proccess
            string original = SerializeAsStringList(Current);

            // When offline, only device data is used, and the callback still compares against the
            // snapshot.
            if (ConnectionChecker.Connected)
            {
                bool canContinue = false;
                bool errorOccured = false;
                try
                {
                    // Only an exception thrown while starting the request sets errorOccured.
                    // Otherwise the loop below yields until the callback sets canContinue.
                    LoadItemsFromDB(GlobalEx.player.ID, res =>
                    {
                        DbList.Items = res;
                        Logger.LogInfo("Downloaded CloudPrefs version " + DbList.Version + ": " +
                                    SerializeAsStringList(DbList));
                        canContinue = true;
                    });
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    errorOccured = true;
                }

                while (!canContinue && !errorOccured)
                {
                    yield return null;
                }

                if (!errorOccured)
                {
                    // There is no conflict when the local version is at least the server's, or
                    // when the server is newer but nothing changed locally.
                    if (!CheckVersionConflict())
                    {

                        int curVersion = CloudPrefsWrapper.Current.Version;
                        int dbVersion = CloudPrefsWrapper.DbList.Version;
                        // Example: local version 3 and server version 5 with no local changes.
                        // Current.Version becomes 5, and the loop treats keys missing on the
                        // server as deleted, because 5 > 3.
                        CloudPrefsWrapper.Current.Version = CloudPrefsWrapper.DbList.Version;

                        List<string> toDelete = new List<string>();

                        foreach (var key in Current.Items.Keys)
                        {
                            if (DbList.Items.ContainsKey(key))
                            {
                                CloudItem item = DbList.Items[key];
                                Current.Items[key].ObjectId = item.ObjectId;
                                // For keys on both sides the server ObjectId is always taken. The
                                // server value replaces the local one only for items already
                                // flagged Uploaded, and items not yet uploaded keep their local
                                // value.
                                if (Current.Items[key].Uploaded)
                                {
                                    Current.Items[key].Value = item.Value;
                                    Current.Items[key].Saved = false;
                                }
                            }
                            //There are some ToBeDeleted keys from previous update
                            else if (dbVersion > curVersion)
                            {
                                // The key exists only locally while the server is newer. It is
                                // collected here because Items cannot change while the foreach
                                // enumerates it.
                                toDelete.Add(key);
                            }
                            else
                            {
                                // The key exists only locally and the server is not newer, so it
                                // stays, marked as not uploaded and Saved.
                                Current.Items[key].Uploaded = false;
                                Current.Items[key].Saved = true;
                            }
                            
                            Current.Items[key].Downloaded = true;
                        }
                        foreach (var key in toDelete)
                        {
                            // Removes the key from device storage, Items and itemList, so none of
                            // the three keeps it.
                            Current.Items[key].DeleteFromDevice(string.Empty);
                            Current.Items.Remove(key);
                            Current.itemList.Remove(key);
                        }

                        //set new values that wasn't in this device db
                        foreach (var key in DbList.Items.Keys)
                        {
                            // Server-only keys are added as uploaded and downloaded, unless
                            // ShouldKeyBeDeleted flags them.
                            if (!Current.Items.ContainsKey(key) &&
                                !CloudItem.ShouldKeyBeDeleted(key))
                            {
                                CloudItem item = DbList.Items[key];
                                Current.Items[key] =
                                    new CloudItem()
                                    {
                                        Name = key,
                                        ValueType = item.ValueType,
                                        Value = item.Value,
                                        Uploaded = true,
                                        Downloaded = true,
                                        Saved = false
                                    };
                            }
                        }

                        // Emptied after copying, so the next download starts clean.
                        DbList.Items.Clear();

                        //save for future uses
                        CloudPrefsWrapper.SaveItemsOnDevice();
                    }
                    else
                    {
                        // A conflict means the server is newer and local data changed. DbList is
                        // not cleared on this path, and MergeData's return value is unused because
                        // the callback compares snapshots itself.
                        Logger.LogInfo("silent merge starts...");

                        //I order not to be override values uploaded from other device or manually,
                        //we assume that values in local device are the lastest ones, 
                        //and merge them with whatever are in the server. 
                        //usual method is to override values of server with local values

                        CloudPrefsWrapper.MergeData(CloudPrefsWrapper.DbList);

                        Logger.LogInfo("silent merge ends... dataChanged");
                    }
                }
            }

            // The callback gets true when the serialized Current differs from the snapshot taken
            // before fetching, whether the difference came from adoption, merge or other writes
            // made meanwhile.
            string final = SerializeAsStringList(Current);
            callback(final != original);
        }

        /// <summary>
        /// Builds a key-to-string map, with "null" for a missing item and "value == null" for a
        /// null Value, so the two cases compare differently. It is used for change detection and
        /// logging.
        /// </summary>
        private static string SerializeAsStringList(CloudList cloud)
        {
            Dictionary<string, string> vals = new Dictionary<string, string>();
            foreach (var item in cloud.Items.Keys)
            {
                if (cloud.Items[item] == null)
                {
                    vals[item] = "null";
                }
                else if (cloud.Items[item].Value == null)
                {
                    vals[item] = "value == null";
                }
                else
                {
                    vals[item] = cloud.Items[item].Value.ToString();
                }
            }
            return LanvoraJSON.jsonEncode(vals);
        }

        /// <summary>
        /// Example: local 4 and server 4 give false. Local 4 and server 6 give true with local
        /// changes and false without them.
        /// </summary>
        public static bool CheckVersionConflict()
        {
            if (CloudPrefsWrapper.Current.Version >= CloudPrefsWrapper.DbList.Version)
            {
                return false;
            }

            return CloudPrefsWrapper.LocalDataChanged;
        }

        //I order not to be override values uploaded from other device or manually,
        //we assume that values in local device are the lastest ones, 
        //and merge them with whatever are in the server. 
        //usual method is to override values of server with local values
        public static bool MergeData(CloudList serverData)
        {
            // The snapshot decides the return value. With null serverData nothing is touched, so
            // the comparison reports no change.
            string original = SerializeAsStringList(Current);
            
            Logger.LogInfo("cloud data merging starts ...");

            if (serverData == null)
            {
                Logger.LogInfo("cloud data merging ends ...");
                return original != SerializeAsStringList(Current);
            }

             // ObjectId is captured before the loop and written back after it, together with
             // PlayerId from the logged-in player.
             string objectID =  CloudPrefsWrapper.ObjectId;

            foreach (var key in serverData.Items.Keys)
            {
                //ignore these keys
                if (CloudItem.ShouldKeyBeDeleted(key))
                {
                    continue;
                }

                CloudItem serverDataItem = serverData.Items[key];

                // Uses the local item's type when the key exists locally, otherwise the server's.
                // Example: a local int and a server long take the long branch, which matches the
                // type on either side.
                string currType = serverDataItem.ValueType.ToString();
                if (Current.Items.ContainsKey(key))
                {
                    currType = Current.Items[key].ValueType.ToString();
                }

                if (currType == typeof(bool).ToString())
                {
                    // For bools the server value replaces any different local value.
                    if (CloudPrefsWrapper.GetBool(key) != serverData.GetBool(key))
                    {
                        CloudPrefsWrapper.SetBool(key, serverData.GetBool(key));
                    }
                }
                else if (serverDataItem.ValueType.ToString() == typeof(float).ToString()
                    || currType == typeof(float).ToString())
                {
                    // Floats and doubles keep the larger value, parsed from the server value's
                    // text. Example: local 12.5 with server "10" keeps 12.5, and with server "20"
                    // becomes 20.
                    if (CloudPrefsWrapper.GetFloat(key) < float.Parse(serverDataItem.Value.ToString()))
                    {
                        CloudPrefsWrapper.SetFloat(key, float.Parse(serverDataItem.Value.ToString()));
                    }
                }
                else if (serverDataItem.ValueType.ToString() == typeof(double).ToString()
                    || currType == typeof(double).ToString())
                {
                    if (CloudPrefsWrapper.GetFloat(key) < float.Parse(serverDataItem.Value.ToString()))
                    {
                        CloudPrefsWrapper.SetFloat(key, float.Parse(serverDataItem.Value.ToString()));
                    }
                }
                else if ((serverDataItem.ValueType.ToString() == typeof(long).ToString()
                    || currType == typeof(long).ToString())
                    && CloudPrefsWrapper.GetInt(key) < serverData.GetInt(key))
                {
                    // For ints and longs the larger value wins. When the local value is already
                    // equal or larger, the chain continues and such keys reach one of the log
                    // branches.
                    CloudPrefsWrapper.SetInt(key, serverData.GetInt(key));
                }
                else if (currType == typeof(int).ToString()
                    && CloudPrefsWrapper.GetInt(key) < serverData.GetInt(key))
                {
                    CloudPrefsWrapper.SetInt(key, serverData.GetInt(key));
                }
                else if (serverDataItem.ValueType.ToString() == typeof(string).ToString()
                    && serverData.GetString(key, "") != "")
                {
                    // Any non-empty server string overwrites the local one, and an empty server
                    // string leaves the local value.
                    CloudPrefsWrapper.SetString(key, serverData.GetString(key));
                }
                else if (Current.Items.ContainsKey(key))
                {
                    // Keys of any other type, or not replaced by the branches above, are only
                    // logged.
                    Logger.LogInfo("not replaced, Current.Items.ContainsKey" + Environment.NewLine + 
                        "type: " + serverDataItem.ValueType + " key: " + key + Environment.NewLine +
                        "CloudPrefsWrapper.GetString(key) " + CloudPrefsWrapper.GetString(key) + 
                            Environment.NewLine +
                        "serverData.GetString(key) " + serverData.GetString(key));
                }
                else
                {
                    Logger.LogInfo("not replaced, doesn't Current.Items.ContainsKey" + Environment.NewLine +
                        "type: " + serverDataItem.ValueType + " key: " + key + Environment.NewLine +
                        "CloudPrefsWrapper.GetString(key) " + CloudPrefsWrapper.GetString(key) +
                            Environment.NewLine +
                    "serverData.GetString(key) " + serverData.GetString(key));
                }

            }

            CloudPrefsWrapper.PlayerId = GlobalEx.player.ID;
            CloudPrefsWrapper.ObjectId = objectID;

            // Persists the merged result to the device before the change check.
            CloudPrefsWrapper.SaveItemsOnDevice();

            string final = SerializeAsStringList(Current);

            Logger.LogInfo("cloud data merging ends ...");

            return final != original;
        }       
    }
}
