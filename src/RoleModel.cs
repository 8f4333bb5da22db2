/*
 * Controls a character's Spine skeleton. Awake builds a shared animation-to-sound table, loads the
 * data asset and initializes the skeleton, and Start then hooks the track start and completion
 * events. The public Play methods switch between the default loop, one-shot hits that queue
 * fDefault after themselves, and looping hold attacks flagged by isLongAttacking, which keeps
 * PlayFbeHit from cutting them off. A non-looping fHitHoldUpDown stores a touch position in endPos
 * and releases it through QteClickMgr when it completes.
 */
using Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;
using Spine;

namespace Game
{
    public class RoleModel : MonoBehaviour
    {
        /// <summary>
        /// The table is static and filled once for all instances, keyed by animation name.
        /// onRoleStart plays the mapped sound whenever a track starts one of these animations.
        /// </summary>
        private static Dictionary<string, int> soundDic;
        private string curBoneName = string.Empty;//当前绑定的骨骼名字

        public SkeletonAnimation Anim;
        private Spine.Unity.BoneFollower bonefollower;//绑定组件
        public float AnimSpeed = 1f;
        private bool isLongAttacking;
        public int CurClickType = -1;

        private void Awake()
        {
            buildSoundDic();
            Anim = GetComponent<SkeletonAnimation>();
            bonefollower = GetComponent<Spine.Unity.BoneFollower>();
            // This runs after Anim is fetched, so the data asset is swapped before Initialize
            // rebuilds the skeleton whose state Start subscribes to.
            init();
        }

        private void Start()
        {
            //添加一些事件
            Anim.state.Complete += OnComplete;
            Anim.state.Start += onRoleStart;
        }

        void init()
        {
            SpineUtil.ChangeDataAsset(Anim, ResUtil.GetRoleDataAssetPath("zhujue_cat"));
            Anim.Initialize(true);
        }

        /// <summary>
        /// 构建音效字典
        /// </summary>
        void buildSoundDic()
        {
            //读全局一次就行了
            if (soundDic == null)
            {
                soundDic = new Dictionary<string, int>();
                // Config ids are read as 1 through Count. Rows with soundID 0 get no entry, and
                // Dictionary.Add throws if two rows name the same animation.
                for (int i = 1; i <= AppMain.Inst.ConfigMgr.CatSoundConfig.Count; i++)
                {
                    var t = AppMain.Inst.ConfigMgr.CatSoundConfig.Get(i);
                    if (t.soundID != 0)
                    {
                        soundDic.Add(t.animation, t.soundID);
                    }
                }
            }
        }


        void OnComplete(TrackEntry t)
        {
            // Only the hold-shake animation releases a touch, and only when a non-looping
            // PlayTwoAttacking left a position. Resetting endPos to -1 makes the release happen
            // once.
            if (t.Animation.Name == "fHitHoldUpDown")
            {
                if (endPos != -1)
                {
                    QteClickMgr.Inst.EndTouch(endPos);
                    endPos = -1;
                }
            }
        }

        void onRoleStart(TrackEntry t)
        {
            if (soundDic.ContainsKey(t.animation.name))
            {
                AppMain.Inst.SoundMgr.PlayQteSound(soundDic[t.animation.name]);
            }
        }

        /// <summary>
        /// 播放默认
        /// </summary>
        public void PlayFDefault()
        {
            isLongAttacking = false;
            SpineUtil.PlayAction(Anim, "fDefault", true);
        }

        /// <summary>
        /// 播放受击状态
        /// </summary>
        public void PlayFBeHit()
        {
            SpineUtil.PlayAction(Anim, "fBeHit", false, AnimSpeed);
            SpineUtil.AddAction(Anim, "fDefault", true, 0.0f, 1f);
        }

        #region  缓存骨骼
        //骨骼
        /// <summary>
        /// 绑定骨骼
        /// </summary>
        public void ChangeBindBone(string name)
        {
            // Rebinding is skipped when the bone name is unchanged.
            if (curBoneName != name)
            {
                bonefollower.SetBone(name);
                curBoneName = name;
                return;
            }
        }

        public void EnableBf(bool flag)
        {
            if (!flag)
                bonefollower.enabled = false;
            else
            {
                // Enabling the follower also turns on Z following, so the character takes the
                // bone's z as well.
                bonefollower.enabled = true;
                bonefollower.followZPosition = true;
            }
        }
        #endregion

        /// <summary>
        /// 播放到死亡状态
        /// </summary>
        public void PlayDead()
        {
            Debug.Log("沉船");
            AppMain.Inst.SoundMgr.PlayEffectById(34);
        }

        public void PlaySuprise()
        {
            SpineUtil.PlayAction(Anim, "fSurprise", false);
            SpineUtil.AddAction(Anim, "idle", true, 0.0f);
        }

        /// <summary>
        /// 受击等待
        /// </summary>
        public void PlayFbeHit()
        {
            AppMain.Inst.SoundMgr.PlayEffectById(32);
            // The hit sound plays even during a looping hold attack, but the hit animation is
            // skipped so the hold keeps running until PlayFDefault clears the flag.
            if (isLongAttacking)
            {
                return;
            }
            PlayFBeHit();
            SpineUtil.AddAction(Anim, "fDefault", true, 0.0f, AnimSpeed);
        }

        public void Onhit()
        {
            PlayFBeHit();
        }

        /// <summary>
        /// 切换到
        /// </summary>
        public void SetToDefault()
        {
            // Only the hold-shake animation is left for the default; any other current animation
            // keeps playing.
            if (Anim.AnimationName == "fHitHoldUpDown")
            {
                PlayFDefault();
            }
        }

        /// <summary>
        /// 按键倒数结束
        /// </summary>
        /// <param name="endType"></param>
        public void EndAtacking(int endType)
        {
            // An endType of -1 ends any attack; otherwise it must match the click type stored in
            // CurClickType.
            if (endType == CurClickType || endType == -1)
            {
                PlayFDefault();
            }
        }

        /// <summary>
        /// 播放单击动作
        /// </summary>
        public void PlayLeftAttack()
        {
            SpineUtil.PlayAction(Anim, "fHitUp", false);
            SpineUtil.AddAction(Anim, "fDefault", true, 0.0f, 1f);
        }

        public void PlayRightAttack()
        {
            SpineUtil.PlayAction(Anim, "fHitDown", false);
            SpineUtil.AddAction(Anim, "fDefault", true, 0.0f, 1f);
        }

        public void PlayLeftAttacking()
        {
            // Both hold attacks share fHitHold and set isLongAttacking, which only PlayFDefault
            // clears.
            isLongAttacking = true;
            SpineUtil.PlayAction(Anim, "fHitHold", true);
        }

        public void PlayRightAttacking()
        {
            isLongAttacking = true;
            SpineUtil.PlayAction(Anim, "fHitHold", true);
        }

        public void PlayTwoAttack()
        {
            SpineUtil.PlayAction(Anim, "fHitUpDown", false);
            SpineUtil.AddAction(Anim, "fDefault", true, 0.0f, 1f);
        }

        //记录需要在结束的地方放开的位置
        private int endPos = -1;

        /// <summary>
        /// 长按摇晃
        /// </summary>
        public void PlayTwoAttacking(bool loop = true, int pos = 0)
        {
            SpineUtil.PlayAction(Anim, "fHitHoldUpDown", loop);
            // A single non-looping shake stores pos for OnComplete and does not mark a long
            // attack. A looping shake marks one and clears any stored position, so its completions
            // release nothing.
            if (!loop)
            {
                endPos = pos;
                return;
            }
            isLongAttacking = true;
            endPos = -1;
        }
    }
}
