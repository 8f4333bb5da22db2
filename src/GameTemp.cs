using LitJson;

namespace Game
{
    /// <summary>
    /// 游戏全局配置, row 1.
    /// </summary>
    public class GameTemp : ConfigBaseTemp
	{
		/// <summary>
		/// Prompt speeds, picked by GameConst.GameSpeedIndex.
		/// </summary>
		public int[] speed;
		public int[] preLoadSoundID;
	}
}
