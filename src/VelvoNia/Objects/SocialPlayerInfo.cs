/*
 * Holds one player's profile (ids from several social networks, name, XP, country, photo data) and
 * moves it between a DBObject, encrypted device preferences and copies of itself. The DBObject
 * constructor reads server fields. SaveOnDevice and LoadFromDevice round-trip the same prefixed
 * keys, and DeleteFromDevice removes them. The Photo texture itself is never persisted: the device
 * keys and the DBObject fields used here carry only PhotoID and PhotoVersion.
 */
using UnityEngine;

using Parse;
using CodeStage.AntiCheat.ObscuredTypes;


using VelvoNia.Helpers;


namespace VelvoNia.Objects
{
	public class SocialPlayerInfo : SyncItem, IPlayerInfo
	{
		public SocialPlayerInfo() { }
		/// <summary>
		/// Copies profile fields and the Photo reference. The SyncItem flags other than ObjectId,
		/// PhotoUrl, UploadPhoto and DownloadPhoto are not copied, so the copy starts with default
		/// flags.
		/// </summary>
		public SocialPlayerInfo (SocialPlayerInfo original) {
			
			this.ObjectId = original.ObjectId;
			this.ID = original.ID;
			this.FB_id = original.FB_id;
			this.GC_id = original.GC_id;
			this.GP_id = original.GP_id;
			this.Name = original.Name;
			this.XP = original.XP;
			this.CountryCode = original.CountryCode;
			
			this.Photo = original.Photo;
			this.PhotoID = original.PhotoID;
			this.PhotoVersion = original.PhotoVersion;
			
			this.Score = original.Score;
		}

		/// <summary>
		/// Each field is set only when the key exists with a non-null value. Otherwise the property
		/// keeps its default.
		/// </summary>
		public SocialPlayerInfo(DBObject dbObject) {

			object value;
			
			if(dbObject.TryGetValue("objectId", out value) && value != null)
				this.ObjectId = value.ToString();
			
			if(dbObject.TryGetValue("player_id", out value) && value != null)
				this.ID = value.ToString();
			
			if(dbObject.TryGetValue("fb_id", out value) && value != null)
				this.FB_id = value.ToString();
			
			// The GameCenter and GooglePlay ids are read from columns named after the SocialTypes
			// enum values.
			if(dbObject.TryGetValue(SocialTypes.GameCenter.ToString(), out value) && value != null)
				this.GC_id = value.ToString();
			
			if(dbObject.TryGetValue(SocialTypes.GooglePlay.ToString(), out value) && value != null)
				this.GP_id = value.ToString();
			
			if(dbObject.TryGetValue("player_name", out value) && value != null)
				this.Name = value.ToString();
			
			// float.Parse and int.Parse (for photo_version) throw on malformed text, and the
			// exception propagates out of the constructor.
			if(dbObject.TryGetValue("player_xp", out value) && value != null)
				this.XP = float.Parse(value.ToString());
			
			if(dbObject.TryGetValue("country", out value) && value != null)
				this.CountryCode = value.ToString();

			if(dbObject.TryGetValue("photo_id", out value) && value != null)
				this.PhotoID = value.ToString();
			
			if(dbObject.TryGetValue("photo_version", out value) && value != null)
				this.PhotoVersion = int.Parse(value.ToString());
		}

		public string ID {get;set;}
		public string Name {get;set;}
		public int Score {get;set;}
		public string FB_id {get;set;}
		public string GC_id {get;set;}
		public string GP_id {get;set;}

		public string CountryCode {get;set;}
		public string PhotoID {get;set;}
		public int PhotoVersion {get;set;}
		public Texture2D Photo {get;set;}
		public bool UploadPhoto {get;set;}
		public bool DownloadPhoto {get;set;}
		public float XP {get;set;}

		public bool HasSocialID { 
			get { 
				return !string.IsNullOrEmpty(FB_id) 
						|| !string.IsNullOrEmpty(GC_id) 
						|| !string.IsNullOrEmpty(GP_id);
			}
		}
		
