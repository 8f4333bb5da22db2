// Stand-in for the Spine runtime and Spine-Unity, which cannot be had here. Skeleton data is missing
// art, so every skeleton is a placeholder whose every animation lasts one fixed time; the animation
// state still plays, queues, loops, reverses and fires its Start and Complete events as the game's
// scripts expect. Not Spine's code.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    public class Animation
    {
        public readonly string name;
        public readonly float Duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            Duration = duration;
        }

        public string Name { get { return name; } }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool Loop;
        public float Delay;
        public float TimeScale = 1;
        public float TrackTime;
        internal TrackEntry next;
        internal bool completed;

        public Animation Animation { get { return animation; } }

        public float AnimationEnd { get { return animation.Duration; } }

        /// <summary>Where the animation stands: wraps while looping, held at the ends otherwise.</summary>
        public float AnimationTime
        {
            get
            {
                if (Loop) return TrackTime % AnimationEnd;
                return TrackTime < 0 ? 0 : TrackTime > AnimationEnd ? AnimationEnd : TrackTime;
            }
        }
    }

    public class AnimationState
    {
        /// <summary>How long every animation of a placeholder skeleton lasts.</summary>
        public const float PlaceholderDuration = 1.2f;

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        public TrackEntry GetCurrent(int trackIndex)
        {
            tracks.TryGetValue(trackIndex, out var e);
            return e;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry { animation = new Animation(animationName, PlaceholderDuration), Loop = loop };
            tracks[trackIndex] = e;
            Start?.Invoke(e);
            return e;
        }

        /// <summary>Queues after the last entry of the track; a delay of 0 or less waits for its end.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null) return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null) last = last.next;
            last.next = new TrackEntry { animation = new Animation(animationName, PlaceholderDuration), Loop = loop, Delay = delay };
            return last.next;
        }

        public void ClearTracks() { tracks.Clear(); }

        internal void Update(float dt)
        {
            foreach (var index in new List<int>(tracks.Keys))
            {
                var e = GetCurrent(index);
                if (e == null) continue;
                float before = e.TrackTime;
                e.TrackTime += dt * e.TimeScale;
                bool ended = e.TimeScale < 0 ? e.TrackTime <= 0 && before > 0
                    : e.Loop ? (int)(e.TrackTime / e.AnimationEnd) > (int)(before / e.AnimationEnd)
                    : e.TrackTime >= e.AnimationEnd && !e.completed;
                if (ended)
                {
                    e.completed = true;
                    Complete?.Invoke(e);
                    if (GetCurrent(index) != e) continue;
                }
                var next = e.next;
                if (next != null && (next.Delay > 0 ? e.TrackTime >= next.Delay : e.completed))
                {
                    tracks[index] = next;
                    Start?.Invoke(next);
                }
            }
        }
    }

    public class Skeleton
    {
        public bool flipX;
        public float A = 1;

        public bool FlipX
        {
            get { return flipX; }
            set { flipX = value; }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>Missing art: a blank skeleton named by its path.</summary>
    public class SkeletonDataAsset : Object
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public Skeleton skeleton = new Skeleton();

        public virtual void Initialize(bool overwrite)
        {
            if (overwrite) skeleton = new Skeleton();
        }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public AnimationState state = new AnimationState();
        public float timeScale = 1;

        /// <summary>The animation playing on track 0.</summary>
        public string AnimationName
        {
            get
            {
                var e = state.GetCurrent(0);
                return e == null ? null : e.animation.name;
            }
        }

        /// <summary>Rebuilding drops the animation state and its handlers.</summary>
        public override void Initialize(bool overwrite)
        {
            base.Initialize(overwrite);
            if (overwrite) state = new AnimationState();
        }

        public void ClearState() { state.ClearTracks(); }

        void Update() { state.Update(Time.deltaTime * timeScale); }
    }

    public class BoneFollower : MonoBehaviour
    {
        public SkeletonRenderer skeletonRenderer;
        public string boneName;
        public bool followZPosition = true;

        public bool SetBone(string name)
        {
            boneName = name;
            return true;
        }
    }
}
