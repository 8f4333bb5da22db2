using LitJson;

namespace Game
{
    /// <summary>
    /// 猫的声音配置表
    /// </summary>
    public class CatSoundTemp : ConfigBaseTemp
	{
		/// <summary>
		/// spine名哎
		/// </summary>
		public string animation;
        /// <summary>
        /// 猫的声音
        /// </summary>
		public int soundID;
	}
}
