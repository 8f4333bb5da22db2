/*
 * Plays the component's t0 transition playCount times (once as set). It then runs an optional
 * callback once, removes itself from its parent and disposes itself, so each instance is used for
 * a single showing. SetData starts it, and a null callback leaves any earlier one in place.
 */
using DG.Tweening;
using FairyGUI;
using FairyGUI.Utils;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace Game
{
    public class BuyuPicCom : GComponent
    {
        private Transition t0;
        private int picIndex = 0;
        private System.Action callback;
        private int playCount = 1;
        
        public BuyuPicCom()
        {
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            
            t0 = GetTransition("t0");
            // A sorting order of 3000 draws this above siblings with a lower order.
            sortingOrder = 3000;
        }

        public void SetData(System.Action cb)
        {
            if(cb!=null)
            {
                callback = cb;
            }
            ShowPic();
        }


        public void ShowPic()
        {
            t0.Play(overPlay);
        }

        private void overPlay()
        {
            // picIndex counts finished plays; with playCount 1, the first completion ends the
            // showing.
            picIndex++;
            if( picIndex < playCount)
            {
                ShowPic();
            }
            else
            {
                if(callback!=null)
                {
                    callback();
                    callback = null;
                }
                this.parent.RemoveChild(this);
                this.Dispose();
            }
        }
    }
}
