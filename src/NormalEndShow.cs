/*
 * Runs the final sequence after a click hits the jumping fish. Enter moves the cat and fish into
 * place, and each CatAttack alternates two cat hit animations with a fish hit and effect. Update
 * ends the show when no attack comes within clickMaxDiff seconds or when maxShowTime passes. When
 * the hit animation played by Exit completes, a delayed timer calls QteRoundOver. SetRoles must
 * run before Enter, since it assigns the models and starts both timers.
 */
using UnityEngine;
using FairyGUI;
using DG.Tweening;
using Spine;
using Spine.Unity;
namespace Game
{
    public class NormalEndShow : MonoBehaviour
    {
        public RoleModel cat;
        public FishBuyuModel fish;

        /// <summary>
        /// Holds the time of the last attack, or of SetRoles if there was none yet.
        /// </summary>
        private float preClickTime;
        private float showTime;

        private float clickMaxDiff = 1;
        private float maxShowTime = 3;

        private bool checkOver;

        private string catAnimName = string.Empty;
        private string fishAnimName = string.Empty;
        // Update is called once per frame
        void Update()
        {
            if (!checkOver)
            {
                checkTime();
            }
        }
        /// <summary>
        /// Either limit ends the show: with maxShowTime 2.5 set at 10.0, attacks every half second
        /// still stop at 12.5.
        /// </summary>
        private void checkTime()
        {
            if (Time.time - preClickTime >= clickMaxDiff)
            {
                Exit();
                checkOver = true;
                return;
            }

            if (Time.time - showTime >= maxShowTime)
            {
                Exit();
                checkOver = true;
                return;
            }
        }

        /// <summary>
        /// Sets the roles.
        /// </summary>
        /// <param name="c">C.</param>
        /// <param name="f">F.</param>
        /// <param name="stime">Stime.</param>
        public void SetRoles(RoleModel c,FishBuyuModel f,float stime = 3)
        {
            cat = c;
            fish = f;
            Debug.Log("EndShow 持续时间 " +stime);
            showTime = Time.time;
            preClickTime = Time.time;
            maxShowTime = stime;
            // Attacks also play hit, so exitOver uses checkOver to react only to the hit that
            // follows Exit.
            fish.Anim.state.Complete += exitOver;
        }

        public void Enter()
        {
            Debug.Log("打沙包 进入时间 " + Time.time);
            cat.EnableBf(false);
            cat.PlayFDefault();
            cat.transform.DOLocalMove(new Vector3(-475,-180,-100),0.5f);
            fish.gameObject.transform.eulerAngles = Vector3.zero;
            fish.Anim.skeleton.flipX = true;
            fish.transform.DOMove(new Vector3(-330,150,-100),0.05f);
        }

        public void Exit()
        {
            Debug.Log("打沙包 结束时间 " + Time.time);
            SpineUtil.PlayAction(fish.Anim,"hit",false,1);
            cat.EnableBf(true);
            cat.PlayFDefault();
           // Disabling the component stops Update, so checkTime no longer runs.
           this.enabled = false;
        }

        private void exitOver(TrackEntry t)
        {
            if (checkOver && t.Animation.Name == "hit")
            {
                // Waits EndDealyTime before the round ends.
                FairyGUI.Timers.inst.Add(BuyuManager.Inst.EndDealyTime,1,overCb); 
            }
        }

        private void overCb(object o = null)
        {
            BuyuManager.Inst.QteRoundOver();
        }

        public void CatAttack()
        {
            if (checkOver)
            {
                return;
            }
            // After the hit animation, the cat queues fDefault.
            SpineUtil.PlayAction(cat.Anim,getCatAnim(),false,1); 
            SpineUtil.AddAction(cat.Anim,"fDefault",true,0,1);
            cat.transform.DOShakePosition(0.2f,10,1,90);
            FishHit();
        }

        public void FishHit()
        {
            SpineUtil.PlayAction(fish.Anim,getFishAnim(),false,1); 
            HitEffect effect = BuyuManager.Inst.EffectMgr.GetEndShowEffect();
            if (effect != null)
            {
                effect.transform.SetParent(BuyuManager.Inst.scene.transform);
                effect.transform.position = fish.gameObject.transform.position;
                effect.Play();
            }
            preClickTime = Time.time;
        }

        /// <summary>
        /// Alternates between fHitDown and fHitUp, starting with fHitDown because the name starts
        /// empty.
        /// </summary>
        private string getCatAnim()
        {
            if (catAnimName == "fHitDown")
            {
                catAnimName = "fHitUp";
            }
            else
            {
                catAnimName = "fHitDown";
            }
            return catAnimName;
        }

        /// <summary>
        /// Returns hit on every call.
        /// </summary>
        public string getFishAnim()
        {
            if (fishAnimName == "hit")
            {
                fishAnimName = "hit";
            }
            else
            {
                fishAnimName = "hit";
            }
            return fishAnimName;
        }
    }
}
