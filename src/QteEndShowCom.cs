/*
 * Runs the closing hit sequence after a catch. A role model and the fish model are placed on
 * marker graphs, and every click on the mask or press of S or K adds 1 point and plays the next
 * strike and hit animations. The sequence ends once 0.2 s pass without a click or 3 s pass since
 * Show, whichever comes first. The fish then follows a curve through the centre marker to the end
 * marker, and when the curve finishes, hideThis hides the component and calls the manager's
 * DeadUp.
 */
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Spine;
using Spine.Unity;

namespace Game
{
    public class QteEndShowCom : GComponent
    {
        private GGraph rolePoint;
        private GGraph fishPoint;
        private SkeletonAnimation roleAnim;
        private SkeletonAnimation fishAnim;
        private GGraph centerPoint;
        private GGraph endPoint;

        private UICurve curve;
        private int maxHit = 10;
        private GGraph clickMask;
        private int hitCount = 0;

        private string preRoleAniName;
        private string preFishAniName;

        /// <summary>
        /// clickMaxDiff is the longest allowed gap between clicks and maxShowTime the longest
        /// sequence, both in seconds; checkOver ends both clicks and time checks once set.
        /// </summary>
        private float clickMaxDiff = 0.2f;
        private float preClickTime;

        private float maxShowTime = 3.0f;
        private float showTime;
        private bool checkOver = false;

        public QteEndShowCom()
        {
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);

            rolePoint = GetChild("rolePoint").asGraph;
            fishPoint = GetChild("fishPoint").asGraph;
            centerPoint = GetChild("centerPoint").asGraph;
            endPoint = GetChild("endPoint").asGraph;
            clickMask = GetChild("clickMask").asGraph;
            clickMask.onClick.Add(onClickMask);
        }
        
        public void Show(FishData fish)
        {
            setRole();
            SetFish(fish);
            // Both clocks start here, so the first click must come within 0.2 s of Show or the
            // sequence ends without any hits.
            showTime = Time.time;
            preClickTime = Time.time;
        }

        public void hideThis()
        {
            // Clearing curve stops OnUpdate from driving it further.
            curve = null;
            visible = false;
            BuyuManager.Inst.DeadUp();
        }

        /*角色的动画相关 */
        private void setRole()
        {
            GameObject role = AppMain.Inst.ModelMgr.CreateRoleModel(string.Empty);
            // GoWrapper lets the Unity object render inside the FairyGUI graph.
            rolePoint.SetNativeObject(new GoWrapper(role));
            roleAnim = role.GetComponent<SkeletonAnimation>();
        }

        private void onCompleteRole(TrackEntry t)
        {
            if(t.animation.name == "fHitUp")
            {
                SpineUtil.PlayAction(roleAnim,"fHitDown",false,1f);
            }
            else
            {
                SpineUtil.PlayAction(roleAnim,"fHitUp",false,1f);
            }
        }

        /*鱼的动画相关*/
        public void SetFish(FishData data)
        {
            GameObject fish = AppMain.Inst.ModelMgr.CreateFish(data.model);
            fishPoint.SetNativeObject(new GoWrapper(fish));
            fishAnim = fish.GetComponent<SkeletonAnimation>();
            fishAnim.skeleton.flipX = true;
            SpineUtil.PlayAction(fishAnim,"fAct",false);
        }

        private void onCompleteFish(TrackEntry t)
        {
            if(t.animation.name == "fBeHit2")
            {
                SpineUtil.PlayAction(fishAnim,"fBeHit1",false,1f);
            }
            else
            {
                SpineUtil.PlayAction(fishAnim,"fBeHit2",false,1f);
            }
            hitCount++;
            checkHitCount();
        }

        /*监测打击次数*/
        private void checkHitCount()
        {
            if(hitCount == maxHit)
            {
                fishAnim.timeScale = 0.1f;
                roleAnim.timeScale = 0.1f;
            }
            else if(hitCount > maxHit)
            {
                playDead();
                SpineUtil.PlayAction(roleAnim,"fDefault",true);
            }
        }
        /*停止动画，开始位移动画*/
        private void playDead()
        {
            curve = new UICurve();
            // Starts a UICurve that moves fishPoint from its position via centerPoint to endPoint
            // and calls hideThis when done.
            curve.SetParams(fishPoint,fishPoint.position,centerPoint.position,endPoint.position,0.02f,hideThis,true);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            
            // Keys are checked every frame, but GetKeyDown fires once per press, so holding a key
            // counts as one hit.
            addKeyDown();

            if(curve!=null)
            {
                curve.Update();
            }
            if(!checkOver)
            {
                // Time checks stop after the first end condition, so playDead runs only once from
                // here.
                checkTime();
            }
            
        }

        private void addKeyDown()
        {
            if(Input.GetKeyDown(KeyCode.S))
            {
                onClickMask();
            }
            if(Input.GetKeyDown(KeyCode.K))
            {
                onClickMask();
            }
        }
        
        /*监听点击事件*/
        private void onClickMask()
        {
            // After the end, clicks score nothing.
            if(checkOver) return;
            BuyuManager.Inst.ScoreMgr.SetScore(1);
            preClickTime = Time.time;
            rolePlayAction();
            fishPlayAction();
        }

        private void rolePlayAction()
        {
            // Each call alternates between fHitUp and fHitDown; the first call plays fHitUp
            // because preRoleAniName starts as null.
            if(preRoleAniName == "fHitUp")
            {
                SpineUtil.PlayAction(roleAnim,"fHitDown",false);
                preRoleAniName = "fHitDown";
            }
            else
            {
                SpineUtil.PlayAction(roleAnim,"fHitUp",false);
                preRoleAniName = "fHitUp";
            }
        }
        
        private void fishPlayAction()
        {
            // Alternates the same way, starting with fBeHit2.
            if(preFishAniName == "fBeHit2")
            {
                SpineUtil.PlayAction(fishAnim,"fBeHit1",false);
                preFishAniName = "fBeHit1";
            }
            else
            {
                SpineUtil.PlayAction(fishAnim,"fBeHit2",false);
                preFishAniName = "fBeHit2";
            }
        }

        private void checkTime()
        {
            // Example: clicks every 0.15 s keep the sequence going until 3 s after Show, while a
            // 0.25 s pause ends it earlier.
            if(Time.time - preClickTime >= clickMaxDiff)
            {
                playDead();
                checkOver = true;
                return;
            }
            if(Time.time - showTime >= maxShowTime)
            {
                playDead();
                checkOver = true;
                return;
            }
        }
    }
}
