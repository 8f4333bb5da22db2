using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Moves its object along a quadratic Bezier curve from a start through a centre to an end,
    /// over continueTime seconds from a start time. t runs from 0 to 1; reaching the end calls back.
    /// </summary>
    public class TimeBezierCurve : MonoBehaviour
    {
        public float t;
        public float continueTime;
        /// <summary>
        /// False: the owner calls UpdateTime.
        /// </summary>
        public bool SelfUpdate = true;

        private Vector3 startVec;
        private Vector3 centerVec;
        private Vector3 endVec;
        private float startTime;
        private int changeType;
        private bool running;
        private bool paused;
        private bool turn;
        private bool flip;
        private Action onOver;

        /// <summary>
        /// How time maps to t: 0 evenly, 1 speeding up, 2 slowing down.
        /// </summary>
        public void SetChangeType(int type)
        {
            changeType = type;
        }

        public void SetCurveParams(Vector3 s, Vector3 c, Vector3 e, float stime, float continueTime, Action onOver)
        {
            startVec = s;
            centerVec = c;
            endVec = e;
            startTime = stime;
            this.continueTime = continueTime;
            this.onOver = onOver;
            t = 0;
            running = true;
            paused = false;
            turn = false;
            UpdateTime();
        }

        /// <summary>
        /// The fish's jump: a curve that starts now, drives itself and turns the fish along it.
        /// </summary>
        public void SetFishParams(Vector3 s, Vector3 c, Vector3 e, float time, Action onOver, bool flip)
        {
            SelfUpdate = true;
            this.flip = flip;
            SetCurveParams(s, c, e, Time.time, time, onOver);
            turn = true;
        }

        private void Update()
        {
            if (SelfUpdate)
            {
                UpdateTime();
            }
        }

        public void UpdateTime()
        {
            if (!running || paused)
            {
                return;
            }
            float p = continueTime <= 0 ? 1 : Mathf.Clamp01((Time.time - startTime) / continueTime);
            t = changeType == 1 ? p * p : changeType == 2 ? 1 - (1 - p) * (1 - p) : p;
            transform.position = GetCheckTPos(t);
            if (turn)
            {
                Vector3 dir = 2 * (1 - t) * (centerVec - startVec) + 2 * t * (endVec - centerVec);
                transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + (flip ? 180 : 0));
            }
            if (p >= 1)
            {
                running = false;
                if (onOver != null)
                {
                    onOver();
                }
            }
        }

        public Vector3 GetCheckTPos(float t)
        {
            return GetPoint(startVec, centerVec, endVec, t);
        }

        public static Vector3 GetPoint(Vector3 s, Vector3 c, Vector3 e, float t)
        {
            return (1 - t) * (1 - t) * s + 2 * t * (1 - t) * c + t * t * e;
        }

        /// <summary>
        /// Holds t where it is.
        /// </summary>
        public void Pause()
        {
            paused = true;
        }

        /// <summary>
        /// Ends the curve where it stands, without the callback.
        /// </summary>
        public void Stop()
        {
            running = false;
        }
    }
}
