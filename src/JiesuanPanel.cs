/*
 * Shows the result screen after a round: counts of good, perfect and missed hits, best combo,
 * score, fish name, the level of the fish's music and the stored best score. ShowBySuc and
 * ShowByFailed store the fish, fill in the texts and then show the panel, which slides in from the
 * right and asks for a video ad. The return button disposes the round manager, sets the player to
 * the home state, opens SelectPanel and disposes this panel.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;

namespace Game
{
    public class JiesuanPanel : BasePanel
    {
        /*返回按钮*/
        private GButton returnBtn;
        private GLoader levelLoader;
        private GTextField levelText;
        private GTextField nameText;
        private GTextField goodText;
        private GTextField prefText;
        private GTextField missText;
        private GTextField comboText;
        
        private GTextField scoreText;
        private GTextField maxScoreText;
        private GImage newImg;

        private FishData fish;

        //初始化
        public JiesuanPanel()
        {
            PanelName = "JiesuanPanel";
            pkgName = "Jiesuan";
            objName = "JiesuanPanel";
            CreateUI();
        }

        //当ui创建完成做业务逻辑
        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();
            returnBtn = contentPane.GetChild("n14").asButton;
            returnBtn.onClick.Add(clickReturn);

            levelLoader = contentPane.GetChild("n76").asLoader;
            levelText = contentPane.GetChild("n106").asTextField;
            nameText = contentPane.GetChild("n104").asTextField;

            goodText = contentPane.GetChild("n92").asTextField;
            prefText = contentPane.GetChild("n95").asTextField;
            missText = contentPane.GetChild("n98").asTextField;
            comboText = contentPane.GetChild("n29").asTextField;

            scoreText = contentPane.GetChild("scoreText").asTextField;
            maxScoreText = contentPane.GetChild("maxScoreText").asTextField;
            newImg = contentPane.GetChild("n112").asImage;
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
            base.DoShowAnimation();
            contentPane.x = 3000;

            // Tweens contentPane.x from 3000 to 0 over 0.4 s with InBack easing, which pulls back
            // slightly before speeding in.
            DOTween.To(()=> 3000f,val => 
            {contentPane.x = val;},0f,0.4f)
            .SetEase(Ease.InBack);
        }

        protected override void OnShown()
        {
            base.OnShown();
            AppMain.Inst.AdMgr.ShowVideo();
        }

        protected override void OnHide()
        {
        }

        public void ShowByFailed(QteScoreMgr mgr,FishData fishdata)
        {
            fish = fishdata;
            showData(mgr,false);
            Show();
        }

        public void ShowBySuc(QteScoreMgr mgr,FishData fishdata)
        {
            fish = fishdata;
            showData(mgr);
            Show();
        }

        private void showData(QteScoreMgr mgr,bool suc = true)
        {
            goodText.text = mgr.goodCount.ToString();
            prefText.text = mgr.perfectCount.ToString();
            missText.text = mgr.missCount.ToString();
            comboText.text = mgr.maxCombo.ToString();
            scoreText.text = mgr.curScore.ToString();
            nameText.text = fish.Temp.name;
            // A failed round sets the failure image here; a successful one sets its image only
            // after a best-score record is found.
            if(!suc)
            {
                levelLoader.url = "Image/QteLevel/jiesuan_failed";
            }
            // The config lookup and the handbook record both use the first entry of fishingBgmId.
            FishingBgmTemp bgmTemp = AppMain.Inst.ConfigMgr.FishingBgmConfig.Get(fish.Temp.fishingBgmId[0]);
            levelText.text = bgmTemp.fishingLevel.ToString();
            HandBookData hdata = GlobalData.Player.HomeData.GetFishHandBookById(fish.Temp.fishingBgmId[0]);
            // With no record or a best of 0, the new-record image stays hidden and the method
            // returns early, leaving the best-score text and the success image as they were.
            if(hdata == null || hdata.maxScore == 0) 
            {
                newImg.visible = false;
                return;
            }
            // The new-record image appears only when the round beats the stored best, e.g. 1200
            // over 1000; an equal score does not count.
            newImg.visible = hdata.maxScore < mgr.curScore;
            maxScoreText.text = hdata.maxScore.ToString();
            if(suc)
            {
                // The image path ends with the record's level, e.g. level 3 gives
                // "Image/QteLevel/jiesuan_3".
                levelLoader.url = "Image/QteLevel/jiesuan_"+hdata.level;
            }
        }

        private void clickReturn()
        {
            BuyuManager.Inst.Dispose();
            GlobalData.Player.PStatus = PlayerStatus.Home;
            AppMain.Inst.ViewMgr.GetView<SelectPanel>("SelectPanel").Show();
            Dispose();
        }
    }
}
