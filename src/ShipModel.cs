/*
 * Switches a ship's Spine skeleton between three levels, each with its own default loop. Rising
 * from level 1 plays fLevelup1 and queues fDefault2. Reaching 3 and dropping down instead play a
 * level-up animation through RevertPlayAction at a negative multiple of AnimSpeed, and leave a
 * follow-up in replaycb. Update polls that track and, once its time is within 0.1 of zero, runs
 * replaycb once and clears both fields. LevelUp sets curLevel at its end, so follow-ups that read
 * DefaultName later get the new level's loop.
 */
using Common;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    public class ShipModel : MonoBehaviour
    {
        private ShipTemp shiptemp;
        //船的数据
        private ShipData shipdata;
        //用于集中管理模型上层需要操作的东西，比如说动画等
        public SkeletonAnimation Anim;
        public float AnimSpeed = 1f;

        private int curLevel = 1;

        private void Awake()
        {
            Anim = gameObject.GetComponent<SkeletonAnimation>();
            init();
            Anim.Initialize(true);
        }

        void init()
        {
            SpineUtil.ChangeDataAsset(Anim, ResUtil.GetShipDataAssetPath("zhuti_chuan1"));
        }

        /// <summary>
        /// 改变ship状态
        /// </summary>
        /// <param name="targetlevel"></param>
        public void LevelUp(int targetlevel)
        {
            //不变
            if (targetlevel == curLevel || targetlevel > 3)
            {
                return;
            }
            //变强
            if (targetlevel > curLevel)
            {
                // Example: going from 1 to 3 runs Level1To2 and then Level2To3 in the same call,
                // and only Level2To3 sets tc and replaycb; going from 2 to 3 runs only Level2To3.
                if (curLevel == 1)
                {
                    Level1To2();
                }
                if (targetlevel == 3)
                {
                    Level2To3();
                }
            }
            //变弱
            else
            {
                // A target of 2 from level 3 also reaches Level3To1, whose follow-up then plays
                // fDefault2 because curLevel is already 2 by the time Update runs it.
                if (targetlevel == 1)
                {
                    if (curLevel == 2)
                    {
                        Level2To1();
                    }
                    else
                    {
                        Level3To1();
                    }
                }
                else
                {
                    Level3To1();
                }
            }
            curLevel = targetlevel;
        }

        /// <summary>
        /// 是否升级中
        /// </summary>
        /// <returns></returns>
        public bool IsLevelUp()
        {
            if (Anim.AnimationName == "fLevelup2" || Anim.AnimationName == "fLevelup1")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 默认动画
        /// </summary>
        public string DefaultName
        {
            get
            {
                // Levels outside 1 to 3 fall back to fDefault.
                switch (curLevel)
                {
                    case 1:
                        return "fDefault";
                    case 2:
                        return "fDefault2";
                    case 3:
                        return "fDefault3";
                }
                return "fDefault";
            }
        }

        private System.Action replaycb;
        private TrackEntry tc;
        private void Update()
        {
            // tc and replaycb are always set together by the Level methods. The absolute-value
            // check accepts any time within 0.1 of zero, so a frame step that does not land
            // exactly on zero still fires. tc is cleared before the callback runs.
            if (tc != null && System.Math.Abs(tc.AnimationTime) <= 0.1f)
            {
                tc = null;
                replaycb();
                replaycb = null;
            }
        }

        /// <summary>
        /// 1-2变化
        /// </summary>
        void Level1To2()
        {
            // The combo effect is shown only while the player is fishing; the skeleton change
            // happens in any state.
            if (GlobalData.Player.PStatus == PlayerStatus.Fishing)
                QteModelMgr.ShowComboEffect();
            //播放一次然后播放循环
            SpineUtil.PlayAction(Anim, "fLevelup1", false, AnimSpeed);
            SpineUtil.AddAction(Anim, "fDefault2", true, 0.0f, AnimSpeed);
        }


        /// <summary>
        /// 2到3
        /// </summary>
        void Level2To3()
        {
            if (GlobalData.Player.PStatus == PlayerStatus.Fishing)
                AppMain.Inst.ModelMgr.CreateComboEffect();
            // The follow-up level2To3Cb plays fLevelup2 and queues DefaultName, which gives
            // fDefault3 because LevelUp has set curLevel to 3 before Update runs it.
            tc = playLevelUpAnim(-3f * AnimSpeed, "fLevelup1");
            replaycb = level2To3Cb;
        }


        /// <summary>
        /// 播放返回动作
        /// </summary>
        void Level2To1()
        {
            tc = playLevelUpAnim(-1f * AnimSpeed, "fLevelup1");
            replaycb = defaultPlay;
        }

        void Level3To1()
        {
            Debug.Log("3to1 " + Time.time);
            tc = playLevelUpAnim(-2f * AnimSpeed, "fLevelup2");
            replaycb = defaultPlay;
        }


        void defaultPlay()
        {
            SpineUtil.PlayAction(Anim, DefaultName, true, AnimSpeed);
        }

        void level2To3Cb()
        {
            SpineUtil.PlayAction(Anim, "fLevelup2", true, AnimSpeed);
            SpineUtil.AddAction(Anim, DefaultName, true, 0.0f, AnimSpeed);
        }

        TrackEntry playLevelUpAnim(float speed, string name)
        {
            // The negative speed from the callers is passed straight through, and the returned
            // entry is the one Update watches.
            return SpineUtil.RevertPlayAction(Anim, name, false, speed);
        }
    }
}
