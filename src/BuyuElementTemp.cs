/*
 * Config row for a fishing QTE element. The QTE models read its Spine model name, the sound id for
 * each animation, beat counts, click type, click position and curve type.
 */
using LitJson;

namespace Game
{
    /// <summary>
    /// 捕鱼游戏的节拍条件
    /// </summary>
		public class BuyuElementTemp : ConfigBaseTemp
	{
		public int type;
		public string modelName;
		public int idleSoundID;
		public int collisionSoundID;
		public int warningSoundID;
		public int hitSoundID;
		public int moveBeats;
		public int preBeats;
		public int clickType;
        /// <summary>
        /// 参考GameConst.cs
        /// </summary>
		public int clickPos;
		public int curveType;
	}
}
