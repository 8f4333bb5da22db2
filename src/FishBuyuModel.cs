/*
 * Drives one fish's Spine model in the fishing scene. SetFish must run before Start, which reads
 * the fish data for scale, parents the object under the scene and loops idle. JumpToShip launches
 * a Bezier jump on the object's TimeBezierCurve and arms a click window on the curve's t. Each
 * frame, Update checks whether t has passed that window and fires the max callback once; OnClick
 * succeeds only inside it. The other movement methods tween position with DOTween.
 */
using UnityEngine;
using DG.Tweening;
using Spine;
using Spine.Unity;

namespace Game
{
    public class FishBuyuModel : MonoBehaviour
    {
        public float RootY = -305;
        private FishData fishdata;
        private FishTemp fishtemp;
        public SkeletonAnimation Anim;
        private TimeBezierCurve timebc;
        private FishCurveParam curveParam;

        /// <summary>
        /// True only between JumpToShip and either a successful OnClick or the window closing;
        /// while false, Update and OnClick do nothing.
        /// </summary>
        private bool endshowFlag = false;

        private System.Action checkJumpMaxCb;
        /// <summary>
        /// Click window on the jump curve's t around comboCheckT; JumpToShip recomputes min and max
        /// from game speed.
        /// </summary>
        private float comboMinT = 0.48f;
        private float comboCheckT = 0.5f;
        private float comboMaxT = 0.52f;

        public float playSpeed = 1f;

        private void Start()
        {
            this.transform.SetParent(BuyuManager.Inst.scene.transform);
            Anim = this.gameObject.GetComponent<SkeletonAnimation>();
            Anim.skeleton.flipX = true;
            Anim.state.Complete += onComplete;
            SetModelScale(fishdata.scaleZoom);
			UnityEngine.Debug.Log ("38");
            PlayAction("idle", true);
        }

        private void Update()
        {
            checkJumpFaild();
        }

        /// <summary>
        /// After a one-shot warning or hit ends, idle loops again while the fish is alive; a dead
        /// fish keeps its last pose, and other animations are ignored.
        /// </summary>
        private void onComplete(TrackEntry trackEntry)
        {
            if (trackEntry.animation.name == "warning" || trackEntry.animation.name == "hit")
            {
                if (this.fishdata.isLife)
                {
                    PlayAction("idle", true);
                }
            }
        }

        /// <summary>
        /// 设置抓捕的鱼.
        /// </summary>
        /// <param name="data">Data.</param>
        public void SetFish(FishData data)
        {
            this.fishdata = data;
            fishtemp = AppMain.Inst.ConfigMgr.FishConfig.Get(data.id);
        }

        /// <summary>
        /// 设置资源缩放.
        /// </summary>
        /// <param name="sc">Sc.</param>
        public void SetModelScale(int sc)
        {
        }

        /// <summary>
        /// 鱼头朝上显示.
        /// </summary>
        public void PlayHeadUp()
        {
			Debug.Log("PlayHeadUp");
            this.transform.eulerAngles = Vector3.zero;
            PlayAction("idle", true);
            // Tweens to a fixed point over four beat intervals; MoveToTarget first stops any
            // running jump curve.
            this.MoveToTarget(new Vector3(700, 350, -80f), BuyuManager.Inst.timediff * 4);
        }

        /// <summary>
        /// Stopping the curve first keeps it from fighting the tween over position. timebc stays
        /// null until the first JumpToShip, so before that nothing is stopped. cb, when given, runs
        /// on tween completion.
        /// </summary>
        public void MoveToTarget(Vector3 target, float t, TweenCallback cb = null)
        {
            if (timebc != null)
            {
                timebc.Stop();
            }
            this.transform.eulerAngles = Vector3.zero;
            if (cb == null)
            {
                this.transform.DOMove(target, t);
            }
            else
            {
                var tw = this.transform.DOMove(target, t);
                tw.OnComplete(cb);
            }
        }

