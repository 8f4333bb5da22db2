/*
 * Plays a one-shot Spine effect and destroys its own GameObject when that animation completes.
 * Callers place it either at a fixed point through SetPos or pinned to a bone of another skeleton
 * through SetParam.
 */
using UnityEngine;

namespace Game
{
    public class ClickEffectModel : MonoBehaviour
    {
        private Spine.Unity.SkeletonAnimation anim;

        private void Start()
        {
            anim = gameObject.GetComponent<Spine.Unity.SkeletonAnimation>();
            // The handler is subscribed before SetAnimation, so completing the single non-looping
            // play on track 0 reaches onComplete and the Destroy.
            anim.state.Complete += onComplete;
            anim.state.SetAnimation(0, "effect", false);
        }

        public void SetPos(Vector3 vec)
        {
            transform.position = new Vector3(vec.x, vec.y, -58);
        }

        public void SetParam(Spine.Unity.SkeletonAnimation anim, string boneName)
        {
            Spine.Unity.BoneFollower bf = GetComponent<Spine.Unity.BoneFollower>();
            bf.skeletonRenderer = anim;
            bf.boneName = boneName;
            // With Z following off, the follower leaves z at the -58 set just below.
            bf.followZPosition = false;
            transform.position = new Vector3(0, 0, -58);
        }

        private void onComplete(Spine.TrackEntry trackEntry)
        {
            Destroy(gameObject);
        }
    }
}
