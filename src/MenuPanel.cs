/*
 * A menu bar panel with a setting button, a pause button and a page controller that other panels
 * switch. setItemExtension binds the package's MoneyCom and TimeCom items to their classes, so
 * those children are built as these types. Pause opens the "Setting" SettingPanel. SettingPanel
 * calls ChangePage with 4 while fishing and with 3 when it hides.
 */
using FairyGUI;

using DG.Tweening;

namespace Game
{
    public class MenuPanel : BasePanel
    {
        Controller c1;
        GButton settingBtn;
        GButton pauseBtn;

        public MenuPanel()
        {
            PanelName = "MenuPanel";
            pkgName = "Menu";
            objName = "MenuPanel";
            CreateUI();
        }

        protected override void OnInit()
        {
            base.OnInit();

            settingBtn = contentPane.GetChild("settingBtn").asButton;
            pauseBtn   = contentPane.GetChild("pauseBtn").asButton;

            settingBtn.onClick.Add(clickSettingBtn);
            pauseBtn.onClick.Add(clickPauseBtn);

            // Fixed sorting order for the menu bar; LoadingPanel uses int.MaxValue and so draws
            // above it.
            sortingOrder = 2000;
            c1 = contentPane.GetController("c1");

        }

        protected override void setItemExtension()
        {
            base.setItemExtension();
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName, "MoneyCom"), typeof(MoneyCom));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL(pkgName, "TimeCom"), typeof(TimeCom));
        }

        void clickSettingBtn()
        {
        }

        void clickPauseBtn()
        {
            AppMain.Inst.ViewMgr.GetView<SettingPanel>("Setting").Show();
        }

        public void ChangePage(int i)
        {
            // The index must name an existing page of controller c1.
            c1.selectedIndex = i;
        }

    }

}
