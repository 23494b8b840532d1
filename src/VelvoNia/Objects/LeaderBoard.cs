/*
 * One leaderboard: the player, leaderboard type, score type and event it is for, flags for its
 * download and preparation state, and the player rows it holds.
 */
using Parse;
using VelvoNia.Helpers;
using VelvoNia.Objects;
using System;
using System.Collections.Generic;

namespace VelvoNia.Objects
{
    public partial class LeaderBoard
    {

        public string player_id { get; set; }
        public VelvoNia.Helpers.LeaderboardTypes leaderboard_type { get; set; }
        public VelvoNia.Helpers.ScoreTypes score_type { get; set; }
        public string event_id { get; set; }
        public bool Download { get; set; }
        public bool Downloading { get; set; }
        /// <summary>
        /// Boolean that says whether this leaderboard is download and prepared / merged with other leaderboards
        /// </summary>
        public bool Prepared { get; set; }
        public List<LeaderBoardPlayerInfo> Players { get; set; }

        /// <summary>
        /// Static, so one value is shared by every LeaderBoard instance.
        /// </summary>
        public static int top_count = 50;
        public static int before_player = 2;
        public static int after_player = 1;
    }
}
