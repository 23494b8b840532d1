/*
 * Holds preference key names as string constants, so callers share one spelling. Because they are
 * const, each value is compiled into every caller. Changing a value also means data already stored
 * under the old string is no longer found through the new one.
 */
namespace VelvoNia.Wrappers 
{
    /// <summary>
    /// Some values begin or end with an underscore, such as "_upgrade" or "mission_ach_progress_",
    /// so they act as key fragments rather than whole keys.
    /// </summary>
    public class CloudPrefsKey
    {
        public const string player_coins = "player_coins";
        public const string player_gems = "player_gems";
        public const string player_event_points = "player_event_points";
        public const string player_energy = "player_energy";
        public const string player_max_energy = "player_max_energy";
        public const string player_energy_date_time = "player_energy_date_time";
        public const string daily_reward_day_sequence = "daily_reward_day_sequence";
        public const string daily_reward_last_played_day_of_year = "daily_reward_last_played_day_of_year";
        public const string s_max_distance_survival = "s_max_distance_survival";
        public const string s_last_distance_survival = "s_last_distance_survival";
        public const string playerChangedName = "playerChangedName";
        public const string last_league = "last_league";
        public const string ach_prefix = "ach";
        public const string ach_claimed_reward_prefix = "ach_claimed_reward";
        public const string ev_reward_collected_prefix = "ev_reward_collected";
        /// <summary>
        /// These three prefixes end with an underscore, while ach_prefix and the other prefix
        /// constants do not. A key built by joining one of the others to more text gets no
        /// separator from the constant.
        /// </summary>
        public const string mission_ach_progress = "mission_ach_progress_";
        public const string glob_ach_sent = "glob_ach_sent_";
        public const string last_played_mission_encoded_id_prefix = "last_played_mission_eid_";
        public const string last_played_type = "last_played_type";  
        public const string last_played_event_id = "last_played_event_id";
        public const string score_mission_prefix = "score_mission_";
        public const string upgrade_suffix = "_upgrade";
        public const string ammo_suffix = "_ammo";
        public const string stats_killed = "stats_killed";
        public const string stats_spawned = "stats_spawned";
        public const string stats_weapon = "stats_weapon";
        public const string stats_bombs = "stats_bombs";
    }
}
