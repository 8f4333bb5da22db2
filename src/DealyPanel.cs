/*
 * Lets the player calibrate the input delay stored in GameConst.QteDealyTime, in steps of 5 ms. A
 * marker flies across the screen in a loop while a sound plays, and tapping the frame copies its
 * position to showItem so it can be compared with the guide line. The pre and next buttons change
 * the offset one step per tap, or repeatedly while held; each change updates the time text and the
 * guide position. On hide, the hide callback runs and the offset is written back as seconds.
 */
using UnityEngine;
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;

namespace Game
{
    public class DealyPanel : BasePanel
    {
        private GComponent guideItem;
        private GComponent flyItem;
        private GComponent showItem;
        private GTextField timeText;
        private GButton hideGuideBtn;
        private GButton tipBtn;
        private GButton returnBtn;
        private GComponent tipItem;
        /*屏幕*/
        private GGraph frameGraph;
        private GComponent preBtn;
        private GComponent nextBtn;
        private Transition showTrans;


        private int guideIndex = 0;

        /// <summary>
        /// Values beyond ±200 steps (±1 s) are ignored, and every accepted value redraws through
        /// changeGuideIndex.
        /// </summary>
        private int GuideIndex
        {
            get
            {
                return guideIndex;
            }
            set
            {
                if(Mathf.Abs(value) > 200) return;
                guideIndex = value;
                changeGuideIndex();
            }
        }

        /// <summary>
        /// oneDis is pixels per millisecond, difftime the milliseconds per step, musicLenth the
        /// millisecond span mapped onto 1600 pixels, and changeTime the hold interval in seconds.
        /// </summary>
        private float oneDis = 0;
        private int difftime = 5;
        private float musicLenth = 2400;
        private System.Action hideCb;
        private float changeTime = 0.2f;

        //初始化
        public DealyPanel()
        {
            PanelName = "DealyPanel";
            pkgName = "DealyPanel";
            objName = "DealyPanel";
            CreateUI();
        }

       

        //当ui创建完成做业务逻辑
        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();
            guideItem = contentPane.GetChild("guideItem").asCom;
            flyItem = contentPane.GetChild("flyItem").asCom;
            showItem = contentPane.GetChild("showItem").asCom;
            timeText = contentPane.GetChild("timeText").asTextField;
            hideGuideBtn = contentPane.GetChild("hideBtn").asButton;
            tipBtn = contentPane.GetChild("tipBtn").asButton;
            returnBtn = contentPane.GetChild("returnBtn").asButton;
            tipItem = contentPane.GetChild("dealyTip").asCom;

            preBtn = contentPane.GetChild("preBtn").asCom;
            nextBtn = contentPane.GetChild("nextBtn").asCom;

            (tipItem.GetChild("n8") as GButton).onClick.Add(onClickTipItem);
            frameGraph = contentPane.GetChild("frame").asGraph;

            frameGraph.onTouchBegin.Add(onClickFrame);
            showTrans = contentPane.GetTransition("t1");


            hideGuideBtn.onClick.Add(onClickHideGuideBtn);
            tipBtn.onClick.Add(onClickTipBtn);
            returnBtn.onClick.Add(onClickReturnBtn);
            tipItem.onClick.Add(onClickTipItem);

            preBtn.onTouchEnd.Add(onTouchEndPreBtn);
            nextBtn.onTouchEnd.Add(onTouchEndNextBtn);

            preBtn.onTouchBegin.Add(onTouchPreBtn);
            nextBtn.onTouchBegin.Add(onTouchNextBtn);

            getChangeDistance();
            timeText.text = "0.000";
        }

        protected override void setItemExtension()
        {
            base.setItemExtension();
        }

        /// <summary>
        /// 弹窗方式参数
        /// </summary>
        protected override void DoShowAnimation()
        {
            UIUtils.ShowPanelAnim(this);
            base.DoShowAnimation();
        }

        /// <summary>
        /// 隐藏参数
        /// </summary>
        protected override void DoHideAnimation()
        {
            UIUtils.HidePanelAnim(this);
        }

