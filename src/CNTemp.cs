using LitJson;

namespace Game
{
		/// <summary>
    /// 需要国际化的文字rep.即游戏叙述.
    /// </summary>
    public class CNTemp : ConfigBaseTemp
	{
		/// <summary>
		/// Text for this row, looked up by its id.
		/// </summary>
		public string word;
	}
}
