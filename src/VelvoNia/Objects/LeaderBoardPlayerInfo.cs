/*
 * One leaderboard row: a social player's details plus the position in the board.
 */
using VelvoNia.Helpers;

namespace VelvoNia.Objects
{
    public class LeaderBoardPlayerInfo : SocialPlayerInfo, IPlayerInfo
    {
        public LeaderBoardPlayerInfo() { }

        /// <summary>
        /// The base constructor fills the player fields from the database object before the score
        /// and position are set here.
        /// </summary>
        public LeaderBoardPlayerInfo(DBObject dbo, int score, int position) 
        :base(dbo)
        {
            Score = score;
            Position = position;
        }

        /// <summary>
        /// Copies the identity, photo and score fields; Position stays at its default 0 unless the
        /// two-argument constructor sets it.
        /// </summary>
        public LeaderBoardPlayerInfo(SocialPlayerInfo playerInfo)
        {
             FB_id = playerInfo.FB_id ;
             GC_id = playerInfo.GC_id;
             GP_id = playerInfo.GP_id ;
             ID = playerInfo.ID ;
             Name = playerInfo.Name ;
             XP = playerInfo.XP ;
             Photo = playerInfo.Photo ;
             PhotoID = playerInfo.PhotoID ;
             PhotoVersion = playerInfo.PhotoVersion ;
             Score = playerInfo.Score;
        }

        public LeaderBoardPlayerInfo(SocialPlayerInfo playerInfo, int position)
            : this(playerInfo)
        {
            Position = position;
        }

        public int Position { get; set; } 
    }
}