        protected override void OnShown()
        {
            base.OnShown();
            // Dividing by 0.005 turns seconds into steps, about 20 for 0.1 s, and the cast drops
            // any fraction.
            GuideIndex = (int)(GameConst.QteDealyTime/0.005f);
            // Both moving items are centred vertically on the guide.
            float posY = guideItem.y + guideItem.height / 2.0f;
            flyItem.y = posY;
            showItem.y = posY;
            // Starts the first flight and its sound straight away.
            moveComplete();
        }

        protected override void OnHide()
        {
            // The callback runs before the base hide and before the offset is saved.
            if(hideCb!=null)
            {
                hideCb();
                hideCb = null;
            }
            base.OnHide();
            // Steps back to seconds: 20 steps * 5 / 1000 = 0.1 s.
            GameConst.QteDealyTime = (difftime*guideIndex)/1000.0f;
            Distroy();   
        }

        public void ShowAndHideCb(System.Action cb)
        {
            if(cb!=null)
            {
                hideCb = cb;
            }
            Show();
        }

        private void onClickHideGuideBtn()
        {
            flyItem.visible = !hideGuideBtn.selected;        
        }

        private void onClickTipBtn()
        {
            tipItem.visible = true;
            UIUtils.ShowDialogAnim(tipItem);
        }

        private void onClickReturnBtn()
        {
            Hide();
        }

        private void onClickTipItem()
        {
            UIUtils.HideDialogAnim(tipItem,hideTipItem);
        }

        private void hideTipItem()
        {
            tipItem.visible = false;
        }

        private void onTouchEndPreBtn()
        {
            // A release within 0.2 s of the press, or of the last held step, adds one step; preBtn
            // raises the index and nextBtn lowers it.
            if(Time.time - touchTime < changeTime)
            {
                GuideIndex++;
            }
            touchIng = false;
        }

        private void onTouchEndNextBtn()
        {
            if(Time.time - touchTime < changeTime)
            {
                GuideIndex--;
            }
            touchIng = false;
        }

        private float touchTime;
        private bool touchIng;
        private int touchOffset;
        private void onTouchPreBtn()
        {
            touchChange(1);
        }

        private void onTouchNextBtn()
        {
            touchChange(-1);
        }


        private void touchChange(int offset)
        {
            touchTime = Time.time;
            touchIng = true;
            touchOffset = offset;
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
            // While a button is held, the index moves by touchOffset once every changeTime (0.2
            // s), with touchTime reset after each step.
            if(!touchIng)return;

            if(Time.time - touchTime >= changeTime)
            {
                GuideIndex+=touchOffset;
                touchTime = Time.time;
            }
        } 

        /// <summary>
        /// 移动位置
        /// </summary>
        private void changeGuideIndex()
        {
            // Example: oneDis is 1600/2400 ≈ 0.667 px per ms, so 20 steps (100 ms) put the guide
            // at 960 - 20*0.667*5 ≈ 893.3.
            timeText.text = (difftime*GuideIndex/1000.0f).ToString();
            guideItem.x = 960 - guideIndex*oneDis*difftime;
        }
        /// <summary>
        /// 获取一个minTime的单位距离
        /// </summary>
        private void getChangeDistance()
        {
            oneDis = 1600/musicLenth;
        }

        private void start()
        {
            // Linear move to x 0 in 2.4 s; its completion calls moveComplete again, so the flight
            // repeats.
            flyItem.TweenMoveX(0,2.4f).SetEase(Ease.Linear).OnComplete(moveComplete);
        }


        private float startTime;
        private void moveComplete()
        {
            startTime = Time.time;
            AppMain.Inst.SoundMgr.PlayBackGroundById(99,false,true);
            // Each flight starts just beyond x 1920, at the same moment the background sound with
            // id 99 is restarted.
            flyItem.x = 1920 + flyItem.width/2;
            start();
        }

        private void onClickFrame()
        {
            // Copies the marker's x at the moment of the tap, so showItem marks where the tap fell
            // in the flight.
            showItem.x = flyItem.x;
            showTrans.Play();
        }
    }
}
