/*
 * Keeps a player's score values in memory, mirrors them to encrypted device preferences, and syncs
 * them with the GameScore_Android table. ScoreItem holds one named score with Saved, Uploaded and
 * Downloaded flags. ScoreList owns a dictionary of those items plus a persisted key list, which is
 * what lets LoadItemsFromDevice find each item's keys again. Most ScoreList reads and writes first
 * load from the device lazily. SetInt clears an item's Saved and Uploaded flags. SaveItemsOnDevice
 * and the SaveItemsToDB coroutine then persist and upload the item, and SaveToDB's success path
 * clears Saved again so the next device save records the new upload state.
 */
using UnityEngine;
using System.Collections;

using Parse;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

using System.Collections.Generic;
using System.Linq;

using VelvoNia.Wrappers;
using VelvoNia.Helpers;



namespace VelvoNia.Objects
{
	/// <summary>
	/// One score entry; the Name is both its dictionary key and the suffix of its five preference
	/// keys.
	/// </summary>
	public class ScoreItem : SyncItem {

		public ScoreItem(){}

		public string Name {get;set;}
		public int Value {get;set;}
		public int League {get;set;}
		public DateTime CreatedAt {get;set;}
		/// <summary>
		/// Campaign and Survival are the only non-event names, so any other name, including an
		/// empty one, counts as an event score.
		/// </summary>
		public bool IsEvent {
			get {
				return Name != ScoreTypes.Campaign.ToString()
					&& Name != ScoreTypes.Survival.ToString();
			}
		}
		/// <summary>
		/// Each field goes to its own key under prefix+"scoreItem_"+Name; the store is only flushed
		/// when saveAfterWrite is true, so ScoreList batches several items and flushes once.
		/// </summary>
		public void SaveOnDevice (string prefix, bool saveAfterWrite = false) {
			
			ObscuredPrefs.SetInt (prefix+"scoreItem_"+this.Name, this.Value);
			ObscuredPrefs.SetBool (prefix+"scoreItem_"+this.Name+"_uploaded", this.Uploaded);
			ObscuredPrefs.SetString (prefix+"scoreItem_"+this.Name+"_createdAt", this.CreatedAt.ToString());
			ObscuredPrefs.SetString (prefix+"scoreItem_"+this.Name+"_objectId", this.ObjectId);
			ObscuredPrefs.SetInt (prefix+"scoreItem_"+this.Name+"_league", this.League);

			this.Saved = true;

			if (saveAfterWrite)
				ObscuredPrefs.Save ();

		}
		/// <summary>
		/// Updates the existing row when an ObjectId is known, otherwise inserts one. The callback
		/// runs whether or not the call succeeded, but the flags change only on success.
		/// </summary>
		public void SaveToDB (DBObject dbObject, Action callback) {

			if(!string.IsNullOrEmpty(this.ObjectId)){

				dbObject["objectId"] = this.ObjectId;

				ParseDBAdapter.UpdateDBObject("GameScore_Android",dbObject, res =>{

					if(res){
						this.Downloaded = true;
						this.Uploaded = true;
						// Saved is set false on purpose so that the next SaveItemsOnDevice
						// rewrites this item with Uploaded true and, after an insert, the new
						// ObjectId.
						this.Saved = false;
					}

					callback();
				});

			}
			else {

				// An insert must not carry the objectId entry; SaveItemsToDB always puts one in,
				// even an empty one.
				if(dbObject.ContainsKey("objectId"))
					dbObject.Remove("objectId");

				ParseDBAdapter.InsertDBObjectWithIdRes(new List<string>{"playerInfo","score_type","event_id"},"GameScore_Android",dbObject, objectId => {

					if (!string.IsNullOrEmpty(objectId))
					{
						this.ObjectId = objectId;

						this.Downloaded = true;
						this.Uploaded = true;
						this.Saved = false;
					}

					callback();
				});
			}
		}
		/// <summary>
		/// Rebuilds an item from the keys SaveOnDevice wrote. A missing uploaded flag defaults to
		/// true, so an item with no stored flag is not re-uploaded.
		/// </summary>
		public static ScoreItem LoadFromDevice (string name, string prefix) {

			ScoreItem item = new ScoreItem ();

			item.ObjectId = ObscuredPrefs.GetString (prefix+"scoreItem_" + name+"_objectId", string.Empty);
			item.Value = ObscuredPrefs.GetInt (prefix+"scoreItem_" + name);
			item.Uploaded = ObscuredPrefs.GetBool (prefix+"scoreItem_" + name+"_uploaded", true);
			DateTime createdAt;
			// A missing or unparsable timestamp becomes DateTime.MinValue, which the next block
			// replaces.
			if (!DateTime.TryParse(ObscuredPrefs.GetString (prefix+"scoreItem_" + name+"_createdAt", DateTime.MinValue.ToString()), out createdAt))
				createdAt = DateTime.MinValue;
			item.CreatedAt = createdAt;

			try {
				// If InternetTime.UTCNow throws, the exception is only logged and CreatedAt stays
				// MinValue; in that case nothing is written back.
				if(item.CreatedAt == DateTime.MinValue) {
					item.CreatedAt = InternetTime.UTCNow;
					ObscuredPrefs.SetString (prefix+"scoreItem_" + name+"_createdAt", item.CreatedAt.ToString());
				}
			}
			catch (Exception e) {
				Logger.LogException(e);
			}

			item.League = ObscuredPrefs.GetInt (prefix+"scoreItem_"+name + "_league", 0);

			item.Name = name;
			item.Saved = true;

			return item;
		}
		public void DeleteFromDevice (string prefix) {

			ObscuredPrefs.DeleteKey (prefix+"scoreItem_" + this.Name);
			ObscuredPrefs.DeleteKey (prefix+"scoreItem_" + this.Name+"_uploaded");
			ObscuredPrefs.DeleteKey (prefix+"scoreItem_" + this.Name+"_createdAt");
			ObscuredPrefs.DeleteKey (prefix+"scoreItem_" + this.Name+"_objectId");
			ObscuredPrefs.DeleteKey (prefix+"scoreItem_"+ this.Name + "_league");
		}
	}

