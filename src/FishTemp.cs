using LitJson;

namespace Game
{
    /// <summary>
    /// 鱼的配置表: a fish of the song select and its songs, easiest first.
    /// </summary>
    public class FishTemp : ConfigBaseTemp
	{
		public string name;
		public string desc;
		public string icon;
		public string model;
		/// <summary>
		/// Ship HP lost on each miss.
		/// </summary>
		public int attack;
		/// <summary>
		/// Lowest and highest scale, upper bound excluded.
		/// </summary>
		public int[] scale;
		public int[] fishingBgmId;
		/// <summary>
		/// The final jump: centre x, centre height above the fish, end x, end y.
		/// </summary>
		public int[] endJumpParam;
		/// <summary>
		/// Nonzero: no record shows until the fish is in the player's FishList.
		/// </summary>
		public int openNeed;
	}
}
