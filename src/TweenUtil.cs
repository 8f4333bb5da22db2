using System;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public static class TweenUtil
    {
        /// <summary>
        /// Moves the object to target over t seconds, then calls onOver.
        /// </summary>
        public static void Move(GameObject go, Vector3 target, float t, Action onOver)
        {
            go.transform.DOMove(target, t).OnComplete(() => onOver());
        }
    }
}
