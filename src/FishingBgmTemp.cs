using LitJson;

namespace Game
{
    /// <summary>
    /// 钓鱼的歌曲: a song of a fish; its beat map is beatmap/beatMap_{id}.
    /// </summary>
    public class FishingBgmTemp : ConfigBaseTemp
	{
		public int musicID;
		public string musicBPM;
		/// <summary>
		/// Milliseconds.
		/// </summary>
		public int musicLength;
		/// <summary>
		/// Start and end of the song select's preview, in milliseconds.
		/// </summary>
		public int[] previewMusic;
		public int fishingLevel;
	}
}
