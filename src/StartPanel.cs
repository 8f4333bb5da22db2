/*
 * The title screen: a full-screen background loader that acts as the start button, a start image
 * and a version label showing Application.version. OnShown starts background music id 1 and
 * repositions elements from the real screen size against a 1920×1080 design. Clicking the
 * background loads the user, shows SelectPanel and MenuPanel, and disposes this panel.
 */
using FairyGUI;

using DG.Tweening;
using UnityEngine;

namespace Game
{
    public class StartPanel : BasePanel
    {
        GImage startImg;
        GLoader bgLoader;
        GComponent first;
        GGroup versionGroup;


        public StartPanel()
        {
            PanelName = "StartPanel";
            pkgName = "Start";
            objName = "StartPanel";
            CreateUI();
        }

        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();
            bgLoader = contentPane.GetChild("bgLoader").asLoader;
            bgLoader.url = ResUtil.GetPanelBgImage("StartBg");
            bgLoader.onClick.Add(onClickStart);
            startImg = contentPane.GetChild("n9").asImage;
            // Not touchable, so clicks on the start image fall through to the background loader
            // beneath it.
            startImg.touchable = false;

            contentPane.GetChild("versionText").asTextField.text = UnityEngine.Application.version;

            versionGroup = contentPane.GetChild("n14").asGroup;
        }

        protected override void OnShown()
        {
            base.OnShown();
          
         

            // Width scale against the 1920 design: a 1280-wide screen gives about 0.667.
            float rate = Screen.width / 1920f;

            AppMain.Inst.SoundMgr.PlayBackGroundById(1, true, false);

            // Centres a background that is 1440 design units tall. Example at 1920×1080: rate 1,
            // so y = -(1440 - 1080) / 2 = -180.
            bgLoader.y = -((int)(rate * 1440) - Screen.height) / 2;

            // Scales the design y by 1/rate: at rate 0.5 the image moves to twice its design y.
            startImg.y = (int)(1080 / rate) * (startImg.y / 1080f);

            float s = (float)Screen.width / Screen.height;
            float t = 1920 / 1080f;

            // Screens at 16:9 or wider pin the group to the bottom of 1080/rate; narrower screens
            // use Screen.height/rate.
            if (s >= t )
            {
                versionGroup.y = 1080 / rate - versionGroup.height;
            }
            else
            {
                versionGroup.y = Screen.height / rate-versionGroup.height;
            }

        }

        void hideFirst(object o = null)
        {
            if (first != null)
            {
                first.visible = false;
            }
        }

        void onClickStart()
        {

            GlobalData.LoaderUser();

            AppMain.Inst.ViewMgr.GetView<SelectPanel>("SelectPanel").Show();
            AppMain.Inst.ViewMgr.GetView<MenuPanel>("MenuPanel").Show();

            Dispose();
        }

        protected override void DoHideAnimation()
        {
            base.DoHideAnimation();
        }
    }
}
