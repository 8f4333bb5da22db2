namespace Game
{
    /// <summary>
    /// The round's score: a point for every good or perfect touch. The combo (ClickCount) counts
    /// the touches since the last miss.
    /// </summary>
    public class QteScoreMgr
    {
        private int allCount;

        public int curScore;
        public int goodCount;
        public int perfectCount;
        public int missCount;
        public int ClickCount;
        public int maxCombo;

        /// <summary>
        /// allCount: the most points the round can give.
        /// </summary>
        public QteScoreMgr(int allCount)
        {
            this.allCount = allCount;
        }

        public int Score
        {
            get { return curScore; }
        }

        /// <summary>
        /// No miss in the round.
        /// </summary>
        public bool AllCombo
        {
            get { return missCount == 0; }
        }

        /// <summary>
        /// type 0 good, 1 perfect; announced as "UpdateScore".
        /// </summary>
        public void SetScore(int type)
        {
            if (type == 1)
            {
                perfectCount++;
            }
            else
            {
                goodCount++;
            }
            curScore++;
            ClickCount++;
            if (ClickCount > maxCombo)
            {
                maxCombo = ClickCount;
            }
            GEventCenter<string>.Inst.DispatchEvent("UpdateScore", null);
        }

        /// <summary>
        /// A missed point prompt or a failed hold: both count as a miss and end the combo.
        /// </summary>
        public void SetMiss(bool point)
        {
            missCount++;
            ClickCount = 0;
        }

        /// <summary>
        /// The rank, 1 to 4, from the share of allCount reached: under 60 %, from 60 %, from 80 %,
        /// from 95 %.
        /// </summary>
        public int GetLevel()
        {
            float share = allCount == 0 ? 1 : (float)curScore / allCount;
            if (share >= 0.95f)
            {
                return 4;
            }
            if (share >= 0.8f)
            {
                return 3;
            }
            if (share >= 0.6f)
            {
                return 2;
            }
            return 1;
        }
    }
}