	/// <summary>
	/// Collection of ScoreItems keyed by name. The prefix keeps several lists apart in the same
	/// preference store.
	/// </summary>
	public class ScoreList
	{
		public bool Uploading = false;

		/// <summary>
		/// Items holds the live values; itemList records which keys have been persisted, and that
		/// record is written as JSON.
		/// </summary>
		public Dictionary<string, ScoreItem> Items = new Dictionary<string, ScoreItem>();
		public Dictionary<string, Type> itemList = new Dictionary<string, Type>();
		
		private string PreFix = string.Empty;

		private string PlayerObjectIdPrefsLabel = "ScorePrefsPlayerObjectId";
		public string PlayerObjectId = string.Empty;
		private string ItemListPrefsLabel = "ScoreItemList";

		public bool LoadedFromDevice {get;set;}
		public bool AutoSaveOnDevice {get;set;}
		/// <summary>
		/// Both preference labels get the prefix, e.g. prefix "a_" gives "a_ScoreItemList".
		/// </summary>
		public ScoreList (string prefix) {

			this.LoadedFromDevice = false;
			this.AutoSaveOnDevice = true;
			this.PreFix = prefix;
			this.ItemListPrefsLabel = this.PreFix + ItemListPrefsLabel;
			this.PlayerObjectIdPrefsLabel = this.PreFix + PlayerObjectIdPrefsLabel;
		}
			
		/// <summary>
		/// A temp list claims to be loaded already and never autosaves, so it never reads from or
		/// writes to the device on its own.
		/// </summary>
		public ScoreList (bool tempList = false) : this(string.Empty) {

			if(tempList) {
				this.LoadedFromDevice = true;
				this.AutoSaveOnDevice = false;
			}
		}

