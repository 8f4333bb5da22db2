/*
 * Plays the combo_levelup Spine animation whenever the object becomes active, and deactivates the
 * object once that animation completes. Each later SetActive(true) then replays it through
 * OnEnable.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Common;

namespace Game
{
    public class ComboEffectHold : MonoBehaviour
    {
        private bool inited = false;
        private SkeletonAnimation Anim;
        public int holdTimes = 3;

        void Start()
        {
            init();
            SpineUtil.PlayAction(Anim, "combo_levelup", false);
        }

        void OnEnable()
        {
            init();
            SpineUtil.PlayAction(Anim, "combo_levelup", false);
        }

        void onComplete(TrackEntry t)
        {
            if (t.animation.name == "combo_levelup")
            {
                gameObject.SetActive(false);
            }
        }

        private void init()
        {
            // The guard keeps onComplete subscribed only once, because both OnEnable and Start
            // call init and OnEnable runs again on every reactivation.
            if (inited)
            {
                return;
            }
            Anim = GetComponent<SkeletonAnimation>();
            Anim.state.Complete += onComplete;
            inited = true;
        }
    }
}
