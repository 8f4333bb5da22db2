/*
 * A full-screen loading overlay that shows a randomly chosen image and then removes itself.
 * ShowLoading stores two actions. The second runs at once, right after Show. The first is held
 * until OnShown schedules a timer that invokes it and then disposes the panel. The panel takes the
 * highest possible sorting order, int.MaxValue.
 */
using System;
using FairyGUI;
using UnityEngine;

namespace Game
{
    public class LoadingPanel : BasePanel
    {
        Transition show;
        Transition hide;
        GLoader imgLoader;

        Action callback;
        Action doCallback;
        /// <summary>
        /// Upper bound passed to RandomUtil.Random when choosing the numeric suffix of the loading
        /// image path.
        /// </summary>
        int imgCount = 2;

        public LoadingPanel()
        {
            PanelName = "LoadingPanel";
            pkgName = "Load";
            objName = "LoadPanel";
            CreateUI();
        }

        protected override void OnInit()
        {
            base.OnInit();
            contentPane.MakeFullScreen();
            sortingOrder = int.MaxValue;
            imgLoader = contentPane.GetChild("n12").asLoader;
            show = contentPane.GetTransition("show");
            hide = contentPane.GetTransition("hide");
        }

        protected override void DoShowAnimation()
        {
            UIUtils.ShowPanelAnim(this);
           
            base.DoShowAnimation();
        }

        protected override void DoHideAnimation()
        {
            UIUtils.HidePanelAnim(this);
        }

        protected override void OnShown()
        {
            base.OnShown();
            // A repeat count of 1 makes this a one-shot timer: one second after the panel is
            // shown, hidepanel runs the stored callback and disposes the panel.
            Timers.inst.Add(1, 1, hidepanel);
        }

        void hidepanel(object o = null)
        {
            if (callback != null)
            {
                callback();
                // Cleared right after the call, so a callback runs at most once per ShowLoading.
                callback = null;
            }

            HideLoading();
        }

        public void ShowLoading(Action cb,Action dcb = null)
        {
            randomLoadimg();
            Show();
            callback = cb;
            doCallback = dcb;

            // This action runs synchronously inside ShowLoading, after Show but before the show
            // transition starts; SelectPanel passes its game-entry step here and null as the
            // deferred callback.
            if (doCallback != null)
            {
                doCallback();
            }
            
            show.Play();
        }

        public void HideLoading()
        {
            Dispose();
        }

        void randomLoadimg()
        {
            imgLoader.url = "Image/Loading/loading_"+RandomUtil.Random(0,imgCount);        
        }
    }
}
