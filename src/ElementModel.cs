/*
 * Drives a looping Spine element across the scene. Awake parents it under the scene object, and
 * Start calls ReBorn. ReBorn raises UseFlag, places the element at startVec, loops its animation
 * and tweens it linearly to endVec over five seconds. When the tween finishes, useOver clears
 * UseFlag and parks the element at cacheVec, and ReBorn can be called again to reuse the same
 * object.
 */
using Common;
using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class ElementModel : MonoBehaviour
    {
        private static Vector3 cacheVec = new Vector3(-10000, 0, 0);
        private static Vector3 startVec = new Vector3(1500, -283, -33);
        private static Vector3 endVec = new Vector3(-1500, -283, -33);
        private string path;
        private string elename = string.Empty;
        public string Name
        {
            get
            {
                return elename;
            }
            set
            {
                elename = value;
            }
        }
        private Spine.Unity.SkeletonAnimation anim;//持有动画

        public bool UseFlag;
        private Tweener tw;

        private void Awake()
        {
            transform.SetParent(BuyuManager.Inst.scene.transform);
            anim = GetComponent<Spine.Unity.SkeletonAnimation>();
        }

        private void Start()
        {
            ReBorn();
        }

        //执行移动
        void DoMove()
        {
            // The tween moves the local position while ReBorn sets the world position, so endVec
            // is measured relative to the parent set in Awake.
            tw = transform.DOLocalMove(endVec, 5f);
            tw.SetEase(Ease.Linear);
            tw.OnComplete(useOver);
        }

        //出界
        private void useOver()
        {
            UseFlag = false;
            transform.position = cacheVec;
        }

        public void ReBorn()
        {
            //播放动画
            UseFlag = true;
            transform.position = startVec;
            SpineUtil.PlayAction(anim, "animation", true);
            DoMove();
        }

        #region 

        public void Dispose()
        {
            Destroy(gameObject);
        }

        #endregion
    }
}
