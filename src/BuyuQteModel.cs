/*
 * Component that, on Start, places its object at the start point of its assigned curve. On
 * curveOver it moves the object to a fixed point over 2 seconds, then destroys it.
 */
using UnityEngine;
using DG.Tweening;

namespace Game
{
	public class BuyuQteModel : MonoBehaviour
	{
		TimeBezierCurve tbc;

		private FishCurveParam curParam;
		private Vector3 targetVec = new Vector3(-2000,900,-55);
		// Use this for initialization
		void Start()
		{
			tbc = this.gameObject.AddComponent<TimeBezierCurve>();
			curveSet();
		}

		public FishCurveParam CurParam
		{
			set
			{
				curParam = value;
			}
			get
			{
				return curParam;
			}
		}

		private void curveSet()
		{//set curve

			// CurParam must be assigned before Start; otherwise the position is left as it was.
			if (curParam == null)
			{
				return;
			}

			tbc = this.gameObject.GetComponent<TimeBezierCurve>();
			this.gameObject.transform.position = curParam.startVec;
		}

		public void SetData()
		{
		}

		public void curveOver()
		{
			TweenUtil.Move(this.gameObject,targetVec,2,moveOver);
		}

		private void moveOver()
		{
			GameObject.Destroy(this.gameObject);
		}
	}
}
