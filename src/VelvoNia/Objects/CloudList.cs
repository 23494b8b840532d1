using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using VelvoNia.Helpers;
using VelvoNia.Wrappers;
using CodeStage.AntiCheat.ObscuredTypes;
using Parse;
using Logger = VelvoNia.Helpers.Logger;

namespace VelvoNia.Objects
{
    /// <summary>
    /// Holds typed key-value pairs in memory, mirrors them to ObscuredPrefs under PreFix, and syncs
    /// them to the CloudPrefs_Android class; each CloudItem carries its own Saved, Uploaded and
    /// Downloaded flags.
    /// </summary>
    public class CloudList
    {        
        //key is representing existing index toward items
        public Dictionary<String, CloudItem> Items = new Dictionary<string, CloudItem>();
        /// <summary>
        /// The stored key list lives under this label, with PreFix prepended by the constructor, so
        /// lists with different prefixes keep separate key lists on one device.
        /// </summary>
        private String ItemListPrefsLabel = "CloudItemList";
        /// <summary>
        /// Maps each key to its value Type, so LoadItemsFromDevice knows what to read back; it is
        /// persisted as JSON with type names as strings.
        /// </summary>
        public Dictionary<string, Type> itemList = new Dictionary<string, Type>();
        public bool LoadedFromDevice { get; set; }
        public bool AutoSaveOnDevice { get; set; }
        public string PreFix = string.Empty;

        /// <summary>
        /// if you want to store list on whole device (and keys can be identified from other keys using prefixes for example - CloudPrefs[prefix])
        /// </summary>
        /// <param name="prefix"></param>
        public CloudList(string prefix)
        {
            PreFix = prefix;
            AutoSaveOnDevice = true;
            // Example: prefix "p1_" gives the label "p1_CloudItemList".
            ItemListPrefsLabel = PreFix + ItemListPrefsLabel;
        }

        /// <summary>
        /// if you want to store list on whole device
        /// </summary>
        /// <param name="tempList"></param>
        public CloudList(bool tempList = false) : this(String.Empty)
        {
            // A temporary list is marked as already loaded so it never reads device storage, and
            // it never writes there on its own.
            if (tempList)
            {
                LoadedFromDevice = true; //temporary list
                AutoSaveOnDevice = false; //temporary list
            }
        }

        public string PlayerId
        {
            get
            { return GetString("player_id"); }

            set
            {
                // Replaces the whole item rather than calling SetValue, so the id is flagged as
                // already synced and is not pushed as a changed value; Saved is false so the next
                // SaveItemsOnDevice stores it.
                Items["player_id"] = new CloudItem()
                {
                    Name = "player_id",
                    Value = value,
                    ValueType = typeof(String),
                    Uploaded = true,
                    Downloaded = true,
                    Saved = false
                };
            }
        }

        public int Version
        {
            get
            { return GetInt("version"); }

            set

            {
                Items["version"] = new CloudItem()
                {
                    Name = "version",
                    Value = value,
                    ValueType = typeof(int),
                    Uploaded = true,
                    Downloaded = true,
                    Saved = false
                };
            }
        }

        public string ObjectId
        {
            get
            { return GetString("objectId"); }

            set

            {
                Items["objectId"] = new CloudItem()
                {
                    Name = "objectId",
                    Value = value,
                    ValueType = typeof(string),
                    Uploaded = true,
                    Downloaded = true,
                    Saved = false
                };
            }
        }


        //set every item in CloudList represented by its index to downloaded or not
        public bool Downloaded
        {
            // The getter reports a computed state while the setter forces every item's flag, so
            // setting true and then reading can still return false when Items is empty.
            get { return LocalDataDownloaded; }
            set
            {
                foreach (string key in Items.Keys)
                    Items[key].Downloaded = value;
            }
        }

        //set every item in CloudList represented by its index to uploaded or not
        public bool Uploaded
        {
            // The getter returns LocalDataChanged, meaning "has unsent changes", not the value
            // last assigned.
            get { return LocalDataChanged; }
            set
            {
                foreach (string key in Items.Keys)
                    Items[key].Uploaded = value;
            }
        }

