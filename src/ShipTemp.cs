/*
 * A ship's config row: health and three attack values, all plain integers.
 */
using LitJson;

namespace Game
{
    /// <summary>
    /// 船的配置表.
    /// </summary>
    public class ShipTemp : ConfigBaseTemp
	{
		public int health;
		public int attackFishing;
		public int attackShipping;
		public int attackStun;
	}
}