        /// <summary>
        /// 跳跃到船上..
        /// </summary>
        /// <param name="cb">Cb.</param>
        public void JumpToShip(System.Action cb, System.Action maxCb)
        {
            SpineUtil.PlayAction(Anim, "warning", false, playSpeed);
            FishCurveParam param = new FishCurveParam();
            Vector3 cv = this.transform.position;
            // endJumpParam gives the apex x [0], the apex height added to the current y [1], and
            // the landing x and y [2] and [3]; z keeps the fish's current z.
            Vector3 targetCenterVec = new Vector3(fishtemp.endJumpParam[0], cv.y + fishtemp.endJumpParam[1], cv.z);
            Vector3 targetEndVec = new Vector3(fishtemp.endJumpParam[2], fishtemp.endJumpParam[3], cv.z);
            // Duration is moveBeats of element config 999 times the beat interval, e.g. 4 × 0.5 s
            // = 2 s, before the division by gameSpeed below.
            param.SetData(cv, targetCenterVec, targetEndVec, AppMain.Inst.ConfigMgr.BuyuElementConfig.Get(999).moveBeats * BuyuManager.Inst.timediff);
            param.flip = true;


            // Fetched lazily, so the object must carry a TimeBezierCurve by the first jump.
            if (timebc == null)
            {
                timebc = this.gameObject.GetComponent<TimeBezierCurve>();
            }
            this.transform.position = param.startVec;

            Anim.skeleton.flipX = param.flip;

            // Each call widens the initial 0.48–0.52 window anew: speed 1.5 gives 0.47–0.53.
            this.comboMinT = comboCheckT - (comboCheckT - 0.48f) * BuyuManager.Inst.gameSpeed;
            this.comboMaxT = comboCheckT + (0.52f - this.comboCheckT) * BuyuManager.Inst.gameSpeed;

            Debug.Log("JumpHoldtime  " + param.time / BuyuManager.Inst.gameSpeed);

            // At speed 2 a 2 s jump runs in 1 s, while the window bounds stay in curve t units.
            timebc.SetFishParams(param.startVec, param.centerVec, param.endVec, param.time / BuyuManager.Inst.gameSpeed, cb, param.flip);
            this.checkJumpMaxCb = maxCb;
            this.endshowFlag = true;
        }

        private void checkJumpFaild()
        {
            if (!this.endshowFlag)
            {
                return;
            }
            // t past comboMaxT means the window closed without a successful OnClick; disarming
            // stops later clicks from counting.
            if (this.checkComboStatus() == 1)
            {
                this.checkJumpMaxCb();
                this.checkJumpMaxCb = null;
                this.endshowFlag = false;
            }
        }

        public bool OnClick()
        {
            if (!this.endshowFlag)
            {
                return false;
            }
            // A click before comboMinT returns false but keeps the window open; a hit stops the
            // curve, halting the fish mid-jump.
            if (this.checkComboStatus() == 0)
            {
                AppMain.Inst.SoundMgr.PlayQteSound(106);
                timebc.Stop();
                this.endshowFlag = false;
                return true;
            }

            return false;
        }

        private int checkComboStatus()
        {
            // 0 inside the inclusive window, 1 past it, -1 before it: with 0.47–0.53, t 0.4 gives
            // -1, 0.5 gives 0 and 0.6 gives 1.
            if (this.timebc.t >= comboMinT && this.timebc.t <= comboMaxT)
            {
                return 0;
            }
            else if (this.timebc.t > comboMaxT)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// 死亡让元素从下往上.
        /// </summary>
        /// <param name="downVec">Down vec.</param>
        /// <param name="upVec">Up vec.</param>
        public void DeadUpToSean(Vector3 downVec, Vector3 upVec)
        {
            PlayAction("idle", true);
            this.transform.position = downVec;
            this.transform.DOMove(upVec, 2);
        }


        /// <summary>
        /// 鱼自然播放动作.
        /// </summary>
        public void FishRandomAct()
        {
            // Only interrupts idle, so a warning or hit in progress is not restarted; onComplete
            // returns warning to idle.
            if (this.Anim.AnimationName != "idle")
            {
                return;
            }
            PlayAction("warning", false);
        }

        public void PlayAction(string actname, bool loop)
        {
            SpineUtil.PlayAction(this.Anim, actname, loop);
        }
        public void AddAction(string actname, bool loop)
        {
            SpineUtil.AddAction(this.Anim, actname, loop, 1f);
        }

        public void SetActionSpeed(float sc)
        {
            this.playSpeed = sc;
        }
    }
}
