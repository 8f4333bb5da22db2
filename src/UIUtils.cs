using System;
using System.Collections.Generic;
using DG.Tweening;
using FairyGUI;
using UnityEngine;

namespace Game
{
    public static class UIUtils
    {
        /// <summary>
        /// The points a beat map can give: a point prompt is one touch; a hold is its touch, a tick
        /// on each half beat (halfBeat ms) before its end, and its end.
        /// </summary>
        public static int CalcBuyuAllCount(List<BuyuBeatData> beats, int halfBeat)
        {
            int count = 0;
            foreach (BuyuBeatData beat in beats)
            {
                BuyuElementTemp temp = AppMain.Inst.ConfigMgr.BuyuElementConfig.Get(beat.eleId);
                // The events 997 to 999 have no track type and give no points.
                if (temp.type == 0)
                {
                    continue;
                }
                count += QteClickMgr.Inst.IsLine(temp) ? 1 + beat.length / halfBeat : 1;
            }
            return count;
        }

        /// <summary>
        /// The round's camera is orthographic at one unit a pixel, centred on the screen.
        /// </summary>
        public static Vector2 GetWorldPosInUI(Vector3 world)
        {
            return new Vector2(Screen.width / 2f + world.x, Screen.height / 2f - world.y);
        }

        public static void ShowPanelAnim(BasePanel panel)
        {
            fade(panel.contentPane, 0, 1, null);
        }

        /// <summary>
        /// Ends the hide itself once the panel has faded out.
        /// </summary>
        public static void HidePanelAnim(BasePanel panel)
        {
            fade(panel.contentPane, 1, 0, panel.HideImmediately);
        }

        public static void ShowDialogAnim(GObject obj)
        {
            fade(obj, 0, 1, null);
        }

        public static void HideDialogAnim(GObject obj, Action cb)
        {
            fade(obj, 1, 0, () =>
            {
                if (cb != null)
                {
                    cb();
                }
            });
        }

        /// <summary>
        /// UI fades run on unscaled time, so they play while the round is paused.
        /// </summary>
        private static void fade(GObject obj, float from, float to, TweenCallback onOver)
        {
            obj.alpha = from;
            Tweener tw = DOTween.To(() => obj.alpha, v => obj.alpha = v, to, 0.2f).SetUpdate(true);
            if (onOver != null)
            {
                tw.OnComplete(onOver);
            }
        }

        /// <summary>
        /// Starts a round of the fish at that level behind the round panel, under the menu bar.
        /// </summary>
        public static void EnterBuyu(int fishId, int level)
        {
            BuyuManager.Inst.FishId = fishId;
            BuyuManager.Inst.hard = level;
            GlobalData.Player.PStatus = PlayerStatus.Fishing;
            BuyuManager.Inst.Init();
            AppMain.Inst.ViewMgr.GetView<BuyuPanel>("BuyuPanel").Show();
        }

        /// <summary>
        /// Opens the restart dialog over the panel.
        /// </summary>
        public static void StopBuyu(BasePanel panel)
        {
            AppMain.Inst.ViewMgr.GetView<ReStartPanel>("ReStartPanel").Show();
        }

        /// <summary>
        /// A screen-wide mask under the component's children; a click on it calls onClick.
        /// </summary>
        public static void AddMask(GComponent com, EventCallback0 onClick)
        {
            GGraph mask = new GGraph();
            mask.name = "mask";
            mask.SetSize(GRoot.inst.width, GRoot.inst.height);
            mask.SetXY((com.width - mask.width) / 2, (com.height - mask.height) / 2);
            mask.onClick.Add(onClick);
            com.AddChildAt(mask, 0);
        }
    }
}