		/// <summary>
		/// The getter asks whether every item is downloaded; the setter pushes the value onto all
		/// current items.
		/// </summary>
		public bool Downloaded { 
			get {
				return this.LocalDataDownloaded;
			}
			set {
				foreach (string key in this.Items.Keys)
					this.Items[key].Downloaded = value;
			}
		}
		/// <summary>
		/// The getter returns LocalDataChanged, which is true when some item still needs uploading,
		/// while the setter writes each item's Uploaded flag.
		/// </summary>
		public bool Uploaded {
			get { 
				return this.LocalDataChanged;
			}
			set {
				foreach (string key in this.Items.Keys)
					this.Items [key].Uploaded = value;
			}
		}
		/// <summary>
		/// Reports false while an upload coroutine is running. Otherwise it loads from the device
		/// if needed and is true when at least one item has Uploaded false.
		/// </summary>
		public bool LocalDataChanged {
			get {
				if(this.Uploading)
					return false;

				if (!this.LoadedFromDevice)
					this.LoadItemsFromDevice ();	

				if (this.Items == null || this.Items.Count == 0)
					return false;
				else return this.Items.Keys.FirstOrDefault (key => !this.Items [key].Uploaded) != null;
			}

		}
		/// <summary>
		/// An empty list counts as not downloaded.
		/// </summary>
		public bool LocalDataDownloaded {
			get {
				if (this.Items == null || this.Items.Count == 0)
					return false;
				else return this.Items.Keys.FirstOrDefault (key => !this.Items [key].Downloaded) == null;
			}
		}
		/// <summary>
		/// An empty list counts as saved.
		/// </summary>
		public bool LocalDataSaved {
			get {
				if (this.Items == null || this.Items.Count == 0)
					return true;
				else return this.Items.Keys.FirstOrDefault (key => !this.Items [key].Saved) == null;
			}
		}
		/// <summary>
		/// Unlike the other accessors, this does not trigger a device load.
		/// </summary>
		public List<string> GetAllKeys()
		{
			if (this.Items == null || this.Items.Count == 0)
				return new List<string> ();
			else
				return this.Items.Keys.ToList ();
		}
		public bool HasKey(string itemKey)
		{
			if (!this.LoadedFromDevice)
				this.LoadItemsFromDevice ();
				
			return this.Items != null
				&& this.Items.ContainsKey (itemKey);
		}
		
		/// <summary>
		/// Removes the item's preference keys and its dictionary entry; the stale itemList entry is
		/// pruned on the next SaveItemsOnDevice.
		/// </summary>
		public void DeleteKey(string itemKey)
		{
			if (!this.LoadedFromDevice)
				this.LoadItemsFromDevice ();
				
			if (this.HasKey (itemKey)) {
				
				this.Items [itemKey].DeleteFromDevice (this.PreFix);
				this.Items.Remove (itemKey);
			}
		}
		public int GetInt(ScoreTypes itemKey)
		{
			return GetInt (itemKey, 0);
		}
		public int GetInt(ScoreTypes itemKey, int defaultValue)
		{
			return GetInt (itemKey.ToString (), defaultValue);
		}
		public int GetInt(string itemKey)
		{
			return GetInt (itemKey, 0);
		}
		/// <summary>
		/// Returns the stored value, or defaultValue when the key is absent.
		/// </summary>
		public int GetInt(string itemKey, int defaultValue)
		{
			if (!this.LoadedFromDevice)
				this.LoadItemsFromDevice ();
				
			if (this.Items != null && this.Items.ContainsKey (itemKey))
				return int.Parse (this.Items [itemKey].Value.ToString ());

			return defaultValue;
		}
		/// <summary>
		/// Stored leagues are clamped into 1..3, e.g. the 0 default of a Campaign item reads as 1
		/// and a stored 5 reads as 3; a missing key returns defaultValue unclamped.
		/// </summary>
		public int GetLeague(string itemKey, int defaultValue)
		{
			if (!this.LoadedFromDevice)
				this.LoadItemsFromDevice ();
				
			if (this.Items != null && this.Items.ContainsKey (itemKey))
				return Mathf.Clamp(this.Items [itemKey].League, 1, 3);

			return defaultValue;
		}



