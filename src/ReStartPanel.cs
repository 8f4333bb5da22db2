/*
 * A restart dialog shown over a fishing session. Restart stops the background music, keeps the
 * current fish id and disposes the BuyuManager session. It also resets the time scale, switches c1
 * to page 1 and disposes the Setting panel. After a two-second one-shot timer, restartGame
 * restores the fish id, reinitialises BuyuManager, shows BuyuPanel and disposes this dialog. The
 * return button only disposes the dialog.
 */
using FairyGUI;

using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class ReStartPanel : BasePanel
    {
        NormalBtn restartBtn;
        NormalBtn returnBtn;

        Controller c1;

        int itemid;

        public ReStartPanel()
        {
            PanelName = "ReStartPanel";
            pkgName = "ReStartPanel";
            objName = "ReStartPanel";
            CreateUI();
        }

        protected override void OnInit()
        {
            base.OnInit();

            restartBtn = contentPane.GetChild("restartBtn").asCom as NormalBtn;
            returnBtn = contentPane.GetChild("returnBtn").asCom as NormalBtn;
            restartBtn.onClick.Add(onClickRestart);
            returnBtn.onClick.Add(onReturnBtn);

            c1      = contentPane.GetController("c1");
        }

        void onClickRestart()
        {
            AppMain.Inst.SoundMgr.StopBackGround();
            // Read before BuyuManager.Inst.Dispose so restartGame can write the id back ahead of
            // Init.
            itemid = BuyuManager.Inst.FishId;
            BuyuManager.Inst.Dispose();
            Time.timeScale = 1;
            c1.selectedIndex = 1;
            AppMain.Inst.ViewMgr.GetView<SettingPanel>("Setting").Dispose();
            // Repeat count 1: restartGame runs once, two seconds later, while c1 shows page 1.
            Timers.inst.Add(2f, 1, restartGame);
        }

        void restartGame(object o = null)
        {
            Debug.Log("restartGame");
            // The fish id must be in place before Init, which rebuilds the session from it.
            BuyuManager.Inst.FishId = itemid;
            BuyuManager.Inst.Init();
            AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").Show();
            Dispose();
        }

        void onReturnBtn()
        {
            
            
            Dispose();
        }
    }
}
