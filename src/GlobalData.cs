using System.Collections.Generic;

namespace Game
{
    public enum PlayerStatus
    {
        Home,
        Fishing
    }

    /// <summary>
    /// The player: home data with the handbook, the fish caught, money and where the player is.
    /// </summary>
    public class PlayerData
    {
        public HomeMgr HomeData = new HomeMgr();
        public List<int> FishList = new List<int>();
        public PlayerStatus PStatus = PlayerStatus.Home;
        private int money;

        /// <summary>
        /// Every change is announced as "UpdateMoney".
        /// </summary>
        public int Money
        {
            get { return money; }
            set
            {
                money = value;
                GEventCenter<string>.Inst.DispatchEvent("UpdateMoney", null);
            }
        }
    }

    public static class GlobalData
    {
        public static PlayerData Player;

        /// <summary>
        /// Loads the player; a new player starts at home with nothing.
        /// </summary>
        public static void LoaderUser()
        {
            Player = new PlayerData();
        }
    }
}