		/// <summary>
		/// XP is floored and kept within 1..20, e.g. XP 7.9 gives 7, 0.5 gives 1 and 25 gives 20.
		/// </summary>
		public int Rank { 
			get { 
				return Mathf.Clamp (Mathf.FloorToInt (XP), 1, 20);
			}
		}
		public string PhotoUrl {get;set;}
		/// <summary>
		/// Unlike ScoreItem.SaveOnDevice, this flushes by default. Only Uploaded is stored among
		/// the sync flags, and Saved is marked after writing.
		/// </summary>
		public void SaveOnDevice(string preFix, bool saveAfterWrite = true) {
			
			ObscuredPrefs.SetString (preFix+"player_object_id", this.ObjectId);
			ObscuredPrefs.SetString (preFix+"player_id", this.ID);
			ObscuredPrefs.SetString (preFix+"player_fb_id", this.FB_id);
			ObscuredPrefs.SetString (preFix+"player_gc_id", this.GC_id);
			ObscuredPrefs.SetString (preFix+"player_gp_id", this.GP_id);
			ObscuredPrefs.SetString (preFix+"player_name", this.Name);
			ObscuredPrefs.SetFloat (preFix+"player_xp", this.XP);
			ObscuredPrefs.SetString (preFix+"player_country", this.CountryCode);
			
			ObscuredPrefs.SetString (preFix+"player_photo_id", this.PhotoID);
			ObscuredPrefs.SetInt (preFix+"player_photo_version", this.PhotoVersion);
			
			
			ObscuredPrefs.SetBool (preFix+"player_uploaded", this.Uploaded);
			
			this.Saved = true;
			
			if (saveAfterWrite)
				ObscuredPrefs.Save ();
		}
		
		/// <summary>
		/// Name falls back to SocialEx.GuestName when no name was stored. The result is marked as
		/// saved and not downloaded.
		/// </summary>
		public static SocialPlayerInfo LoadFromDevice(string preFix) {

			SocialPlayerInfo playerObject = new SocialPlayerInfo {

				ObjectId = ObscuredPrefs.GetString (preFix+"player_object_id"),
				ID = ObscuredPrefs.GetString (preFix+"player_id"),
				FB_id = ObscuredPrefs.GetString (preFix+"player_fb_id"),
				GC_id = ObscuredPrefs.GetString (preFix+"player_gc_id"),
				GP_id = ObscuredPrefs.GetString (preFix+"player_gp_id"),
				Name = ObscuredPrefs.GetString (preFix+"player_name",SocialEx.GuestName),
				XP = ObscuredPrefs.GetFloat (preFix+"player_xp"),
				CountryCode = ObscuredPrefs.GetString (preFix+"player_country"),
				
				PhotoID = ObscuredPrefs.GetString (preFix+"player_photo_id"),
				PhotoVersion = ObscuredPrefs.GetInt (preFix+"player_photo_version"),
				
				Uploaded = ObscuredPrefs.GetBool (preFix+"player_uploaded"),
				Saved = true,
				Downloaded = false
			};
			
			return playerObject;
		}
		
		/// <summary>
		/// Each key is deleted only if present, including player_friends, which SaveOnDevice does
		/// not write. ObscuredPrefs.Save is not called, so flushing is left to a later save.
		/// </summary>
		public static void DeleteFromDevice(string preFix = "") {
			
			if(ObscuredPrefs.HasKey(preFix+"player_object_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_object_id");
			
			if(ObscuredPrefs.HasKey(preFix+"player_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_id");
			
			if(ObscuredPrefs.HasKey(preFix+"player_fb_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_fb_id");
			
			if(ObscuredPrefs.HasKey(preFix+"player_gc_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_gc_id");

			if(ObscuredPrefs.HasKey(preFix+"player_gp_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_gp_id");
			
			if(ObscuredPrefs.HasKey(preFix+"player_name"))
				ObscuredPrefs.DeleteKey (preFix+"player_name");

			if(ObscuredPrefs.HasKey(preFix+"player_xp"))
				ObscuredPrefs.DeleteKey (preFix+"player_xp");
			
			if(ObscuredPrefs.HasKey(preFix+"player_friends"))
				ObscuredPrefs.DeleteKey (preFix+"player_friends");
			
			if(ObscuredPrefs.HasKey(preFix+"player_country"))
				ObscuredPrefs.DeleteKey (preFix+"player_country");
			
			if(ObscuredPrefs.HasKey(preFix+"player_photo_id"))
				ObscuredPrefs.DeleteKey (preFix+"player_photo_id");
			
			if(ObscuredPrefs.HasKey(preFix+"player_photo_version"))
				ObscuredPrefs.DeleteKey (preFix+"player_photo_version");
			
			if(ObscuredPrefs.HasKey(preFix+"player_uploaded"))
				ObscuredPrefs.DeleteKey (preFix+"player_uploaded");
		}
	}
}
