/*
 * An event record is built from a DBObject of string-keyed values and can be turned back into a
 * JSON string or a DBObject. The constructor reads each known key only when it is present and
 * non-null, so absent keys leave properties at their defaults. It also derives Active from the
 * validity window at construction time. Serialize and Deserialize round-trip through LanvoraJSON;
 * Deserialize wraps the decoded dictionary in a DBObject and feeds it to the same constructor.
 * ConvertToDBObject writes a similar but not identical key set.
 */
using UnityEngine;
using System;
using VelvoNia.Wrappers;
using System.Linq;
using VelvoNia.Helpers;
using System.Collections.Generic;

namespace VelvoNia.Objects
{
    public class EventDBO
    {
        public EventDBO()
        { }

        /// <summary>
        /// For prizes, goals, settings and flags, the "_android" key wins when present and
        /// non-null; otherwise the plain key is used. DateTime.Parse and Boolean.Parse throw on
        /// text they cannot parse, and nothing here catches it, so one bad date or flag aborts
        /// construction. Booleans are read through ToString, so a stored bool true becomes "True",
        /// which Boolean.Parse accepts.
        /// </summary>
        public EventDBO(DBObject dbObject)
        {

            // Reused as the out target for every lookup, and each TryGetValue overwrites it, so no
            // value carries over to the next key.
            object temp = null;

            //event ID
            if (dbObject.TryGetValue("event_id", out temp) && temp != null)
                ID = temp.ToString();
            //Event name
            if (dbObject.TryGetValue("name", out temp) && temp != null)
                Name = temp.ToString();
            //Event description
            if (dbObject.TryGetValue("description", out temp) && temp != null)
                Description = temp.ToString();
            //Event Prizes
			if (dbObject.TryGetValue("prizes_android", out temp) && temp != null)
				Prizes = temp.ToString();
			else if (dbObject.TryGetValue("prizes", out temp) && temp != null)
				Prizes = temp.ToString();
            //Event Goals are optional
			if (dbObject.TryGetValue("goals_android", out temp) && temp != null)
				Goals = temp.ToString();
			else if (dbObject.TryGetValue("goals", out temp) && temp != null)
				Goals = temp.ToString();
            //Event validFrom
            if (dbObject.TryGetValue("validFrom", out temp) && temp != null)
                ValidFrom = DateTime.Parse(temp.ToString());
            //Event validTo
            if (dbObject.TryGetValue("validTo", out temp) && temp != null)
                ValidTo = DateTime.Parse(temp.ToString());
            //Event duration
            if (dbObject.TryGetValue("duration", out temp) && temp != null)
                Duration = temp.ToString();
            //Event isNew
            if (dbObject.TryGetValue("isNew", out temp) && temp != null)
                IsNew = Boolean.Parse(temp.ToString());
            //Event isVip
            if (dbObject.TryGetValue("isVip", out temp) && temp != null)
                IsVip = Boolean.Parse(temp.ToString());
            //Event enemy
            if (dbObject.TryGetValue("enemy", out temp) && temp != null)
                Enemy = temp.ToString();
            //Event airplane
            if (dbObject.TryGetValue("airplane", out temp) && temp != null)
                Airplane = temp.ToString();
            //Event weapon
            if (dbObject.TryGetValue("weapon", out temp) && temp != null)
                Weapon = temp.ToString();
            //Event missions
            if (dbObject.TryGetValue("missions", out temp) && temp != null)
                Missions = temp.ToString();
            //Event settings
			if (dbObject.TryGetValue("settings_android", out temp) && temp != null)
				Settings = temp.ToString();
			else if (dbObject.TryGetValue("settings", out temp) && temp != null)
				Settings = temp.ToString();
            //Event flags
			if (dbObject.TryGetValue("flags_android", out temp) && temp != null)
				Flags = temp.ToString();
			else if (dbObject.TryGetValue("flags", out temp) && temp != null)
				Flags = temp.ToString();
            //Event survival
            if (dbObject.TryGetValue("survival", out temp) && temp != null)
                survival = Boolean.Parse(temp.ToString());
            //Event Challenge Text
            if (dbObject.TryGetValue("chall_text", out temp) && temp != null)
                ChallengeText = temp.ToString();
            //Event is_free
            if (dbObject.TryGetValue("is_free", out temp) && temp != null)
                IsFree = Boolean.Parse(temp.ToString());
            //Event MinVersion
            if (dbObject.TryGetValue("minVersion", out temp) && temp != null)
                MinVersion = temp.ToString();

            // Computed once here and never refreshed. The window includes ValidFrom and excludes
            // ValidTo: for 10:00 to 12:00, 11:59 is active and 12:00 is not. A missing validTo
            // leaves DateTime.MinValue, so the event is never active; a missing validFrom leaves
            // MinValue, which any time passes.
            Active = (InternetTime.UTCNow >= ValidFrom && InternetTime.UTCNow < ValidTo); //active = wether is event within time range (valid date)
        }

