/*
 * Shows a 3-2-1 countdown before play resumes: each number plays sound 28 and the t0 transition,
 * and that transition's completion shows the next number. When the count reaches 0 the panel
 * hides, and OnHide tells the manager to resume and disposes the panel.
 */
using UnityEngine;
using DG.Tweening;
using FairyGUI;

namespace Game
{
    public class BuyuResumePanel : BasePanel
    {
        private Transition t0;
        private GTextField numText;
        private int curNum = 3;

        //初始化
        public BuyuResumePanel()
        {
            PanelName = "BuyuResumePanel";
            pkgName = "Buyu";
            objName = "ResumePanel";
            CreateUI();
        }

        //当ui创建完成做业务逻辑
        protected override void OnInit()
        {
            base.OnInit();
            Center();
            numText = contentPane.GetChild("n0").asTextField;
            t0 = contentPane.GetTransition("t0");
        }

        public void ShowPanel()
        {
            // Resetting to 3 lets a repeated call restart the count, and Show is skipped if the
            // panel is already showing.
            curNum = 3;
            SetCurNum();
            if(!isShowing)
            {
                Show();
            }
        }

        protected override void OnShown()
        {
            base.OnShown();
        }

        protected override void OnHide()
        {
            base.OnHide();
            BuyuManager.Inst.ResumeGame();
            this.Dispose();
        }

        private void SetCurNum()
        {
            // Trace: ShowPanel shows "3" and leaves 2, then "2", then "1" leaving 0; the fourth
            // call hides the panel.
            if(curNum == 0)
            {
                Hide();
                return;
            }
            AppMain.Inst.SoundMgr.PlayEffectById(28);
            numText.text = curNum.ToString();
            curNum--;
            t0.Play(overTrans);
        }

        private void overTrans()
        {
            SetCurNum();
        }

        public void Pause()
        {
            if(t0.playing)
            {
                t0.Stop();
            }
        }
    }
}
