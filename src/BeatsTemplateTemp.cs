using LitJson;

namespace Game
{
    /// <summary>
    /// 乐谱模版
    /// </summary>
    public class BeatsTemplateTemp : ConfigBaseTemp
	{
        /// <summary>
        /// 节拍数组
        /// </summary>
		public int[] beats;
        /// <summary>
        /// 每小节持续时间
        /// </summary>
		public int bpm;
        /// <summary>
        /// 提前动画时长
        /// </summary>
		public int preAnimation;
	}
}
