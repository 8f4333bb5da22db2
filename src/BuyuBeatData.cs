/*
 * One scheduled beat element, holding its element id, hold length and spawn time; instances
 * compare by spawn time, so sorting a list puts it in time order.
 */
using System;
using UnityEngine;

namespace Game
{
	public class BuyuBeatData : IComparable<BuyuBeatData>
	{
		public int eleId;
		public int length;
		public float createTime;

		public BuyuBeatData (int id, float ctime, int len)
		{
			eleId = id;
			length = len;
			createTime = ctime;
		}

		public int CompareTo (BuyuBeatData a)
		{
			if (a.createTime < createTime) {
				return 1;
			}
			if (a.createTime > createTime) {
				return -1;
			}
			return 0;
		}
	}
}