        //id of event
        public string ID { get; set; }
        //true if validFrom <= Now < validTo
        public Boolean Active { get; set; }
        //was participating
        public Boolean Participate { get; set; }
        //event name
        public string Name { get; set; }
        //event description
        public string Description { get; set; }
        //prizes set by admins
        public string Prizes { get; set; }
        //goals are optional by event
        public string Goals { get; set; }
        public string Enemy { get; set; }
        public string Airplane { get; set; }
        public string Weapon { get; set; }
        public string Missions { get; set; }
        public string Settings { get; set; }
        public string Flags { get; set; }
        /// <summary>
        /// Stay at DateTime.MinValue when the source has no usable date.
        /// </summary>
        public DateTime ValidFrom { get; set; }
        public DateTime ValidTo { get; set; }
        public string Duration { get; set; }
        public bool IsVip { get; set; }
        /// <summary>
        /// Image and IsUpdated, like Participate, are not touched by the constructor, Serialize or
        /// ConvertToDBObject; they keep whatever a caller assigns.
        /// </summary>
        public string Image { get; set; }
        public bool survival { get; set; }
        public string ChallengeText { get; set; }
        public bool IsFree { get; set; }
        public string MinVersion { get; set; }
        public bool IsNew { get; set; }
        public bool IsUpdated { get; set; }

        //static conversion of a string to Event
        public static EventDBO Deserialize(string eventString)
        {
            //deserializing event from string
            Dictionary<string, object> resultDictionary = LanvoraJSON.dictionaryFromJson(eventString);
            // Goes through the same constructor as database records. Active is therefore
            // recomputed against the current time rather than restored, and unknown JSON keys are
            // ignored.
            EventDBO result = new EventDBO(new DBObject(resultDictionary));
            return result;
        }

        //serialize to a string
        public string Serialize()
        {
            // Writes only the plain key names, never the "_android" ones, so a deserialized copy
            // picks them up through the constructor's fallback. Dates go out through
            // DateTime.ToString and come back through DateTime.Parse. Active, Participate, Image
            // and IsUpdated are left out.
            Dictionary<string, object> eventDictionary = new Dictionary<string, object>();
            eventDictionary["event_id"] = ID;
            eventDictionary["name"] = Name;
            eventDictionary["description"] = Description;
            eventDictionary["prizes"] = Prizes;
            eventDictionary["goals"] = Goals;
            eventDictionary["validFrom"] = ValidFrom.ToString();
            eventDictionary["validTo"] = ValidTo.ToString();
            eventDictionary["duration"] = Duration;
            // Booleans are stored as bool values, and the constructor reads them back through
            // ToString and Boolean.Parse.
            eventDictionary["isVip"] = IsVip;
            eventDictionary["enemy"] = Enemy;
            eventDictionary["airplane"] = Airplane;
            eventDictionary["weapon"] = Weapon;
            eventDictionary["missions"] = Missions;
            eventDictionary["settings"] = Settings;
            eventDictionary["flags"] = Flags;
            eventDictionary["survival"] = survival;
            eventDictionary["chall_text"] = ChallengeText;
            eventDictionary["is_free"] = IsFree;
            eventDictionary["minVersion"] = MinVersion;
            eventDictionary["isNew"] = IsNew;

            string eventString = LanvoraJSON.jsonEncode(eventDictionary);
            return eventString;
        }

        /// <summary>
        /// Differs from Serialize in its key set: it adds "active" with the value computed at
        /// construction and leaves out "isNew". Like Serialize, it writes the plain keys, not the
        /// "_android" variants.
        /// </summary>
        public DBObject ConvertToDBObject()
        {
            DBObject dbo = new DBObject();
            dbo["active"] = this.Active;
            dbo["airplane"] = this.Airplane;
            dbo["description"] = this.Description;
            dbo["duration"] = this.Duration;
            dbo["enemy"] = this.Enemy;
            dbo["weapon"] = this.Weapon;
            dbo["event_id"] = this.ID;
            dbo["goals"] = this.Goals;
            dbo["prizes"] = this.Prizes;
            dbo["name"] = this.Name;
            dbo["survival"] = this.survival;
            dbo["missions"] = this.Missions;
            dbo["settings"] = this.Settings;
            dbo["flags"] = this.Flags;
            dbo["validFrom"] = this.ValidFrom.ToString();
            dbo["validTo"] = this.ValidTo.ToString();
            dbo["isVip"] = this.IsVip;
            dbo["chall_text"] = this.ChallengeText;
            dbo["is_free"] = this.IsFree;
            dbo["minVersion"] = this.MinVersion;

            return dbo;
        }
    }
}
