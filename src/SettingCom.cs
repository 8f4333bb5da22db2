/*
 * A custom component that adds nothing beyond the base XML construction; its click handler has an
 * empty body.
 */
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

using DG.Tweening;

namespace Game
{
    public class SettingCom: GComponent
    {
        public SettingCom()
        {

        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);

        }

        void clickSetting()
        {
        }

    }
}