        //returns true if at least one local key-value pair not uploaded to DB yet (saved on device but not in DB)
        public bool LocalDataChanged
        {
            get
            {
                // Reports no changes while an upload is running, so callers do not start a second
                // upload over the first.
                if (Uploading)
                    return false;
                
                if (!LoadedFromDevice)
                        LoadItemsFromDevice();

                if (Items == null || Items.Count == 0)
                    return false;

                // True when at least one key still has Uploaded false.
                return (!this.Items.Keys.Where(key => !Items[key].Uploaded).FirstOrDefault().IsNull());
            }
        }
        
        public bool Uploading = false;
        public bool Downloading = false;
        
        //returns true if all key-value pairs are downloaded - returns whether local data is ready to be used
        public bool LocalDataDownloaded
        {
            get
            {
                // An empty list counts as not downloaded, so a fresh list is never treated as
                // ready to use.
                if (this.Items == null || Items.Count == 0)
                    return false;
                return this.Items.Keys.Where(key => !Items[key].Downloaded).FirstOrDefault().IsNull();
            }
        }

        //returns true if all local key-value pairs are saved on device
        public bool LocalDataSaved
        {
            get
            {
                // An empty list counts as saved, which lets SaveItemsToDB skip resaving.
                return this.Items == null || Items.Count == 0 || this.Items.Keys.Where(key => !Items[key].Saved).FirstOrDefault().IsNull();
            }
        }

        //returns true if key exists on device does not depends on state
        public bool HasKey(String itemKey)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();
            return this.Items != null && Items.ContainsKey(itemKey);
        }

