using FairyGUI;

namespace Common
{
    /// <summary>
    /// Adds and removes the UI packages, whose views live under Resources/UI.
    /// </summary>
    public class ResMgr
    {
        public void AddUIPackage(string name)
        {
            UIPackage.AddPackage("UI/" + name);
        }

        public void RemoveUIPackage(string name)
        {
            UIPackage.RemovePackage(name);
        }
    }
}