		public void SetInt(ScoreTypes itemKey, int value)
		{
			SetInt (itemKey.ToString (), value, false);
		}
		public void SetInt(ScoreTypes itemKey, int value, bool overwriteValue)
		{
			SetInt (itemKey.ToString (), value, overwriteValue);
		}
		public void SetInt(string itemKey, int value)
		{
			SetInt (itemKey, value, false);
		}
		/// <summary>
		/// Keeps the best value. A new key is always inserted, and an existing value is replaced
		/// only when the new one is larger or overwriteValue is set. For example, with 120 stored,
		/// 100 is ignored, 150 replaces it, and 100 with overwriteValue replaces it.
		/// </summary>
		public void SetInt(string itemKey, int value, bool overwriteValue)
		{
			if (!this.LoadedFromDevice)
				this.LoadItemsFromDevice ();
				
			if (this.Items == null)
				this.Items = new Dictionary<string, ScoreItem> ();
				
			// insert 
			if (!this.Items.ContainsKey (itemKey)) {
				
				int league = SocialEx.GetPlayerLeague();
			
				ScoreItem newItem = new ScoreItem () {
					Name = itemKey, 
					Value = value,
				};

				// Only event scores record the player's current league; Campaign and Survival
				// items keep League 0.
				if(itemKey != ScoreTypes.Campaign.ToString()
				    && itemKey != ScoreTypes.Survival.ToString())
					newItem.League = league;
					
				this.Items [itemKey] = newItem;
				this.Items [itemKey].Uploaded = false;
				this.Items [itemKey].Saved = false;
					
				if (this.AutoSaveOnDevice)
					this.SaveItemsOnDevice ();

				Logger.LogInfo (this.PreFix+"ScorePrefs SetValue Items... key "
					+ itemKey
					+ ", value " + this.Items [itemKey].Value
					+ ", Downloaded " + this.Items [itemKey].Downloaded
					+ ", Uploaded " + this.Items [itemKey].Uploaded
					+ ", Saved " + this.Items [itemKey].Saved);
					
			// Update
			} else if (this.Items [itemKey].Value < value || overwriteValue) {

				this.Items [itemKey].Uploaded = false;
				this.Items [itemKey].Saved = false;
				
				this.Items [itemKey].Value = value;
					
				if (this.AutoSaveOnDevice)
					this.SaveItemsOnDevice ();

				Logger.LogInfo (this.PreFix+"ScorePrefs SetValue Items... key "
					+ itemKey
					+ ", value " + this.Items [itemKey].Value
					+ ", Downloaded " + this.Items [itemKey].Downloaded
					+ ", Uploaded " + this.Items [itemKey].Uploaded
					+ ", Saved " + this.Items [itemKey].Saved);
			}
			else Logger.LogInfo (this.PreFix+"ScorePrefs ignored SetValue Items... key "
				+ itemKey
				+ ", old value " + this.Items [itemKey].Value
				+ ", ignored value " + value);
		}
			
		
		/// <summary>
		/// Deletes every item's keys, the player id and the key list, flushes, then empties both
		/// dictionaries. LoadedFromDevice is left as it was.
		/// </summary>
		public void ClearAllItems () 
		{
			Logger.LogInfo (this.PreFix+"ScorePrefs ClearAllItems start");
			
			if (this.Items != null)
				foreach (string key in this.Items.Keys) {
					
					this.Items [key].DeleteFromDevice (this.PreFix);
				}
				
			
			ObscuredPrefs.DeleteKey (this.PlayerObjectIdPrefsLabel);

			ObscuredPrefs.DeleteKey (this.ItemListPrefsLabel);
		
			ObscuredPrefs.Save ();
			
			this.PlayerObjectId = string.Empty;
			
			this.Items.Clear ();

			this.itemList.Clear ();
			
			Logger.LogInfo (this.PreFix+"ScorePrefs ClearAllItems end");
		}
		
		
		
		/// <summary>
		/// Writes only items whose Saved flag is false and registers keys not yet in itemList. It
		/// then drops itemList entries whose item is gone and rewrites the player id and the JSON
		/// key list. Flushing happens only if an item was written or a key was newly registered.
		/// </summary>
		public void SaveItemsOnDevice (bool all = false)
		{
			bool write = false, writeKeys = false;
			
			foreach (string key in this.Items.Keys) {
				
				if (!this.Items [key].Saved) {
					
					this.Items [key].SaveOnDevice (this.PreFix);
					
					write = true;
				}
				
					
				if (!this.itemList.ContainsKey (key)) {
					
					this.itemList [key] = typeof(int);
					
					writeKeys = true;
				}
			}
			
				
			// ToList copies the keys first, so itemList can be modified inside the loop.
			List<string> removeKeys = this.itemList.Keys.Where(key => !this.Items.ContainsKey(key)).ToList();
			foreach(string key in removeKeys) {
				this.itemList.Remove(key);
			} 
			
			Dictionary<string, string> itemListString = new Dictionary<string, string>();
			
			foreach(string key in this.itemList.Keys) {
				
				if (this.itemList [key] != null)
					itemListString [key] = this.itemList [key].GetType ().ToString ();
			}
			
			// The player id is stored here so that LoadItemsFromDevice can restore it for
			// SaveItemsToDB.
			ObscuredPrefs.SetString (this.PlayerObjectIdPrefsLabel, this.PlayerObjectId);
			ObscuredPrefs.SetString (this.ItemListPrefsLabel, LanvoraJSON.jsonEncode (itemListString));
			
			
			itemListString = new Dictionary<string, string>();
			
			foreach(string key in this.Items.Keys) {
				
				if(this.Items[key] == null)
					itemListString [key] = "null";
				
				else itemListString [key] = this.Items [key].Value + " objectId: " + this.Items [key].ObjectId;
			}
			
			Logger.LogInfo ("Saved "+this.PreFix+"ScorePrefs: " + LanvoraJSON.jsonEncode (itemListString));
			
			if (write || writeKeys)
				ObscuredPrefs.Save ();
		}
		
