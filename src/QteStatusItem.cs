/*
 * A reusable judgement popup. Controller c1 selects the perfect, good or miss look, and transition
 * t0 plays it. When t0 completes, playOver hides the item, clears UseFlag and parks it at (-300,
 * -300). PlayByTypeAndPos maps a type and a slot number to a look and fixed coordinates, then sets
 * UseFlag. Init puts an item into the idle state. Callers can read UseFlag to tell an item in use
 * from a free one.
 */
using UnityEngine;
using FairyGUI;


namespace Game
{
   public class QteStatusItem: GComponent
    {
        Controller c1;
        Transition t0;

        /// <summary>
        /// Set by PlayByTypeAndPos and cleared by playOver, so during playback it stays true until
        /// t0 completes.
        /// </summary>
        public bool UseFlag;

        public QteStatusItem()
        {
        }

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);
            c1      = GetController("c1");
            t0      = GetTransition("t0");
        }

        public void PlayPef()
        {
            visible = true;
            c1.selectedIndex = 0;
            play();
        }

        public void PlayGood()
        {
            visible = true;
            c1.selectedIndex = 1;
            play();
        }

        public void PlayMiss()
        {
            visible = true;
            c1.selectedIndex = 2;
            play();
        }

        public void Init()
        {
            playOver();
        }

        void playOver()
        {
            visible = false;
            UseFlag = false;

            SetPos(-300, -300);
        }

        void play()
        {
            if (t0.playing)
            {
                // A running t0 is stopped first so the new look starts its transition from the
                // beginning.
                t0.Stop();
            }
            // playOver is the completion callback that returns the item to the idle state.
            t0.Play(playOver);
            
        }

        public void SetPos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// type 0 is good, 1 is perfect and 2 is miss. pos 1, 2 and 3 map to y = 300, 555 and 435,
        /// all at x = 550. Any other pos keeps the current position. Example: (1, 3) places the
        /// item at (550, 435) and plays perfect.
        /// </summary>
        public void PlayByTypeAndPos(int type, int pos)
        {
            switch (pos)
            {
                case 1:
                    SetPos(550, 300);
                    break;
                case 2:
                    SetPos(550, 555);
                    break;
                case 3:
                    SetPos(550, 435);
                    break;
                default:
                    break;
            }

            switch (type)
            {
                case 0:
                    PlayGood();
                    break;
                case 1:
                    PlayPef();
                    break;
                case 2:
                    PlayMiss();
                    break;
                default:
                    break;
            }

            UseFlag = true;
        }
    }
}
