/*
 * A volume slider row. Controller c1 selects which volume it edits: page 0 is background music,
 * any other page is effects. SetData picks the page and places the slider and label. After that,
 * each slider change converts the integer percentage back to a 0 to 1 volume, writes it to
 * SoundMgr and updates the label.
 */
using FairyGUI;

using DG.Tweening;
using UnityEngine;

namespace Game
{
   public class SoundSetCom:GComponent
    {

        Controller c1;
        GSlider bar;
        GTextField numText;

        public SoundSetCom()
        {

        }

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);

            c1          = GetController("c1");
            bar         = GetChild("bar").asSlider;
            numText     = GetChild("num").asTextField;
            bar.onChanged.Add(onChanged);
        }

        public void SetData(float num, int type)
        {
            c1.selectedIndex    = type;
            // The cast truncates: 55.5 becomes 55.
            bar.value           = (int)num;
            numText.text        = bar.value + "%";
        }

        void onChanged()
        {
            // Example: a slider at 37 stores 0.37 as the volume.
            int n = (int)bar.value;

            if(c1.selectedIndex == 0)
            {
                AppMain.Inst.SoundMgr.BgVol = n * 0.01f;
                numText.text = n + "%";
            }
            else
            {
                AppMain.Inst.SoundMgr.EffectVol = n * 0.01f;
                numText.text = n + "%";
            }
        }
    }
}