		/// <summary>
		/// Reads the key list and rebuilds every listed item from its preferences. An in-memory
		/// item with the same key is replaced by its stored copy, and only its Downloaded flag
		/// (ORed with the downloaded parameter) carries over.
		/// </summary>
		public bool LoadItemsFromDevice (bool downloaded = false)
		{
			try {
				
				this.PlayerObjectId = ObscuredPrefs.GetString (this.PlayerObjectIdPrefsLabel, string.Empty);
				
				
				string itemListString = ObscuredPrefs.GetString (this.ItemListPrefsLabel);
				
				if(!string.IsNullOrEmpty (itemListString)) {
					
					Dictionary<string, object> dictionary = LanvoraJSON.dictionaryFromJson (itemListString);
					
					foreach(string key in dictionary.Keys) {
						
						// Entries are merged into itemList rather than replacing it, so keys
						// already known in memory are also reloaded.
						this.itemList [key] = Type.GetType ( dictionary [key].ToString());
					}
				}
					
				
				foreach(string key in this.itemList.Keys) {
				
					ScoreItem item = ScoreItem.LoadFromDevice (key, this.PreFix);
					
					if(this.Items.ContainsKey(key))
						item.Downloaded = this.Items[key].Downloaded;
					
					item.Downloaded |= downloaded;
					item.Saved = true;
					this.Items[key] = item;
				}
				
				
				
				Dictionary<string, string> itemListString2 = new Dictionary<string, string>();
				
				foreach(string key in this.Items.Keys) {
				
					if(this.Items[key] == null) 
						itemListString2 [key] = "null";
					
					else itemListString2 [key] = this.Items [key].Value + " objectId: " + this.Items [key].ObjectId;
				}
				
				
				Logger.LogInfo ("Loaded "+this.PreFix+"ScorePrefs: " + LanvoraJSON.jsonEncode (itemListString2));
			
			
				// LoadedFromDevice is only set on success, so after an exception the lazy callers
				// try loading again on their next access.
				this.LoadedFromDevice = true;
				return true;
				
			} catch (Exception e) {
				
				Logger.LogException (e);
			}
			
			Logger.LogInfo (this.PreFix+"ScorePrefs LoadItemsFromDevice end with Exception");
			return false;
		}
		
		/// <summary>
		/// Coroutine that uploads every item whose Uploaded flag is false. It does nothing unless
		/// PlayerObjectId is set. Uploading stays true throughout, so LocalDataChanged reports
		/// false and does not trigger another load meanwhile.
		/// </summary>
		public IEnumerator SaveItemsToDB ()
		{
			this.Uploading = true;
			
			
			if (!string.IsNullOrEmpty(this.PlayerObjectId)) {

				// Counts outstanding SaveToDB calls. Each call's callback decrements it, or the
				// catch block does if the call throws, so the wait loop below ends once every
				// started upload has answered.
				int counter = 0;

				foreach(string key in this.Items.Keys) {
					
					if(!this.Items[key].Uploaded) {

						counter ++;

						DBObject dbObject = new DBObject ();
						dbObject ["objectId"] = this.Items [key].ObjectId;
						dbObject ["playerInfo"] = ParseObject.CreateWithoutData("PlayerInfo_Android", this.PlayerObjectId);
						dbObject ["score_value"] = this.Items [key].Value;
					
						
						// Campaign and Survival rows are told apart by score_type alone; any other
						// name becomes an Events row that carries the name as event_id plus the
						// league.
						if(this.Items [key].Name == ScoreTypes.Campaign.ToString()) 
							dbObject ["score_type"] = ScoreTypes.Campaign.ToString();
					
						else if (this.Items [key].Name == ScoreTypes.Survival.ToString())
							dbObject ["score_type"] = ScoreTypes.Survival.ToString();
						
						else {
							
							dbObject ["score_type"] = ScoreTypes.Events.ToString();
							dbObject ["event_id"] = this.Items [key].Name;
							dbObject ["league"] = this.Items [key].League;
						}

						try {
							
							this.Items [key].SaveToDB (dbObject, () => {

								counter--;
							});

						} catch (Exception e) {
							
							Logger.LogException (e);
							Logger.LogInfo (this.PreFix+"ScorePrefs SaveItemsToDB end with Exception");

							counter--;
						}
					}
				}
				
				// Yields at least one frame even if every callback already ran synchronously.
				yield return null;
				
				// wait until callbacks be called...
				while(counter > 0)
					yield return null;


				// Successful uploads cleared Saved, so this persists their new Uploaded flag and
				// ObjectId.
				if(!this.LocalDataSaved)
					this.SaveItemsOnDevice();
			}
			
			else yield return null;
			
			this.Uploading = false;
		}
		
