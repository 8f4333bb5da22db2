/*
 * Hold-type QTE view: a start star, an end star and a bar stretched between them. SetData places
 * the end star right of the start by the distance covered during the hold and computes endTime,
 * when a release counts. On first touch the start star is re-aimed at the hit point, then
 * StarEndMove tweens the end star onto it over HoldTime while Update scores one tick per beat.
 * Reaching it, or releasing near endTime, calls the success callback; an early or late release
 * calls Failed. OnOver resets visuals and flags for reuse.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// 长按类型的游戏模型。
    /// </summary>
    public class LineQteModel : MonoBehaviour, IQteModel
    {
        /// <summary>
        /// Bar tints: normal, restored by OnOver, and half-transparent, applied by failedEffect.
        /// </summary>
        private static Color normalColor = new Color(1f, 1f, 1f, 1f);
        private static Color alphaColor = new Color(1f, 1f, 1f, 0.5f);
        /// <summary>
        /// Bar sprites: [0] for clickType 2, [1] otherwise, so at least two entries are needed.
        /// </summary>
        public Sprite[] sprites;
        /// <summary>
        /// 蓝条渲染器。
        /// </summary>
        private SpriteRenderer barRender;
        /// <summary>
        /// 起始星星.
        /// </summary>
        private SkeletonAnimation startAnim;
        /// <summary>
        /// 结束星星.
        /// </summary>
        private SkeletonAnimation endAnim;
        /// <summary>
        /// 小节时间差.
        /// </summary>
        public float timeDiff;
        /// <summary>
        /// 框区域宽带位置.
        /// </summary>
        public Vector3 BarPos = new Vector3(0, 88, 0);
        /// <summary>
        /// 结束星星移动时间.
        /// </summary>
        public float HoldTime;
        /// <summary>
        /// 距离.
        /// </summary>
        public float distance = 550;
        /// <summary>
        /// 结束星星的起始距离.
        /// </summary>
        private float allDis;
        /// <summary>
        /// Time.time when the hold is due to end; OnTouchEnd accepts releases within a tolerance of
        /// it.
        /// </summary>
        private float endTime;
        private Tweener endMoveTw;
        /// <summary>
        /// Looping hold sound, also the MusicConfig id read for its volume.
        /// </summary>
        private int soundId = 104;

        private AudioSource aud;

        /// <summary>
        /// 是否点击.
        /// </summary>
        private bool clicked;
        /// <summary>
        /// 判断音效的片段。
        /// </summary>
        private BuyuElementTemp eleTemp;
        private Action FaileOverCb;
        private Action SucOverCb;
        private SkeletonAnimation[] centerAnims;
        /// <summary>
        /// Guards the start-event subscription; cleared when Spine data changes, since
        /// Initialize(true) rebuilds the animation state and drops earlier listeners.
        /// </summary>
        private bool eventAdded;

        /// <summary>
        /// True from StarEndMove until Failed or OnOver; enables per-beat score ticks in Update.
        /// </summary>
        private bool checkTick;
        /// <summary>
        /// Advanced by exactly timeDiff per tick, so ticks follow the beat and not frame times.
        /// </summary>
        private float preTickTime;
        private HitEffect hitEffect;
        private HoldEffect holdEffect;
        private MoveData mdata;

        private void Awake()
        {
            // Own AudioSource for the looping hold sound; the stars are found by child names
            // StarGo and EndGo.
            aud = this.gameObject.AddComponent<AudioSource>();
            this.barRender = this.gameObject.GetComponentInChildren<SpriteRenderer>();
            this.startAnim = this.transform.Find("StarGo").GetComponent<SkeletonAnimation>();
            this.endAnim = this.transform.Find("EndGo").GetComponent<SkeletonAnimation>();
            setClickingSound(soundId);
        }

        /// <summary>
        /// 绘制音效时候触发该音效。
        /// </summary>
        /// <param name="trackEntry">Track entry.</param>
        private void onStart(TrackEntry trackEntry)
        {
            // Only the start star's events are subscribed, so sounds follow its animations.
            if (eleTemp == null)
            {
                return;
            }
            if (trackEntry.animation.name == "collision")
            {
                AppMain.Inst.SoundMgr.PlayQteSound(eleTemp.collisionSoundID);
            }
            if (trackEntry.animation.name == "idle")
            {
                AppMain.Inst.SoundMgr.PlayQteSound(eleTemp.idleSoundID);
            }
            if (trackEntry.animation.name == "warning")
            {
                AppMain.Inst.SoundMgr.PlayQteSound(eleTemp.warningSoundID);
            }
            if (trackEntry.animation.name == "hit")
            {
                AppMain.Inst.SoundMgr.PlayQteSound(eleTemp.hitSoundID);
            }
        }

        private void Update()
        {
            // 采用开始星星的距离作为蓝条距离.
            this.barRender.size = new Vector2((this.endAnim.transform.localPosition.x - this.startAnim.transform.localPosition.x) * 2, 366);

            // 添加光效逻辑.
            if (!checkTick)
            {
                return;
            }
            // At most one tick per frame; after a long frame the remaining ticks catch up over the
            // next frames.
            if (Time.time - this.preTickTime >= this.timeDiff)
            {
                this.preTickTime += this.timeDiff;
                BuyuManager.Inst.ShowQteScore(1, this.eleTemp.clickPos);
            }
        }

        /// <summary>
        /// Starts the hold: hit and hold effects plus looping sound at the start star, ticks from
        /// now, and a linear slide of the end star onto the start star's x over HoldTime.
        /// </summary>
        public void StarEndMove()
        {
            this.addHitEffect();
            this.addHoldEffect();
            this.checkTick = true;
            this.preTickTime = Time.time;
            // 终点星星的移动逻辑.
            this.endMoveTw = this.endAnim.transform.DOLocalMoveX(this.startAnim.transform.localPosition.x, this.HoldTime, false);
            this.endMoveTw.SetEase(Ease.Linear);
            this.endMoveTw.OnComplete(this.completeMove);
        }

        /// <summary>
        /// 结束星星到达另一边.
        /// </summary>
        private void completeMove()
        {
            // Successful end: a final score, then SucOverCb, which in QteMoveElementModel is
            // useOver and calls OnOver, and the touch at clickPos is released.
            this.addHitEffect();
            this.removeHoldEffect();
            BuyuManager.Inst.ShowQteScore(1, this.eleTemp.clickPos);
            SucOverCb();

			Debug.Log("结束移动");

            QteClickMgr.Inst.EndTouch(eleTemp.clickPos);
        }

		/// <summary>
		/// 松开时判断长按是否成功.
		/// </summary>
        public void OnTouchEnd()
        {
            // Tolerance is the real-time length of the good span before CheckT: curve duration
            // timeDiff × moveBeats / gameSpeed times (CheckT − MinT). E.g. 0.5 × 4 / 1 = 2 s times
            // 0.05 gives 0.1 s, early or late.
            float allT = (timeDiff * this.eleTemp.moveBeats / BuyuManager.Inst.gameSpeed) * (this.mdata.CheckT - this.mdata.MinT);
            if (Mathf.Abs(this.endTime - Time.time) <= allT)
            {
                BuyuManager.Inst.ShowQteScore(1, this.eleTemp.clickPos);
                SucOverCb();
			} else
			{
				this.Failed ();
			}
        }

		/// <summary>
		/// 游戏失败.
		/// </summary>
		public void Failed()
		{
			// Stops ticks and the end-star slide, dims the visuals, tells BuyuManager to stop the
			// line, then runs FaileOverCb, which QteMoveElementModel sets to lineOver.
			this.checkTick = false;
            disposeTween();
            failedEffect();

            BuyuManager.Inst.StopLine();

            FaileOverCb();
            removeHoldEffect();
		}

        public void OnHit()
        {
            // A hit only dims the visuals; the hold itself keeps running.
            failedEffect();
        }

        public void OnWarning()
        {

        }

        public void OnTouchBegin(int score, int pos)
        {
            // Only the first touch per use counts; OnOver clears clicked.
            if (clicked)
            {
                return;
            }
            AppMain.Inst.SoundMgr.PlayQteSound(this.eleTemp.hitSoundID);
            BuyuManager.Inst.ShowQteScore(score, pos);
            this.clicked = true;
            this.StarEndMove();
        }

		/// <summary>
		/// 给长按元素设置完整参数.
		/// </summary>
        public void SetData(BuyuElementTemp temp, Action overCb, Action sucOverCb, float timediff, int holdTime, MoveData movedata, float stime)
        {
            // Spine assets reload only when the template id changes, so reuse with the same
            // element skips it.
            if (this.eleTemp == null || this.eleTemp.id != temp.id)
            {
                this.eleTemp = temp;
                SpineUtil.ChangeDataAsset(this.startAnim, ResUtil.GetBuyuQteMoveElementAssetPath(temp.modelName));
                SpineUtil.ChangeDataAsset(this.endAnim, ResUtil.GetBuyuQteMoveElementAssetPath(temp.modelName));
                this.startAnim.Initialize(true);
                this.endAnim.Initialize(true);
                this.eventAdded = false;
            }

            if (temp.clickType == 2)
            {
                this.barRender.sprite = this.sprites[0];
            }
            else
            {
                this.barRender.sprite = this.sprites[1];
            }

            this.mdata = movedata;

            this.startAnim.transform.localPosition = Vector3.zero;
            this.barRender.transform.localPosition = this.BarPos;
            this.FaileOverCb = overCb;
            this.SucOverCb = sucOverCb;
            SpineUtil.PlayAction(this.startAnim, "idle", true);
            SpineUtil.PlayAction(this.endAnim, "idle", true);

            if (!this.eventAdded)
            {
                this.startAnim.state.Start += onStart;
                this.eventAdded = true;
            }

			// holdTime arrives in milliseconds: 1500 becomes 1.5 s.
			this.HoldTime = holdTime / 1000f;

            this.timeDiff = timediff;
            // Start time plus the time to reach MinT plus the hold: stime 10, timeDiff 0.5,
            // moveBeats 4, speed 1, MinT 0.45 and HoldTime 1.5 give 10 + 0.9 + 1.5 = 12.4.
            this.endTime = stime + this.timeDiff * this.eleTemp.moveBeats / BuyuManager.Inst.gameSpeed * this.mdata.MinT + this.HoldTime;
            // X units the element travels per beat interval: |−400| + |600| = 1000 over 4 beats at
            // speed 1 gives 250.
            this.distance = (Mathf.Abs(movedata.Sv.x) + Mathf.Abs(movedata.Ev.x)) / temp.moveBeats * BuyuManager.Inst.gameSpeed;
            // The end star starts as far out as the element travels during the hold: 250 × (1.5 /
            // 0.5) = 750.
            this.allDis = this.distance * (this.HoldTime / this.timeDiff);
            this.endAnim.transform.localPosition = new Vector3(this.allDis, 0, 0);
        }

        public void OnOver()
        {
            removeHoldEffect();
            this.disposeTween();
            endAnim.skeleton.A = 1f;
            startAnim.skeleton.A = 1f;
            barRender.color = LineQteModel.normalColor;
            this.clicked = false;
            this.checkTick = false;
        }

        private void disposeTween()
        {
            if (endMoveTw != null)
            {
                // Kill(false) drops the tween without completing it, so completeMove does not run.
                endMoveTw.Kill(false);
                endMoveTw = null;
            }
        }

        private void addHitEffect()
        {
            this.hitEffect = BuyuManager.Inst.EffectMgr.GetLineHitEffect();
            this.hitEffect.transform.position = new Vector3(startAnim.transform.position.x, startAnim.transform.position.y, HitEffectMgr.EffectZIndex);
            this.hitEffect.Play();
        }

        private void addHoldEffect()
        {
            playClickSound();
            this.holdEffect = BuyuManager.Inst.EffectMgr.GetHoldEffect();
            this.holdEffect.transform.position = new Vector3(startAnim.transform.position.x, startAnim.transform.position.y, HitEffectMgr.EffectZIndex);
            this.holdEffect.Play(timeDiff * 2);
        }

        private void removeHoldEffect()
        {
            endClickSound();
            // The sound stops first, so it ends even if no hold effect was ever fetched.
            if (this.holdEffect == null)
            {
                return;
            }
            this.holdEffect.Stop();
        }

        private void failedEffect()
        {
            this.endAnim.skeleton.A = 0.5f;
            this.startAnim.skeleton.A = 0.5f;
            this.barRender.color = LineQteModel.alphaColor;
        }

        public void SetTargetPos(Vector3 pos, float checkT, float curT)
        {
            // The star's local x becomes the hit point's x relative to this object, and the bar
            // follows it.
            this.startAnim.transform.localPosition = new Vector3(pos.x - this.transform.position.x, 0, 0);
            this.barRender.transform.localPosition = new Vector3(this.startAnim.transform.localPosition.x, 88, 0);

            // 校正蓝条持续时间.
            this.HoldTime += (eleTemp.moveBeats / BuyuManager.Inst.gameSpeed) * timeDiff * (checkT - curT);
        }

        public void SetGold()
        {

        }

        private void setClickingSound(int id)
        {
            aud.clip = AppMain.Inst.SoundMgr.GetClipById(id);
        }

        private void playClickSound()
        {
            MusicTemp tmpTemp = AppMain.Inst.ConfigMgr.MusicConfig.Get(soundId);
            // volumePower is a percent: 80 with effect volume 0.5 gives 0.4.
            float tmpVol = tmpTemp.volumePower / 100f;
            aud.volume = AppMain.Inst.SoundMgr.EffectVol * tmpVol;
            aud.loop = true;
            aud.Play();
        }

        private void endClickSound()
        {
            if (aud != null && aud.clip != null && aud.isPlaying)
            {
                aud.Stop();
            }
        }
    }
}
