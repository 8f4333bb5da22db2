/*
 * Displays a ship's hit points as two stacked bars that are 368 pixels wide at full health. curBar
 * shows the current value, and moveBar trails behind it through the transition t0. ShowHpBar must
 * run first, because it stores the ship data that the "UpdateShipHp" listener and updateHp read;
 * until then that event is ignored. After the opening fill, each update snaps curBar to the new
 * fraction and slides moveBar toward it.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Game
{
    public class BuyuHpBar : GComponent
    {
        private GTextField fishName;
        private ShipData shipdata;
        private GImage curBar;
        private GImage moveBar;
        private Transition moveTran;
        
        public BuyuHpBar()
        {
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            fishName = GetChild("n10").asTextField;
            curBar = GetChild("curBar").asImage;
            moveBar = GetChild("moveBar").asImage;
            moveTran = GetTransition("t0");
            GEventCenter<string>.Inst.AddEventListener("UpdateShipHp",onUpdateShipHp);
        }

        public void ShowHpBar(float t)
        {
            shipdata = BuyuManager.Inst.Shipdata;
            visible = true;
            moveBar.width = 0;
            curBar.width = 0;
            if(moveTran.playing)
            {
                moveTran.Stop();
            }
            // Opening fill: moveBar grows from 0 to the full 368 over t seconds, and curBar only
            // takes its real width when the transition ends.
            moveTran.SetDuration("barStart",t);
            moveTran.SetValue("barStart",moveBar.width,30);
            moveTran.SetValue("barEnd",368,30);
            moveTran.Play(overPlay);
        }

        private void overPlay()
        {
            // Example: CurHp 50 of maxHp 200 gives 50/200*368 = 92 pixels; the float cast keeps
            // the division from being done in integers and rounding to zero.
            curBar.width = ((float)shipdata.CurHp/shipdata.maxHp)*368;
        }

        public void HideHpBar()
        {
            visible = false;
        }

        private void onUpdateShipHp(GEvent e)
        {
            if(shipdata == null)
            {
                return;
            }
            updateHp();
        }

        private void updateHp(float t = 1f)
        {
            // curBar jumps at once, while moveBar animates from its current width to the new one
            // over t seconds (1 by default), so a loss shows as a shrinking trail.
            curBar.width = ((float)shipdata.CurHp/shipdata.maxHp)*368;
            if(moveTran.playing)
            {
                moveTran.Stop();
            }
            moveTran.SetDuration("barStart",t);
            moveTran.SetValue("barStart",moveBar.width,30);
            moveTran.SetValue("barEnd",curBar.width,30);
            moveTran.Play();
        }
        
        /// <summary>
        /// 面板销毁后的逻辑处理
        /// </summary>
        public override void Dispose()
        {
            // Removing the listener here stops the event center from calling onUpdateShipHp on a
            // disposed bar.
            GEventCenter<string>.Inst.RemoveEventListener("UpdateShipHp",onUpdateShipHp);
            base.Dispose();
        }
    }
}