		/// <summary>
		/// Fetches recent event scores and all non-event scores for the player, then hands a new
		/// dictionary to the callback; Items itself is not changed here, though PlayerObjectId is.
		/// </summary>
		public void LoadItemsFromDB (string player_object_id, Action<Dictionary<string, ScoreItem>> callback)
		{
			this.PlayerObjectId = player_object_id;

			Dictionary<string, ScoreItem> items = new Dictionary<string, ScoreItem>();

			ParseQuery<ParseObject> queryEvents = ParseObject.GetQuery ("GameScore_Android")
													.WhereEqualTo ("playerInfo", ParseObject.CreateWithoutData("PlayerInfo_Android", PlayerObjectId))
													.WhereEqualTo ("score_type", ScoreTypes.Events.ToString())
													.WhereGreaterThan ("createdAt", InternetTime.UTCNow.AddDays(- ScorePrefs.event_scores_lifetime));

			ParseQuery<ParseObject> queryOthers = ParseObject.GetQuery ("GameScore_Android")
													.WhereEqualTo ("playerInfo", ParseObject.CreateWithoutData("PlayerInfo_Android", PlayerObjectId))
													.WhereNotEqualTo ("score_type", ScoreTypes.Events.ToString());


				var queryItems = ParseObject.GetQuery ("GameScore_Android").Or (new List<ParseQuery<ParseObject>>{queryEvents, queryOthers});

				ParseDBAdapter.GetAllDBObjectsWithDbTimes (queryItems, dbObjects => {

					// Rows are visited newest first, so each name's item takes its ObjectId and
					// dates from the latest row. Older duplicates only raise Value, e.g. newest 80
					// and older 120 give the newest row's ObjectId with Value 120.
					foreach(DBObject dbo in dbObjects.OrderByDescending(dbo => dbo.ContainsKey("createdAt") ? dbo["createdAt"] : DateTime.MinValue)) {

						try {

							ScoreItem item = new ScoreItem() {

								ObjectId = dbo["objectId"].ToString(), 
								Value = int.Parse(dbo["score_value"].ToString()),
								Downloaded = true,
								Uploaded = true
							};

							if(dbo.ContainsKey("league"))
								item.League = int.Parse(dbo["league"].ToString());

							if(dbo.ContainsKey("createdAt"))
								item.CreatedAt = DateTime.Parse(dbo["createdAt"].ToString());

							if(dbo["score_type"].ToString() == ScoreTypes.Campaign.ToString())
								item.Name = ScoreTypes.Campaign.ToString();
							
							else if (dbo["score_type"].ToString() == ScoreTypes.Survival.ToString())
								item.Name = ScoreTypes.Survival.ToString();
							
							else if (dbo["score_type"].ToString() == ScoreTypes.Events.ToString())
								item.Name = dbo["event_id"].ToString();
							
							else continue;

							if(items.ContainsKey(item.Name) && items[item.Name] != null) {
								items[item.Name].Value = Math.Max(items[item.Name].Value, item.Value);
								continue;
							}

							items[item.Name] = item;

						}catch (Exception e) {
							Logger.LogException(e);
						}
					}

					callback(items);

				}, 2);
			}

	}
}
