/*
 * A string-keyed dictionary of object values that serves as the record sent to and read from the
 * database adapter; it can start empty, copy another dictionary's entries, or be filled from
 * player info.
 */
using System.Collections.Generic;

namespace VelvoNia.Objects
{
    public class DBObject : Dictionary<string, object>
    {
        public DBObject()
        { }

        /// <summary>
        /// Copies the entries one at a time; a null argument throws when its Keys are read.
        /// </summary>
        public DBObject(Dictionary<string, object> dbObject)
        {
            foreach (string key in dbObject.Keys)
                this[key] = dbObject[key];
        }
        
        public DBObject(SocialPlayerInfo playerInfo)
        {
            this["player_id"] = playerInfo.ID;
            this["player_name"] = playerInfo.Name;
            this["player_xp"] = playerInfo.XP;
            this["fb_id"] = playerInfo.FB_id;
            // Game Center and Google Play ids are keyed by the enum member names, not by fixed
            // strings.
            this[Helpers.SocialTypes.GameCenter.ToString()] = playerInfo.GC_id;
            this[Helpers.SocialTypes.GooglePlay.ToString()] = playerInfo.GP_id;
            this["country"] = playerInfo.CountryCode;
            this["photo_id"] = playerInfo.PhotoID;
            this["photo_version"] = playerInfo.PhotoVersion;
        }
    }
}
