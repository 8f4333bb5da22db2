/*
 * Maps element types to the sky or sea lane, and builds the time-sorted beat list for a music
 * track from its beat map configuration while collecting the distinct element ids the track uses.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
	public class BuyuConst
	{
		public const int Pos_sky = 1;
		public const int Pos_sea = 2;
		public BuyuConst ()
		{
		}

		/// <summary>
		/// Types 1 and 3 map to sky and types 2 and 4 map to sea; any other type returns 0, which
		/// matches neither lane.
		/// </summary>
		public static int GetPos (int type)
		{
			int pos = 0;
			switch (type) {
			case 1:
				pos = Pos_sky;
				break;
			case 2:
				pos = Pos_sea;
				break;
			case 3:
				pos = Pos_sky;
				break;
			case 4:
				pos = Pos_sea;
				break;
			}
			return pos;
		}

		public static List<BuyuBeatData> LoadBeatData (int musicId,float timediff, ref List<int> initList)
		{
            // timediff is seconds per half beat, while beat times are in milliseconds, so 0.25 s
            // becomes 250.
            float timespace = timediff * 1000 ;
			ConfigMap<BuyuBeatTemp> datamap = new ConfigMap<BuyuBeatTemp> ("beatmap/beatMap_" + musicId, false);
			int count = datamap.Count;
			BuyuBeatTemp beat = null;
			List<BuyuBeatData> resList = new List<BuyuBeatData> ();
			BuyuElementTemp temp = null;

			float createTime = 0;
			// Beat map entries are read by keys 1 through Count.
			for (int i = 1; i <= count; i++) {
				beat = datamap.Get (i);
				temp = AppMain.Inst.ConfigMgr.BuyuElementConfig.Get (beat.elementID);
				// The spawn time is moved earlier by the element's lead half beats, scaled by game
				// speed. For example, time 4000 with preBeats 2, timespace 250 and speed 1 gives
				// 3500.
				createTime = beat.time - temp.preBeats * timespace / BuyuManager.Inst.gameSpeed;
				//事件id
				//创建时间
				//长度
				resList.Add (new BuyuBeatData (beat.elementID, createTime, beat.holdTime));

				if (!initList.Contains(beat.elementID))
				{
					initList.Add(beat.elementID);
				}
			}
			// Sorting by createTime lets BuyuManager.Tick scan from its next index and stop at the
			// first future entry.
			resList.Sort ();
			Debug.Log("beatedata over");
			return resList;
		}
	}
}
