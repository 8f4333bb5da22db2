/*
 * Scene element that moves along a Bezier curve and hands display to an IQteModel: LineQteModel
 * for elements QteClickMgr.IsLine accepts, PointQteModel otherwise. SetData binds a template and
 * move data, then starts the curve. Update advances the curve by hand and moves CheckStatus from 0
 * to 1 at MinT and to 2 at MaxT, a miss; a warning fires near WarningT. OnTouchBegin scores
 * against CheckT. useOver clears every flag and parks the object off-screen for reuse; Init does
 * the same without calling the model.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 游戏捕鱼元素,包括击打元素
    /// </summary>
    public class QteMoveElementModel : MonoBehaviour
    {
        /// <summary>
        /// Off-screen parking spot used while the element is idle.
        /// </summary>
        private static Vector3 cacheVec = new Vector3(-10000f, 0f, 0f);
        public bool UseFlag;
        /// <summary>
        /// Gates curve advance and status checks; cleared on touch, so the curve stops advancing.
        /// </summary>
        private bool updateFlag;
        public bool Clicked;
        /// <summary>
        /// Ensures the ship is charged once per use.
        /// </summary>
        private bool hited;

        /// <summary>
        /// 0无,1可点击,2失败.
        /// </summary>
        private int CheckStatus;
        private int clickPos = BuyuConst.Pos_sky;
        public TimeBezierCurve timeCurve;
        public bool warned;
        public BuyuElementTemp eleTemp;
        private IQteModel qteModel;
        private string eleName;
        private MoveData movedata;

        public string Name
        {
            get
            {
                return this.eleName;
            }
            set
            {
                this.eleName = value;
            }
        }

        private void Awake()
        {
            this.transform.position = cacheVec;
            transform.SetParent(BuyuManager.Inst.scene.transform);
            this.timeCurve = this.gameObject.AddComponent<TimeBezierCurve>();
            // With SelfUpdate off, the curve moves only when Update calls UpdateTime, so it halts
            // whenever UseFlag or updateFlag is false.
            timeCurve.SelfUpdate = false;
        }

        /// <summary>
        /// Ignored after a touch or an earlier hit; otherwise charges ship HP and lets the model
        /// react.
        /// </summary>
        public void OnHit()
        {
            if (this.Clicked || this.hited)
            {
                return;
            }
            this.hited = true;
            BuyuManager.Inst.CalcShipHp();
            qteModel.OnHit();
        }

        /// <summary>
        /// Failure callback of a hold element: removes it from QteClickMgr, then slides it out.
        /// </summary>
        private void lineOver()
        {
            if (QteClickMgr.Inst.IsLine(eleTemp))
            {
                QteClickMgr.Inst.CompleteRemove(this);
            }
            lineCurverOver();
        }

        /// <summary>
        /// Curve-end callback of a hold element: starts a slide off-screen and resets flags;
        /// useOver runs when the slide completes.
        /// </summary>
        private void lineCurverOver()
        {
            lineMoveOut();
            this.updateFlag = false;
            this.Clicked = false;
            this.hited = false;
            this.CheckStatus = 0;
            this.warned = false;
            this.timeCurve.Stop();
        }

        private void lineMoveOut()
        {
            // Keeps the curve's x speed: (Sv.x − Ev.x) / continueTime, e.g. 600 − (−400) over 2 s
            // is 500 units/s, so from x 0 the slide to −5000 takes 10 s.
            float t = (5000 + transform.position.x) / ((movedata.Sv.x - this.movedata.Ev.x) / this.timeCurve.continueTime);
            var tweener = transform.DOMoveX(-5000, t, false);
            tweener.SetEase(Ease.Linear);
            tweener.OnComplete(completeLineOverMove);
        }

        private void completeLineOverMove()
        {
            useOver();
        }

        /// <summary>
        /// Removes a hold element from QteClickMgr, stops the curve, clears all flags, resets the
        /// model through OnOver and parks the object.
        /// </summary>
        private void useOver()
        {
            if (QteClickMgr.Inst.IsLine(eleTemp))
            {
                QteClickMgr.Inst.CompleteRemove(this);
            }
            this.timeCurve.Stop();
            this.updateFlag = false;
            this.UseFlag = false;
            this.Clicked = false;
            this.hited = false;
            this.CheckStatus = 0;
            this.warned = false;
            qteModel.OnOver();
            this.transform.position = cacheVec;
        }

        /// <summary>
        /// 每帧更新.
        /// </summary>
        private void Update()
        {
            if (!this.UseFlag)
            {
                return;
            }
            if (this.updateFlag)
            {
                this.timeCurve.UpdateTime();
                this.updateStatus();
                this.checkWarn();
            }
        }

        /// <summary>
        /// 销毁对象.
        /// </summary>
        public void Dispose()
        {
            GameObject.Destroy(gameObject);
        }

        public void SetDataTimeCurve(int type, float stime, float continueTime)
        {
            this.updateFlag = true;
            this.UseFlag = true;
            this.Clicked = false;
            this.hited = false;

            // Curve type resets to 0; only tap elements then switch to their template's curveType.
            this.timeCurve.SetChangeType(0);

            // 特殊判断长按元素.
            if (QteClickMgr.Inst.IsLine(eleTemp))
            {
                // Hold elements get lineCurverOver, so they slide out instead of parking at once.
                this.timeCurve.SetCurveParams(movedata.Sv, movedata.Cv, movedata.Ev, stime, continueTime, lineCurverOver);
            }
            else
            {
                // 普通类型需要判断情况
                this.timeCurve.SetChangeType(eleTemp.curveType);
                this.timeCurve.SetCurveParams(movedata.Sv, movedata.Cv, movedata.Ev, stime, continueTime, useOver);
            }
        }

        /// <summary>
        /// 设置元素数据.
        /// </summary>
        /// <param name="stime">开始时间.</param>
        /// <param name="timediff">小节时间差.</param>
        /// <param name="holdTime">保持持续时间.</param>
        public void SetData(BuyuElementTemp temp, float stime, float timediff, int holdTime)
        {
            eleTemp = temp;

            // Path and timing come from QteModelMgr by element type.
            movedata = QteModelMgr.GetMoveDataByType(eleTemp.type);

            if (QteClickMgr.Inst.IsLine(temp))
            {
                qteModel = this.gameObject.GetComponent<LineQteModel>();
                // Hold: lineOver on failure, useOver on success.
                qteModel.SetData(temp, lineOver, useOver, timediff, holdTime, movedata, stime);

            }
            else
            {
                qteModel = this.gameObject.GetComponent<PointQteModel>();
                // Tap: useOver runs after the hit animation; there is no success callback.
                qteModel.SetData(temp, useOver, null, timediff, holdTime, movedata, stime);
            }
            this.clickPos = eleTemp.clickPos;

            // Curve duration timediff × moveBeats / gameSpeed: 0.5 × 4 / 2 = 1 s.
            this.SetDataTimeCurve(eleTemp.type, stime, timediff * eleTemp.moveBeats / BuyuManager.Inst.gameSpeed);
        }

        public bool CheckClick()
        {
            // Clickable only in status 1 and before any touch.
            return this.CanClick && !Clicked;
        }

        /// <summary>
        /// 更新点击状态.
        /// </summary>
        private void updateStatus()
        {
            float t = timeCurve.t;


            // The MaxT check comes first and only from status 1, so an element is missed only
            // after being clickable; once at 2, neither branch changes it.
            if (t >= this.movedata.MaxT && this.CheckStatus == 1)
            {
                this.CheckStatus = 2;

                OnHit();
                BuyuManager.Inst.QteMiss(this.clickPos);
                AppMain.Inst.SoundMgr.PlayEffectById(eleTemp.collisionSoundID);
                return;
            }

            if (t >= this.movedata.MinT)
            {
                if (this.CheckStatus == 0)
                {
                    this.CheckStatus = 1;
                }
                return;
            }
        }

        /// <summary>
        /// 点击状态可点击.
        /// </summary>
        /// <value><c>true</c> if can click; otherwise, <c>false</c>.</value>
        public bool CanClick
        {
            get
            {
                if (CheckStatus == 1)
                {
                    return true;
                }
                return false;
            }
        }

        private void checkWarn()
        {
            if (!this.warned)
            {
                float curT = this.timeCurve.t;
                // Together the branches fire once t reaches WarningT − 0.01: WarningT 0.3 fires
                // from t 0.29.
                if (curT > this.movedata.WarningT)
                {
                    this.warning();
                }
                else if (curT - this.movedata.WarningT >= -0.01f)
                {
                    this.warning();
                }
            }
        }

        private void warning()
        {
            this.qteModel.OnWarning();
            this.warned = true;
        }

        /// <summary>
        /// 触摸结束.
        /// </summary>
        public void OnTouchEnd()
        {
            qteModel.OnTouchEnd();
        }

        /// <summary>
        /// 触摸开始.
        /// </summary>
        public void OnTouchBegin()
        {
            // Ignored once the element has stopped updating, after a touch or a reset.
            if (!updateFlag)
            {
                return;
            }

            // 针对长按元素的情况，暂停时间轴,并计算打击坐标点.
            if (QteClickMgr.Inst.IsLine(eleTemp))
            {
                Debug.Log(this.gameObject.GetInstanceID() + "长按元素点击 " + Time.time);
                // The model gets the curve point at CheckT and the current t to re-aim its start
                // star and correct HoldTime; pausing keeps the element still during the hold.
                qteModel.SetTargetPos(this.timeCurve.GetCheckTPos(this.movedata.CheckT), movedata.CheckT, timeCurve.t);
                this.timeCurve.Pause();
            }

            // Scored from t at the moment of touch, before the flags change.
            int res = this.SetScore();


            // 必须去除移动坐标数据.
            if (this.clickPos == BuyuConst.Pos_sky)
            {
                // Elements at the sky position stop on the curve where they were touched.
                this.timeCurve.Stop();
            }

            this.updateFlag = false;
            this.Clicked = true;
            qteModel.OnTouchBegin(res, this.clickPos);
        }

        /// <summary>
        /// 计算得分.
        /// </summary>
        private int SetScore()
        {
            // 1 when |t − CheckT| ≤ CheckRate, else 0: CheckT 0.5 with CheckRate 0.04 gives 1 for
            // t from 0.46 to 0.54.
            float inTime = this.timeCurve.t;
            int score = 0;
            if (Mathf.Abs(inTime - this.movedata.CheckT) <= movedata.CheckRate)
            {
                score = 1;
            }
            return score;
        }

        private void curveOver()
        {
            if (QteClickMgr.Inst.IsLine(eleTemp))
            {
                lineMoveOut();
            }
            else
            {
                useOver();
            }
        }

        public void SetGold()
        {

        }

        /// <summary>
        /// Parks the element with a template bound but doesn't call the model's OnOver; SetData
        /// must follow before use.
        /// </summary>
        public void Init(BuyuElementTemp temp)
        {
            this.eleTemp = temp;
            this.timeCurve.Stop();
            this.updateFlag = false;
            this.UseFlag = false;
            this.Clicked = false;
            this.hited = false;
            this.CheckStatus = 0;
            this.warned = false;
            this.transform.position = cacheVec;
        }
    }
}
