/*
 * Config row for an achievement: display fields, type, target, required count and award.
 */
using LitJson;

namespace Game
{
	public class AchieveTemp : ConfigBaseTemp
	{
		public int sort;
		public string name;
		public string desc;
		public string icon;
		public int type;
		public int needType;
		public int typeTarget;
		public int times;
		public int awardType;
		public int award;
	}
}
