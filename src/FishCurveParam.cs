/*
 * Holds the three control points and duration of a quadratic Bezier curve, plus flags for flipping
 * and for whether the curve is in use.
 */
using UnityEngine;

namespace Game
{
	public class FishCurveParam
	{
		public Vector3 startVec;
		public Vector3 endVec;
		public Vector3 centerVec;
		public float time;
		public bool flip;
		public bool UseDataing;
		public FishCurveParam()
		{

		}

		public void SetData(Vector3 s,Vector3 c,Vector3 e , float t)
		{
			startVec = s;
			centerVec = c;
			endVec = e;
			time = t;
			UseDataing = true;
		}

		public Vector3 GetMarkVec()
		{
			float t = 0.75f;
			// Point at t = 0.75: 0.0625 of start, 0.375 of center and 0.5625 of end.
			return (1 - t) * (1 - t) * startVec + 2 * t * (1 - t) * centerVec + t * t * endVec;
		}

		/// <summary>
		/// Leaves time and flip as they were.
		/// </summary>
		public void Clear()
		{
			UseDataing = false;
			startVec = Vector3.zero;
			endVec = Vector3.zero;
			centerVec = Vector3.zero;
		}
	}
}
