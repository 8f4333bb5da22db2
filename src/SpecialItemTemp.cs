using LitJson;

namespace Game
{
    /// <summary>
    /// 家园物品: sizeType 1 to 8 is its shape on a grid's four cells.
    /// </summary>
    public class SpecialItemTemp : ConfigBaseTemp
	{
		public int sizeType;
	}
}
