using System;

namespace Game
{
    /// <summary>
    /// 图鉴: one song's record, its best score, best level and whether it was played without a miss.
    /// </summary>
    [Serializable]
    public class HandBookData
    {
        public int bgmId;
        public int maxScore;
        public int level;
        public bool full;

        public HandBookData(int bgmId)
        {
            this.bgmId = bgmId;
        }

        /// <summary>
        /// Keeps the best of each; checkType 1 is a catch.
        /// </summary>
        public void Check(int checkType, int score, int level, bool full)
        {
            if (score > maxScore)
            {
                maxScore = score;
            }
            if (level > this.level)
            {
                this.level = level;
            }
            this.full = this.full || full;
        }
    }
}
