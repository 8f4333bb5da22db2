namespace Game
{
    public static class DropMgr
    {
        /// <summary>
        /// A catch that scored drops its fish into the player's caught fish; an empty one drops
        /// nothing.
        /// </summary>
        public static void checkFishDrop(bool empty, int fishid)
        {
            if (empty || GlobalData.Player.FishList.Contains(fishid))
            {
                return;
            }
            GlobalData.Player.FishList.Add(fishid);
        }
    }
}
