/*
 * Config row for a bait: display assets, small and big fish count arrays, big fish ids.
 */
using LitJson;

namespace Game
{
    public class BaitTemp : ConfigBaseTemp
	{
		public string name;
		public string desc;
		public string icon;
		public string pic;
		public int[] smallFishCount;
		public int[] bigFishCount;
		public int[] bigFishID;
		public int wave;
		public int baitType;
	}
}
