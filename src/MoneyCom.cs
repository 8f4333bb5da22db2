/*
 * A money counter that animates its number toward GlobalData.Player.Money whenever an
 * "UpdateMoney" event arrives. refreshMoney shows the difference as a signed delta and plays the
 * add or remove transition. It then starts a repeating timer. On each tick, changeMoneyText moves
 * changeCur by changeStep and writes it to the label, until the value lands on curNum and the
 * timer is removed.
 */
using System;
using System.Collections.Generic;

using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;
using DG.Tweening;

namespace Game
{
   public class MoneyCom:GComponent
    {
        /// <summary>
        /// Number of ticks the animation aims for; at 0.033 s per tick this is about one second.
        /// </summary>
        const int totalStep = 30;
        GTextField numText;
        GComponent addBtn;
        GTextField changeText;

        int curNum;
        Transition addT;
        Transition removeT;

        int changeCur;
        int changeStep;

        public MoneyCom()
        {
            
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            numText = GetChild("numText").asTextField;
            addBtn = GetChild("Btn_add").asCom;
            changeText = GetChild("n5").asTextField;
            addT = GetTransition("add");
            removeT = GetTransition("remove");
            addBtn.onClick.Add(clickAddBtn);
            

            addListener();
        }

        void addListener()
        {
            GEventCenter<string>.Inst.AddEventListener("UpdateMoney", onUpdateMoney);
        }

        void clickAddBtn()
        {
        }

        void onUpdateMoney(GEvent e)
        {
            refreshMoney();
        }

        void refreshMoney()
        {
            int mc = GlobalData.Player.Money - curNum;
            // An unchanged balance returns here, before any sound or transition.
            if (curNum == GlobalData.Player.Money)
            {
                return;
            }

            if (GlobalData.Player.PStatus != PlayerStatus.Fishing)
            {
                AppMain.Inst.SoundMgr.PlayEffectById(14);
            }
            
            changeCur = curNum;
            // Integer division can reach zero, so the branches below clamp the step. Example: a
            // difference of 150 gives 150 / 30 = 5 per tick. A difference of 10 gives 0, which Max
            // raises to 1. A difference of -10 gives 0, which Min lowers to -1.
            changeStep = mc / totalStep;


            if (mc > 0)
            {
                changeText.text = "+" + mc;
                changeStep = Math.Max(changeStep, 1);
                addT.Play();

            }
            else
            {
                changeText.text = "" + mc;
                changeStep = Math.Min(changeStep, -1);
                removeT.Play();
            }

            // curNum jumps to the target at once; the displayed value is carried separately in
            // changeCur.
            curNum = GlobalData.Player.Money;
            // A repeat count of 0 keeps the timer running until changeMoneyText removes it.
            Timers.inst.Add(0.033f, 0, changeMoneyText);

           
        }

        void changeMoneyText(object o = null)
        {
            changeCur += changeStep;
            // Snaps when the remaining gap is no larger than one step. Example: going from 100 to
            // 250 with step 5, tick 29 reaches 245, the gap of 5 is at most 5, so the value
            // becomes 250 and the timer stops.
            if (Mathf.Abs(changeCur - curNum) <= Mathf.Abs(changeStep))
            {
                changeCur = curNum;
                Timers.inst.Remove(changeMoneyText);
            }

            numText.text = "" + changeCur;
        }
    }
}
