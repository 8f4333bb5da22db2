namespace Game
{
    public static class RandomUtil
    {
        private static System.Random random = new System.Random();

        /// <summary>
        /// 0 up to max, max excluded.
        /// </summary>
        public static int Random(int max)
        {
            return random.Next(max);
        }

        /// <summary>
        /// min up to max, max excluded.
        /// </summary>
        public static int Random(int min, int max)
        {
            return random.Next(min, max);
        }
    }
}
