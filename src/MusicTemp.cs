using LitJson;

namespace Game
{
    /// <summary>
    /// 音乐音效: a sound's clip under Resources and its volume in percent.
    /// </summary>
    public class MusicTemp : ConfigBaseTemp
	{
		public string path;
		public int volumePower;
	}
}
