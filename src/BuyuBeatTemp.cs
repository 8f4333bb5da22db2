using LitJson;

namespace Game
{
		/// <summary>
    /// 策划的捕鱼节拍表,填充策划数据
    /// </summary>
    public class BuyuBeatTemp : ConfigBaseTemp
	{
		/// <summary>
        /// 时间
        /// </summary>
		public int time;
        /// <summary>
        /// 元素配置中的ID
        /// </summary>
		public int elementID;
        /// <summary>
        /// 持有时间
        /// </summary>
		public int holdTime;
	}
}
