/*
 * Holds database table names as compile-time string constants, so callers refer to each table by
 * member name instead of repeating its text.
 */
using System; 

namespace VelvoNia.Helpers 
{
    public class DBTableName 
    {
        /// <summary>
        /// Being const, each value is copied into calling code when it compiles, so other
        /// assemblies using it must be rebuilt after a value changes.
        /// </summary>
        public const string Activity = "Activity";
        public const string Event = "Event_14_09_15";
        public const string EventShopPrices = "EventShopPrices";
        public const string Order = "Order";
        public const string Devices = "Devices";
        public const string Airplanes = "Airplanes_Android";
        public const string Missions = "Missions_Android";
        public const string PlayerInventory = "PlayerInventory_Android";
        public const string Shop = "Shop_Android";
        public const string CloudPrefs = "CloudPrefs_Android";
        public const string Challenges = "Challenges";
        public const string GameScore = "GameScore_Android";
        public const string PlayerInfo = "PlayerInfo_Android";
        public const string PlayerPhoto = "PlayerPhoto_Android";
        public const string ABTestVariations = "ABTestVariations";
        public const string ABTestPlayers = "ABTestPlayers";
        public const string Version = "Version_Android";
        /// <summary>
        /// Each value, not the member name, is the table name used, including any suffix.
        /// </summary>
        public const string Chat = "Chat_2015_06_22";
        public const string Merged = "Merged";
        public const string Robot_Testing = "Robot_Testing";
    }
}
