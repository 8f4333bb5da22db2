using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// What a prompt element does for QteMoveElementModel: a point (tap) or a line (hold).
    /// </summary>
    public interface IQteModel
    {
        void SetData(BuyuElementTemp temp, Action overCb, Action sucOverCb, float timediff, int holdTime, MoveData movedata, float stime);

        void OnHit();

        void OnWarning();

        void OnTouchBegin(int score, int pos);

        void OnTouchEnd();

        void OnOver();

        void SetTargetPos(Vector3 pos, float checkT, float curT);

        void SetGold();
    }
}