        //deletes item
        public void DeleteKey(string itemKey)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            // HasKey also loads lazily, so the item is removed from device, memory and key list
            // together; ObscuredPrefs.Save commits only when the key existed.
            if (HasKey(itemKey))
            {
                Logger.LogInfo(PreFix+"CloudPrefs deleting key " + itemKey);
                Items[itemKey].DeleteFromDevice(PreFix);
                Items.Remove(itemKey);
                if (itemList.ContainsKey(itemKey))
                    itemList.Remove(itemKey);
                ObscuredPrefs.Save();
            }
        }

        public int GetInt(string itemKey)
        {
            return GetInt(itemKey, 0);
        }

        public int GetInt(string itemKey, int defaultValue)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            //if key exists in hash table
            if (Items != null && Items.ContainsKey(itemKey))
            {
                int result = 0;

                //chech whether value can be parsed to int
                if (!Int32.TryParse(Items[itemKey].Value.ToString(), out result))
                {
                    Logger.LogException(new Exception("Hodnota nie je typu int... key: " + itemKey + ", value: " + Items[itemKey].Value + ", valueType: " + Items[itemKey].ValueType));
                    return defaultValue;
                }
            
                return result;
            }
        
            //if key does not exist return defaultValue
            return defaultValue;
        }

        public float GetFloat(string itemKey)
        {
            return GetFloat(itemKey, 0f);
        }

        public float GetFloat(string itemKey, float defaultValue)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            //if key exists in hash table
            if (Items != null && Items.ContainsKey(itemKey))
            {
                float result = 0f;
                    
                //chech whether value can be parsed to float
                if (!Single.TryParse(Items[itemKey].Value.ToString(), out result))
                {
                    Logger.LogException(new Exception("Hodnota nie je typu float... key: " + itemKey + ", value: " + Items[itemKey].Value + ", valueType: " + Items[itemKey].ValueType));
                    return defaultValue;
                }
                return result;
            }

            //if key does not exist return defaultValue
            return defaultValue;
        }
    
        public string GetString(string itemKey)
        {
            return GetString(itemKey, String.Empty);
        }

        public string GetString(string itemKey, string defaultValue)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            //if key exists in hash table
            if (Items != null && Items.ContainsKey(itemKey))
            {
                // Returns the value's string form whatever its stored type; a null Value here
                // would throw.
                return Items[itemKey].Value.ToString();
            }

            //if key does not exist return defaultValue
            return defaultValue;
        }

        public bool GetBool(string itemKey)
        {
            return GetBool(itemKey, false);
        }

        public bool GetBool(string itemKey, bool defaultValue)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            //if key exists in hash table
            if (Items != null && Items.ContainsKey(itemKey))
            {
                bool result = false;
                
                //chech whether value can be parsed to bool
                if (!Boolean.TryParse(Items[itemKey].Value.ToString(), out result))
                {
                    Logger.LogException(new Exception("Hodnota nie je typu bool... key: " + itemKey + ", value: " + Items[itemKey].Value + ", valueType: " + Items[itemKey].ValueType));
                    return defaultValue;
                }
                return result;
            }

            //if key does not exist return defaultValue
            return defaultValue;
        }

        public void SetInt(string itemKey, int value)
        {
            SetValue(itemKey, typeof (int), value);
        }

        public void SetFloat(string itemKey, float value)
        {
            SetValue(itemKey, typeof (float), value);
        }

        public void SetString(string itemKey, string value)
        {
            SetValue(itemKey, typeof (string), value);
        }

        public void SetBool(string itemKey, bool value)
        {
            SetValue(itemKey, typeof(bool), value);
        }

        public void SetValue(string itemKey, Type type, object value)
        {
            if (!LoadedFromDevice)
                LoadItemsFromDevice();

            //if table not initialized, initialize it
            if (Items == null){
                Items = new Dictionary<string, CloudItem>();
            }

            //if key does not exist in table
            if (!Items.ContainsKey(itemKey)){
                // A new key starts with every flag false, so it counts as unsaved, unuploaded and
                // not downloaded until synced.
                Items[itemKey] = new CloudItem(){ Name = itemKey, ValueType = type, Value = value };
            }
            else if(Items[itemKey].Value.ToString() != value.ToString())
            //if value has changed
            {
                // The item was changed while still unsent and may already be in a running upload,
                // so the upload callback must leave Uploaded false and send it again.
                if(!Items[itemKey].Uploaded) //changing not-uploaded-item will result to reuploading it to DB and creating another POST call
                Items[itemKey].UploadAgain = true; //next successful upload need uploading again because of new change

                Items[itemKey].Uploaded = false; //marked not to upload it if it has been uploaded already
                Items[itemKey].Saved = false; //marked not to save it if it has been saved already
                Items[itemKey].Value = value;
            }

            //automatically saving on device?
            if (AutoSaveOnDevice)
            {
                //if item key is listed in list
                if (itemList.ContainsKey(itemKey))
                {
                    Items[itemKey].SaveOnDevice(PreFix, false);
                }
                else
                //save whole player-prefs file
                {
                    SaveItemsOnDevice();
                 }
            }
        }

        /// <summary>
        /// delete all items from cloud prefs
        /// </summary>
        public void ClearAllItems()
        {
            Logger.LogInfo(PreFix+"CloudPrefs ClearAllItems start");
            // Deletes every item, then the key list, commits once, and only then clears memory,
            // because DeleteFromDevice needs the keys still present.
            foreach (string key in Items.Keys)
            {
                Items[key].DeleteFromDevice(PreFix);
            }
            ObscuredPrefs.DeleteKey(ItemListPrefsLabel);
            ObscuredPrefs.Save();
            Items.Clear();
            itemList.Clear();

        }

        /// <summary>
        /// only removes it from device, keeps it in memory
        /// </summary>
        public void ClearFromDevice()
        {
            Logger.LogInfo(PreFix + "CloudPrefs ClearFromDevice start");
            // Memory is left as it is, so a later SaveItemsOnDevice(true) can write everything
            // back.
            foreach (string key in Items.Keys)
            {
                Items[key].DeleteFromDevice(PreFix);
            }
            ObscuredPrefs.DeleteKey(ItemListPrefsLabel);
            ObscuredPrefs.Save();
        }

        //saves keys and values on to device using ObscuredPrefs
        public void SaveItemsOnDevice(bool all = false)
        {
            bool saved = false;
            bool listChanged = false;
            // Any key not yet in itemList is added with its ValueType so it can be loaded on the
            // next start.
            foreach (string key in Items.Keys)
            {
                //saves all key-value pairs!
                if (!Items[key].Saved || all)
                {
                    Items[key].SaveOnDevice(PreFix, false);
                    saved = true;
                }

                if (!itemList.ContainsKey(key))
                {
                    itemList[key] = Items[key].ValueType;
                    listChanged = true;
                }
            }

            //deleting old unstored in Items items from list
            List<string> keys2delete = itemList.Keys.Where(key => !Items.ContainsKey(key)).ToList();
            foreach (string key in keys2delete)
                itemList.Remove(key);
            
            //converting list
            Dictionary<string, string> convItemList = new Dictionary<string, string>();
            foreach (string key in itemList.Keys)
                if (itemList[key] != null)
                    convItemList[key] = itemList[key].ToString();

            // The list JSON is set every time, but it is committed to disk only when something
            // changed.
            ObscuredPrefs.SetString(ItemListPrefsLabel, LanvoraJSON.jsonEncode(convItemList));
            if (saved || listChanged)
                ObscuredPrefs.Save();
        }

        //connects to device preferences
        public bool LoadItemsFromDevice(bool downloaded = false)
        {
            try 
            {
                //next time - load from player-prefs but dont check validity
                string playerPrefsItemList = ObscuredPrefs.GetString(ItemListPrefsLabel, String.Empty);
                if(!String.IsNullOrEmpty(playerPrefsItemList))
                {
                    Dictionary<string, object> jsonItemList = LanvoraJSON.dictionaryFromJson(playerPrefsItemList);
                    foreach(string key in jsonItemList.Keys)
                    {
                        // Keys that CloudItem.ShouldKeyBeDeleted flags are not read back into
                        // itemList.
                        if (!CloudItem.ShouldKeyBeDeleted(key))
                            itemList[key] = Type.GetType(jsonItemList[key].ToString());
                    }
                }

                foreach (string key in itemList.Keys)
                {
                    CloudItem current = CloudItem.LoadFromDevice(key, itemList[key], PreFix);
                    //item exists on server as well
                    if (Items.ContainsKey(key))
                    {
                        // Values come from the device, but the Downloaded flag already set on the
                        // memory item is kept, so a reload does not mark server data stale.
                        current.Downloaded = Items[key].Downloaded;
                    }
                    current.Downloaded |= downloaded ;
                    // Everything read back from the device is by definition saved.
                    current.Saved = true;
                    Items[key] = current;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                Logger.LogInfo(PreFix+"CloudPrefs LoadItemsFromDevice end with Exception");
                // On failure LoadedFromDevice stays false, so the next getter tries to load again.
                return false;
            }
            LoadedFromDevice = true;
            return true;
        }

        /// <summary>
        /// Coroutine that sends only unuploaded items and bumps version by one; Uploading blocks
        /// LocalDataChanged for the whole run.
        /// </summary>
        public IEnumerator SaveItemsToDB() 
        {
            Uploading = true;
            if (!String.IsNullOrEmpty(PlayerId))
            {
                var dbObject = new DBObject();
                foreach (string key in Items.Keys)
                {
                    if(!Items[key].Uploaded)
                    {
                        //parse doesnt like char '-' and ' ' in key, instead of this we have to add something else
                        string name = key.Contains("-") ? key.Replace("-", "_a__b_") : key;
                        name = name.Contains(" ") ? name.Replace(" ", "_c__d_") : name;

                        dbObject[name] = Items[key].Value;
                    }
                }
                // player_id and version are always sent, even when no item changed.
                dbObject["player_id"] = PlayerId;
                dbObject["version"] = Version + 1;
                bool canContinue = false;

                try
                {
                    if (!String.IsNullOrEmpty(ObjectId))
                    {
                        dbObject["objectId"] = this.ObjectId; 
                        ParseDBAdapter.UpdateDBObject("CloudPrefs_Android", dbObject, (res) =>
                        {
                            if (res)
                            {
                                //setting automaticaly to downloaded - because server change means that downloaded items from db are in their last version
                                Items["version"] = new CloudItem() { Name = "version", ValueType = typeof(int), Value = dbObject["version"] };
                                // Items that were changed during the upload keep Uploaded false
                                // and only lose UploadAgain, so the next upload sends their new
                                // value.
                                foreach (string key in Items.Keys)
                                {
                                    Items[key].Downloaded = true;
                                    if (Items[key].UploadAgain)
                                    { Items[key].UploadAgain = false; }
                                    else { Items[key].Uploaded = true;  }
                                    // Saved is cleared so the new version and flags get written to
                                    // the device below.
                                    Items[key].Saved = false;
                                }
                            }
                            // Set even on failure, otherwise the wait loop below would never end.
                            canContinue = true;
                        });
                    }
                    else
                    {
                        ParseDBAdapter.InsertDBObjectWithIdRes("player_id", "CloudPrefs_Android", dbObject, (objectId) =>
                        {
                            if (!String.IsNullOrEmpty(objectId))
                            {
                                //setting automaticaly to downloaded - because server change means that downloaded items from db are in their last version
                                Items["version"] = new CloudItem() { Name = "version", ValueType = typeof(int), Value = dbObject["version"] };
                                Items["objectId"] = new CloudItem() { Name = "objectId", ValueType = typeof(string), Value = objectId };
                                foreach (string key in Items.Keys)
                                {
                                    Items[key].Downloaded = true;
                                    if (Items[key].UploadAgain)
                                    { Items[key].UploadAgain = false; }
                                    else { Items[key].Uploaded = true; }
                                    Items[key].Saved = false;
                                }
                            }
                            canContinue = true;
                            
                        });
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    Uploading = false;
                    Logger.LogInfo(PreFix + "CloudPrefs SaveItemsToDB end with Exception");
                    canContinue = true;
                }
                
                // Yield at least one frame so the callbacks can run before the wait loop starts.
                yield return null;

                while (!canContinue)
                    yield return null;

                // Saves to the device here, so the version and flag changes made in the callback
                // persist.
                if (!LocalDataSaved) //had to resave because of reuploading item
                    SaveItemsOnDevice();

            }
            else
            {
                yield return null;
            }
            Uploading = false;
        }

        /// <summary>
        /// Fetches the player's row with the highest version and passes the items to callback; it
        /// does not change Items.
        /// </summary>
        public void LoadItemsFromDB(string player_id, Action<Dictionary<string, CloudItem>> callback)
        {
            Downloading = true;
            //temporary CloudItems
            Dictionary<string, CloudItem> items = new Dictionary<string, CloudItem>();

            //prepare query
            var query = ParseObject.GetQuery("CloudPrefs_Android").WhereEqualTo("player_id", player_id).OrderByDescending("version");

            //get query
            ParseDBAdapter.GetDBObject(query, (dbObject) =>{

                //if response is null, just return empty items list
                if (dbObject == null)
                {
                    // Downloading ends on this path too, before the callback runs.
                    Downloading = false;
                    callback(items);
                    return;
                }
                
                //conversion of response into items list
                foreach (string key in dbObject.Keys)
                {
                    //parse doesnt like char '-' and ' ' in key, instead of this we had to add something else
                    string  name = key.Contains("_a__b_") ? key.Replace("_a__b_", "-") : key;
                            name = name.Contains("_c__d_") ? name.Replace("_c__d_", " ") : name;
                     
                    items[name] = new CloudItem()
                    {
                        Name = name,
                        Value = dbObject[key],
                        ValueType = dbObject[key].GetType(),
                        Downloaded = true,
                        Uploaded = true
                    };
                }
                Downloading = false;
                callback(items);
            }, 2);
        }

    }

}
