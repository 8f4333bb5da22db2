using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Plays the skeletons' animations on track 0.
    /// </summary>
    public static class SpineUtil
    {
        public static TrackEntry PlayAction(SkeletonAnimation anim, string name, bool loop = false, float speed = 1)
        {
            TrackEntry entry = anim.state.SetAnimation(0, name, loop);
            entry.TimeScale = speed;
            return entry;
        }

        /// <summary>
        /// Queues the animation after the current one, or after delay seconds when delay is set.
        /// </summary>
        public static TrackEntry AddAction(SkeletonAnimation anim, string name, bool loop, float delay = 0, float speed = 1)
        {
            TrackEntry entry = anim.state.AddAnimation(0, name, loop, delay);
            entry.TimeScale = speed;
            return entry;
        }

        public static void ChangeDataAsset(SkeletonRenderer anim, string path)
        {
            anim.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(path);
        }

        /// <summary>
        /// Plays the animation backwards from its end; speed is negative.
        /// </summary>
        public static TrackEntry RevertPlayAction(SkeletonAnimation anim, string name, bool loop, float speed)
        {
            TrackEntry entry = PlayAction(anim, name, loop, speed);
            entry.TrackTime = entry.AnimationEnd;
            return entry;
        }
    }
}
