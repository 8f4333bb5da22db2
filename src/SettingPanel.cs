/*
 * The settings dialog; its behaviour depends on GlobalData.Player.PStatus. The constructor looks
 * up and wires the controls, then seeds the two SoundSetCom sliders with the sound manager's
 * volumes as percentages. When shown while fishing, it switches MenuPanel to page 4 and pauses
 * BuyuManager and, if it exists, BuyuResumePanel. When hidden while fishing, it switches MenuPanel
 * back to page 3. Close shows BuyuResumePanel while fishing, then disposes. Back leaves fishing,
 * and Restart hands off to UIUtils.StopBuyu. The hit-point and click-range toggles flip GameConst
 * flags between 1 and 2, and 2 is shown as checked.
 */
using FairyGUI;

using DG.Tweening;
using UnityEngine;
using Spine.Unity;

namespace Game
{
    public class SettingPanel: BasePanel
    {
      
        SoundSetCom bgCom;
        SoundSetCom effectCom;
        NormalBtn backBtn;
        GButton teamBtn;
        GButton helpBtn;
        NormalBtn restartBtn;
        GButton showHitBtn;

        GButton clickRangeBtn;

        GComponent closeBtn;

        public SettingPanel()
        {
            PanelName = "Setting";
            pkgName = "SettingPanel";
            objName = "SettingPanel";
            CreateUI();

            // Controls are fetched right after CreateUI, which has already created contentPane.
            // The explicit SoundSetCom casts require that item to be mapped to that class, as
            // setItemExtension does.
            bgCom = (SoundSetCom)contentPane.GetChild("n14").asCom;
            effectCom =(SoundSetCom) contentPane.GetChild("n15").asCom;
            teamBtn = contentPane.GetChild("n7").asButton ;
            helpBtn = contentPane.GetChild("n8").asButton;
            backBtn =(NormalBtn) contentPane.GetChild("n20").asCom;
            closeBtn = contentPane.GetChild("close").asCom;
            restartBtn = (NormalBtn)contentPane.GetChild("restartGame").asCom;
            restartBtn.onClick.Add(onClickRestart);

            

            closeBtn.onClick.Add(closePanel);

            showHitBtn = contentPane.GetChild("n24").asButton;
            showHitBtn.onClick.Add(clickShowHitBtn);

            backBtn.onClick.Add(onClickBack);
            helpBtn.onClick.Add(onClickHelp);
            teamBtn.onClick.Add(onClickTeam);

            clickRangeBtn = contentPane.GetChild("clickRangeCheckBox").asButton;
            clickRangeBtn.onClick.Add(clickRange);

            // Volumes are fractions, so 0.8 becomes 80. Type 0 edits background music and type 1
            // edits effects, matching SoundSetCom's branch on c1.
            bgCom.SetData(AppMain.Inst.SoundMgr.BgVol * 100, 0);
            effectCom.SetData(AppMain.Inst.SoundMgr.EffectVol * 100, 1);

            UIUtils.AddMask(contentPane, closePanel);
        }

        protected override void OnInit()
        {
            base.OnInit();
        }

        

        protected override void setItemExtension()
        {
            base.setItemExtension();
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName, "SoundSetCom"), typeof(SoundSetCom));
        }

        protected override void DoShowAnimation()
        {
            UIUtils.ShowDialogAnim(contentPane);

            base.DoShowAnimation();
        }

        protected override void DoHideAnimation()
        {

            UIUtils.HideDialogAnim(contentPane,null);

            base.DoHideAnimation();
        }

        protected override void OnShown()
        {
            
            base.OnShown();

            if(GlobalData.Player.PStatus == PlayerStatus.Fishing)
            {

                AppMain.Inst.ViewMgr.GetView<MenuPanel>("MenuPanel").ChangePage(4);
            }

            // Back and restart are hidden at Home and shown in every other status.
            if(GlobalData.Player.PStatus == PlayerStatus.Home)
            {
                backBtn.visible = false;
                restartBtn.visible = false;
            }
            else
            {
                backBtn.visible = true;
                restartBtn.visible = true;
            }

            if (GlobalData.Player.PStatus == PlayerStatus.Fishing)
            {
                BuyuManager.Inst.PauseGame();
                // BuyuResumePanel is paused only if it has already been created.
                if (AppMain.Inst.ViewMgr.CheckViewCreated("BuyuResumePanel"))
                {
                    AppMain.Inst.ViewMgr.GetView<BuyuResumePanel>("BuyuResumePanel").Pause();
                }
            }

            // Checkbox states are restored from the GameConst flags, where 2 means selected.
            if (GameConst.IsHideHitPoint == 2)
            {
                showHitBtn.selected = true;
            }

            if(GameConst.ClickRangeType == 2)
            {
                clickRangeBtn.selected = true;
            }

        }

        void closePanel()
        {
            if (GlobalData.Player.PStatus == PlayerStatus.Fishing)
            {
                // While fishing, closing shows the resume panel before this dialog is disposed.
                AppMain.Inst.ViewMgr.GetView<BuyuResumePanel>("BuyuResumePanel").ShowPanel();
            }
            Dispose();                  
        }

        protected override void OnHide()
        {
            base.OnHide();
            if (AppMain.Inst.ViewMgr.CheckViewCreated("GuidePanel"))
            {
            }
            if (GlobalData.Player.PStatus == PlayerStatus.Fishing)
            {
                AppMain.Inst.ViewMgr.GetView<MenuPanel>("MenuPanel").ChangePage(3);
            }
        }

        void onClickBack()
        {
            GameConst.isGuide = false;
            // Hidden while still fishing, so OnHide returns the menu bar to page 3.
            Dispose();
            // The session is exited after the dialog is disposed, and the time scale is then set
            // back to 1.
            BuyuManager.Inst.BuyuExit();
            Time.timeScale = 1;
        }

        void onClickRestart()
        {
            UIUtils.StopBuyu(this);

        }


        void onClickHelp()
        {

        }

        void onClickTeam()
        {

        }

        void clickRange()
        {
            // A toggle between 1 and 2: a value of 2 becomes 1, and any other value becomes 2. The
            // checkbox is then synced to the new value.
            if (GameConst.ClickRangeType == 1)
            {
                GameConst.ClickRangeType = 2;
            }
            else
            {
                GameConst.ClickRangeType = 1;
            }

            clickRangeBtn.selected = (GameConst.ClickRangeType == 2);

        }

        void clickShowHitBtn()
        {
            // Same toggle rule for the hit-point flag: 1 becomes 2, and anything else becomes 1.
            if (GameConst.IsHideHitPoint == 1)
            {
                GameConst.IsHideHitPoint = 2;
            }
            else
            {
                GameConst.IsHideHitPoint = 1;
            }
            
            showHitBtn.selected = (GameConst.IsHideHitPoint == 2);

        }

    }
}
