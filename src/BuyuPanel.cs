/*
 * Runs the main fishing round screen: a timed opening sequence, then touches on two screen areas
 * and the S and K keys are passed to the manager as hits, while score, hit-point bar and status
 * effects are shown. OnShown resets the score text and restarts the sequence at step 0;
 * PlayFlowByIndex then re-arms itself through Timers, one step per call, until play begins. The
 * "UpdateScore", "ChangeHitPoint" and "ChangeClickRange" events refresh the display and are
 * removed again on Dispose, together with any pending sequence timer. The effect methods are
 * public so outside code can show hits, misses and the click counter.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;
using FairyGUI.Utils;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using DG.Tweening;

namespace Game
{
    public class BuyuPanel : BasePanel
    {
        /*血条*/
        private BuyuHpBar hpbar;

        private GGraph leftClickMask;
        private GGraph rightClickMask;
        private GTextField scoreText;
        
        /*ready go*/
        private GComponent readyCom;

        /*计数器*/
        private QteClickCountItem clickCountItem;
        private List<QteStatusItem> statusItemList;//计数滑稽动画

        private Controller clickCon;
        private GComponent PointUp;
        private GComponent PointDown;

        /// <summary>
        /// Set while a key is held, so a second begin is never sent before the matching end; this
        /// keeps key input in step with the touch masks.
        /// </summary>
        private bool leftDown;
        private bool rightDown;
        
        //初始化
        public BuyuPanel()
        {
            PanelName = "BuyuPanel";
            pkgName = "Buyu";
            objName = "BuyuPanel";
            CreateUI();
        }

        //当ui创建完成做业务逻辑
        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();

            scoreText = contentPane.GetChild("scoreText").asTextField;
            scoreText.text = string.Empty;
            leftClickMask = contentPane.GetChild("qteLeftClickGraph").asGraph;
            // The left mask reports to BuyuConst.Pos_sky and the right one to Pos_sea; begin and
            // end are forwarded separately so the manager sees both a press and its release.
            leftClickMask.onTouchBegin.Add(onTouchBeginLeftMask);
            leftClickMask.onTouchEnd.Add(onTouchEndLeftMask);

            rightClickMask = contentPane.GetChild("qteRightClickGraph").asGraph;
            rightClickMask.onTouchBegin.Add(onTouchBeginRightMask);
            rightClickMask.onTouchEnd.Add(onTouchEndRightMask);

            clickCon = contentPane.GetController("c1");
            PointUp = contentPane.GetChild("pointUp").asCom;
            PointDown = contentPane.GetChild("pointDown").asCom;
            readyCom = contentPane.GetChild("ready").asCom;
            
            // The cast yields null unless setItemExtension registered BuyuHpBar for the Base
            // package's HpBar item before the panel was built.
            hpbar = contentPane.GetChild("hpbar").asCom as BuyuHpBar;

            statusItemList = new List<QteStatusItem>();
            // Pre-creates five status items so early hits can reuse them.
            InitEffect();

            clickCountItem = contentPane.GetChild("clickCountItem").asCom as QteClickCountItem;

            addListenner();
        }

        /// <summary>
        /// 监听事件
        /// </summary>
        private void addListenner()
        {
            GEventCenter<string>.Inst.AddEventListener("UpdateScore",updateScore);
            GEventCenter<string>.Inst.AddEventListener("ChangeHitPoint",changeHitPoint);
            GEventCenter<string>.Inst.AddEventListener("ChangeClickRange",changeClickRange);
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        private void removeListenner()
        {
            GEventCenter<string>.Inst.RemoveEventListener("UpdateScore",updateScore);
            GEventCenter<string>.Inst.RemoveEventListener("ChangeHitPoint",changeHitPoint);
            GEventCenter<string>.Inst.RemoveEventListener("ChangeClickRange",changeClickRange);
        }

        protected override void setItemExtension()
        {
            base.setItemExtension();
            // Each registration makes the UI package build the named item as the given class,
            // which the casts in OnInit and elsewhere depend on.
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL("Base","HpBar"),typeof(BuyuHpBar));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName,"PicCom"),typeof(BuyuPicCom));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName,"BuyuTime"),typeof(BuyuTime));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName,"QteEndShowCom"),typeof(QteEndShowCom));
        }

        protected override void OnShown()
        {
            base.OnShown();
             
            // Re-applies the click range, which may have changed while hidden, then starts the
            // opening sequence from its first step.
            changeClickRange();
            scoreText.text = "0";
            flowIndex = 0;
            PlayFlowByIndex();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // Keyboard polling runs every frame; GetKeyDown and GetKeyUp are true only on the
            // frame the key changes state.
            addKeyDown();
        }

        private void addKeyDown()
        {
            if(Input.GetKeyDown(KeyCode.S)&&!leftDown)
            {
                onTouchBeginLeftMask();
                leftDown = true;
            }
            if(Input.GetKeyDown(KeyCode.K)&& !rightDown)
            {
                onTouchBeginRightMask();
                rightDown = true;
            }
            if(Input.GetKeyUp(KeyCode.S))
            {
                onTouchEndLeftMask();
                leftDown = false;
            }
            if(Input.GetKeyUp(KeyCode.K))
            {
                onTouchEndRightMask();
                rightDown = false;
            }
        }
        

        private void updateScore(GEvent e)
        {
            // Reads the total from the score manager rather than from the event, so the text
            // matches the manager's current value.
            scoreText.text = BuyuManager.Inst.ScoreMgr.curScore.ToString();
        }

        public override void Dispose()
        {
            removeListenner();
            Timers.inst.Remove(PlayFlowByIndex);
            base.Dispose();
        }

        /// <summary>
        /// Next step for PlayFlowByIndex. Each show starts the flow again from 0.
        /// </summary>
        private int flowIndex = 0;
        public static float startTime = 0;

        /// <summary>
        /// 按index走流程
        /// </summary>
        private void PlayFlowByIndex(object obj = null)
        {
            // Steps and waits: 0 waits 1 s; 1 shows the bar, spawns the big fish and waits 1 s; 2
            // starts the creation animation and waits 1.5 s; 3 plays sound 27, places the hit
            // markers, runs the ready transition and waits 1 s; 4 starts play and waits
            // timediff*16. With timediff 0.5 that last wait is 8 s. Later calls match no case and
            // only raise flowIndex.
            switch(flowIndex)
            {
                case 0:
                    Timers.inst.Add(1, 1, PlayFlowByIndex);
                break;

                case 1:
                    showBar(); 
                    BuyuManager.Inst.CreateBigFish(); 
                    Timers.inst.Add(1, 1, PlayFlowByIndex);
                break;

                case 2:
                    BuyuManager.Inst.CreatedAnim();                    
                    Timers.inst.Add(1.5f, 1, PlayFlowByIndex);
                break;

                case 3:
                    AppMain.Inst.SoundMgr.PlayEffectById(27);
                    setHitPoint();
                    readyCom.visible = true;
                    readyCom.GetTransition("t1").Play(readyGoOver);
                    Timers.inst.Add(1, 1, PlayFlowByIndex);
                break;

                case 4:
                    BuyuManager.Inst.ReadyGo();
                    Timers.inst.Add(BuyuManager.Inst.timediff*16, 1, PlayFlowByIndex);
                break;
            }
            // The index is raised right after the step's timer is added; since the timer fires at
            // least a second later, the next call already sees the new value.
            flowIndex++;
        }

        private void readyGoOver()
        {
            readyCom.visible = false;
        }

        private void playPic()
        {
            BuyuPicCom com = UIPackage.CreateObject(pkgName,"PicCom").asCom as BuyuPicCom;
            com.SetData(null);
            com.Center();
            GRoot.inst.AddChild(com);
        }

        private void showBar()
        {
            // The bar fill uses the same timediff*16 seconds as the wait after step 4.
            float t = BuyuManager.Inst.timediff*16;
            hpbar.ShowHpBar(t);
        }

        private void onTouchBeginLeftMask()
        {
            // Input is dropped until the manager reports a round in progress, so touches during
            // the opening sequence do nothing.
            if (!BuyuManager.Inst.isPlaying) return;
            BuyuManager.Inst.ShowQteScore(BuyuConst.Pos_sky);
        } 

        private void onTouchBeginRightMask()
        {
            if (!BuyuManager.Inst.isPlaying) return;
            BuyuManager.Inst.ShowQteScore(BuyuConst.Pos_sea);
        }

        private void onTouchEndLeftMask()
        {
            if (!BuyuManager.Inst.isPlaying) return;
            BuyuManager.Inst.QteTouchEnd(BuyuConst.Pos_sky);
        }
        private void onTouchEndRightMask()
        {
            if (!BuyuManager.Inst.isPlaying) return;
            BuyuManager.Inst.QteTouchEnd(BuyuConst.Pos_sea);
        }
        #region Effect
        /// <summary>
        /// 效果调用
        /// </summary>
        public void LineMiss()
        {
            clickCountItem.Miss();
        }
        public void PlayMiss(int pos)
        {
            // Type 2 is the status effect used for a miss, and the click counter is told of the
            // miss as well.
            PlayStatusEffect(2,pos);
            clickCountItem.Miss();
        }
        public void PlayClick(int type,int pos)
        {
            PlayStatusEffect(type,pos);
        }
        public void PlayClickCount(int s)
        {
            clickCountItem.SetScore(s);
        }

        public void PauseGame()
        {
            // Only the pending sequence step is cancelled here.
            Timers.inst.Remove(PlayFlowByIndex);
        }

        public void ResumeGame()
        {
            // Runs the current step at once instead of waiting out its remaining delay, and that
            // step schedules the rest; after the sequence has finished, this only raises
            // flowIndex.
            PlayFlowByIndex();
        }
        public void InitEffect(int count = 5)
        {
            for(int i = 0; i < count;i++)
            {
                // Items come from the QteScore package and stay in statusItemList for reuse by
                // PlayStatusEffect.
                QteStatusItem item = UIPackage.CreateObject("QteScore","QteStatusItem").asCom as QteStatusItem;
                item.Init();
                contentPane.AddChild(item);
                statusItemList.Add(item);
            }
        }

        public void PlayStatusEffect(int type,int pos)
        {
            // The first item whose UseFlag is false is used. When all items are busy, a new one is
            // created and kept, so the pool only grows; for example, six overlapping effects leave
            // six items.
            foreach(QteStatusItem item in statusItemList)
            {
                if(!item.UseFlag)
                {
                    item.PlayByTypeAndPos(type,pos);
                    return;
                }
            }
            QteStatusItem item2 = UIPackage.CreateObject("QteScore","QteStatusItem").asCom as QteStatusItem;
            contentPane.AddChild(item2);
            item2.PlayByTypeAndPos(type,pos);
            statusItemList.Add(item2);
        }

        #endregion

        /*监听点击范围和点击点是否显示 */
        private void changeHitPoint(GEvent e)
        {
            setHitPoint();
        }

        private void changeClickRange(GEvent e = null)
        {
            // Controller pages start at 0 while ClickRangeType starts at 1, so range type 1
            // selects page 0.
            clickCon.selectedIndex = GameConst.ClickRangeType-1;
        }

        private void setHitPoint() {
            // Two fixed world positions, (-415,115) and (-415,-220), are converted into UI
            // coordinates for the upper and lower hit markers.
            Vector2 vec =  UIUtils.GetWorldPosInUI(new Vector3(-415,115,0));
            PointUp.SetXY(vec.x,vec.y);
            vec =  UIUtils.GetWorldPosInUI(new Vector3(-415,-220,0));
            PointDown.SetXY(vec.x,vec.y);

            // The markers are shown only when IsHideHitPoint equals 1.
            PointUp.visible = GameConst.IsHideHitPoint ==1;
            PointDown.visible = GameConst.IsHideHitPoint==1;
        }
    }
}
