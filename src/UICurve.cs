using System;
using FairyGUI;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Moves a UI object along a quadratic Bezier curve by step of t each Update, then calls back.
    /// </summary>
    public class UICurve
    {
        private GObject obj;
        private Vector3 startVec;
        private Vector3 centerVec;
        private Vector3 endVec;
        private float step;
        private float t;
        private Action onOver;

        /// <summary>
        /// setStart puts the object on the start at once.
        /// </summary>
        public void SetParams(GObject obj, Vector3 start, Vector3 center, Vector3 end, float step, Action onOver, bool setStart)
        {
            this.obj = obj;
            startVec = start;
            centerVec = center;
            endVec = end;
            this.step = step;
            this.onOver = onOver;
            t = 0;
            if (setStart)
            {
                obj.position = start;
            }
        }

        public void Update()
        {
            if (obj == null)
            {
                return;
            }
            t = Math.Min(1, t + step);
            obj.position = TimeBezierCurve.GetPoint(startVec, centerVec, endVec, t);
            if (t >= 1)
            {
                obj = null;
                if (onOver != null)
                {
                    onOver();
                }
            }
        }
    }
}
