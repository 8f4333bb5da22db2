namespace Game
{
    /// <summary>
    /// The player's settings. A setting a panel listens to announces its change.
    /// </summary>
    public static class GameConst
    {
        public static int GameSpeedIndex = 3;
        /// <summary>
        /// Input delay in seconds, from the calibration panel.
        /// </summary>
        public static float QteDealyTime = 0;
        /// <summary>
        /// 2 once the song select's guide has been shown.
        /// </summary>
        public static int IsFirst = 1;
        public static bool isGuide = false;

        private static int clickRangeType = 1;
        private static int isHideHitPoint = 1;

        /// <summary>
        /// 1 or 2; announced as "ChangeClickRange".
        /// </summary>
        public static int ClickRangeType
        {
            get { return clickRangeType; }
            set
            {
                clickRangeType = value;
                GEventCenter<string>.Inst.DispatchEvent("ChangeClickRange", null);
            }
        }

        /// <summary>
        /// 1 shows the hit markers, 2 hides them; announced as "ChangeHitPoint".
        /// </summary>
        public static int IsHideHitPoint
        {
            get { return isHideHitPoint; }
            set
            {
                isHideHitPoint = value;
                GEventCenter<string>.Inst.DispatchEvent("ChangeHitPoint", null);
            }
        }
    }
}
