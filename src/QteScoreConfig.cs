/*
 * Static helpers for the "QteScore" UI package. AddPackage loads the package and maps
 * ClickCountItem and QteStatusItem to their component classes. The two getters create instances
 * from the package. The getters depend on that mapping: without it, the `as` casts yield null.
 */
using FairyGUI;
using UnityEngine;

namespace Game
{
   public class QteScoreConfig 
    {
        public QteScoreConfig()
        {

        }

        public static void AddPackage()
        {
            AppMain.Inst.ResMgr.AddUIPackage("QteScore");

            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL("QteScore", "ClickCountItem"), typeof(QteClickCountItem));
            UIObjectFactory.SetPackageItemExtension(UIPackage.GetItemURL("QteScore", "QteStatusItem"), typeof(QteStatusItem));
        }

        public static void RemovePakcage()
        {
            AppMain.Inst.ResMgr.RemoveUIPackage("QteScore");
        }

        public static QteClickCountItem GetClickCountItem()
        {
            // The object is created as a plain component unless the extension is registered, in
            // which case the cast gives the custom type.
            return UIPackage.CreateObject("QteScore", "ClickCountItem").asCom as QteClickCountItem;
        }

        public static QteStatusItem GetStatusItem()
        {
            return UIPackage.CreateObject("QteScore", "QteStatusItem").asCom as QteStatusItem;
        }

    }
}
