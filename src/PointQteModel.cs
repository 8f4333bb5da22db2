/*
 * Single-tap QTE element view. SetData binds a template and an end callback and loops idle
 * mirrored; each Spine animation start plays the template's sound for it. OnWarning plays warning,
 * then queues idle. OnTouchBegin plays hit, shows the score and spawns a hit effect, and the end
 * callback runs once hit completes. Hold-related interface members do nothing here.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using System;

namespace Game
{
    /// <summary>
    /// 单点类型.
    /// </summary>
    public class PointQteModel : MonoBehaviour, IQteModel
    {

        private SkeletonAnimation anim;

        private BuyuElementTemp eleTemp;
        private Action overCb;

        /// <summary>
        /// 绘制音效时候触发该音效。
        /// </summary>
        /// <param name="trackEntry">Track entry.</param>
        private void onStart(TrackEntry trackEntry)
        {
            // Nothing plays before SetData binds a template.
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

        /// <summary>
        /// 当击打动画播放完毕后回调。
        /// </summary>
        /// <param name="trackEntry">Track entry.</param>
        private void onComplete(TrackEntry trackEntry)
        {
            // Only hit ends the element; QteMoveElementModel passes useOver here, which resets and
            // parks it.
            if (trackEntry.animation.name == "hit")
            {
                if (overCb != null)
                {
                    overCb();
                }
                return;
            }
        }

        public void OnHit()
        {

        }

        public void OnWarning()
        {
            SpineUtil.PlayAction(this.anim, "warning", false);
            SpineUtil.AddAction(this.anim, "idle", true);
        }

        public void OnTouchBegin(int score, int pos)
        {
            SpineUtil.PlayAction(this.anim, "hit");
            // The score shows at the template's clickPos, while the hit effect uses the pos
            // argument.
            BuyuManager.Inst.ShowQteScore(score, eleTemp.clickPos);
            addHitEffect(score, pos);
        }

        /// <summary>
        /// 给游戏元素设置参数.
        /// </summary>
        public void SetData(BuyuElementTemp temp, Action overCb, Action sucOverCb, float timediff, int holdTime, MoveData movedata, float stime)
        {
            // Listeners attach only on the first SetData, so reuse doesn't add duplicate handlers.
            if (anim == null)
            {
                this.anim = this.gameObject.GetComponent<SkeletonAnimation>();
                this.anim.state.Complete += onComplete;
                this.anim.state.Start += onStart;
            }

            // The remaining timing and hold arguments are not needed for a single tap.
            eleTemp = temp;
            this.overCb = overCb;
            SpineUtil.PlayAction(this.anim, "idle", true);
            anim.skeleton.FlipX = true;
        }

        public void OnOver()
        {
            // Clears the Spine tracks when the element is released.
            this.anim.ClearState();
        }

        public void OnTouchEnd()
        {
            //nothing.
        }

        private void addHitEffect(int level, int pos)
        {
            HitEffect hitEffect = BuyuManager.Inst.EffectMgr.GetHitEffect(pos, level);
            // Placed 100 units above the element at the effect layer's z.
            hitEffect.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 100f, HitEffectMgr.EffectZIndex);
            hitEffect.Play();
        }

        public void SetTargetPos(Vector3 pos, float checkT, float curT)
        {

        }

        public void SetGold()
        {

        }
    }
}
