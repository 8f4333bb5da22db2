using LitJson;

namespace Game
{
		/// <summary>
    /// 播放动画所需节拍(钓鱼部分) 策划配置中id对应的是玩家关卡数量
    /// </summary>
    public class BeatsForFishingTemp : ConfigBaseTemp
	{
		/// <summary>
		/// Separate beat arrays for the sky and sea stages.
		/// </summary>
		public int[] beatSky;
		public int[] beatSea;
	}
}
