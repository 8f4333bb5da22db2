using LitJson;

namespace Game
{
    /// <summary>
    /// 元素轨迹, keyed by element type: the curve and its windows in curve time (0 to 1), as text.
    /// </summary>
    public class ElementTrackTemp : ConfigBaseTemp
	{
		public int[] startPos;
		public int[] endPos;
		public int[] centerPos;
		public string goodEnd;
		public string goodStart;
		public string hitTime;
		public string perfectRate;
		public string warningTime;
	}
}
