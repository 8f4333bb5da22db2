using FairyGUI;

namespace Game
{
    /// <summary>
    /// Base of every panel: a FairyGUI window whose content is the objName view of the pkgName
    /// package. ViewMgr keeps it under PanelName until it is disposed.
    /// </summary>
    public class BasePanel : Window
    {
        public string PanelName;
        protected string pkgName;
        protected string objName;

        /// <summary>
        /// Adds the package and registers the item extensions before the content is created; the
        /// panel is initialised at once, so its children are there before it shows.
        /// </summary>
        protected void CreateUI()
        {
            AppMain.Inst.ResMgr.AddUIPackage(pkgName);
            setItemExtension();
            contentPane = UIPackage.CreateObject(pkgName, objName).asCom;
            Init();
        }

        protected virtual void setItemExtension()
        {
        }

        public void Distroy()
        {
            Dispose();
        }

        public override void Dispose()
        {
            AppMain.Inst.ViewMgr.RemoveView(PanelName, this);
            base.Dispose();
        }
    }
}
