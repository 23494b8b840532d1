/*
 * Stores long scores keyed by ScoreTypes. A key that is absent reads as zero. A set can be limited
 * so that it only raises an existing score. The public methods take object and cast it, so the
 * argument must unbox to ScoreTypes.
 */
using System.Collections.Generic;
using VelvoNia.Helpers;

namespace VelvoNia.Objects
{
    public class SocialScore : Dictionary<ScoreTypes, long>
    {
        public SocialScore()
        {
        }

        /// <summary>
        /// Copies every key and value into a new dictionary, so later changes to one do not affect
        /// the other.
        /// </summary>
        public SocialScore(SocialScore original)
        {
            foreach (var scoreType in original.Keys)
            {
                this[scoreType] = original[scoreType];
            }
        }

        public SocialScore(ScoreTypes scoreType, long value)
        {
            this.SetScoreInternal(scoreType, value);
        }

        private void SetScoreInternal(ScoreTypes scoreType, long value, bool overwriteHigherScore = true)
        {
            // With overwriteHigherScore false, a stored 5 stays when 3 is given. A negative value
            // for a missing key is never stored, because the missing key reads as 0.
            if (overwriteHigherScore || this.GetScore(scoreType) < value)
            {
                this[scoreType] = value;
            }
        }

        public void SetScore(object scoreType, long value, bool overwriteHigherScore = true)
        {
            this.SetScoreInternal((ScoreTypes)scoreType, value, overwriteHigherScore);
        }


        private long GetScoreInternal(ScoreTypes scoreType)
        {
            if (this.ContainsKey(scoreType))
            {
                return this[scoreType];
            }

            return 0;
        }

        public long GetScore(object scoreType)
        {
            return this.GetScoreInternal((ScoreTypes)scoreType);
        }
    }
}
