/*
 * A score popup for click counts, driven by four transitions and the hided flag. SetScore with a
 * nonzero score makes the item visible, cancels a running hide and writes the number. It then
 * restarts the looping hold transition: directly, or once t2 completes if the item had been
 * hidden. A score of zero goes to Miss instead. Miss stops the other transitions and plays the
 * hide once, until the next score clears hided.
 */
using UnityEngine;
using FairyGUI;

namespace Game
{
   public class QteClickCountItem: GComponent
    {
        GTextField scoreText;

        Transition numTrans;//逐显
        Transition sTrans;//显示分数
        Transition holdTrans;//一直上下缓动
        Transition hideTrans;//隐藏

        /// <summary>
        /// True between Miss and the next nonzero SetScore; it decides whether SetScore replays the
        /// entry transition.
        /// </summary>
        bool hided;

        public QteClickCountItem()
        {
          
        }

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);
            scoreText    = GetChild("scoreText").asTextField;
            numTrans     = GetTransition("t0");
            sTrans       = GetTransition("t2");
            holdTrans    = GetTransition("t1");
            hideTrans    = GetTransition("t3");
            
        }

        public void SetScore(int s)
        {
            if (s == 0)
            {
                Miss();
                return;
            }

            if (!visible)
            {
                visible = true;
            }

            if (hideTrans.playing)
            {
                hideTrans.Stop();
            }

            scoreText.text = s.ToString();

            if (hided)
            {
                // startOver is passed as the completion callback, so the hold loop begins only
                // after t2 finishes.
                sTrans.Play(startOver);
                hided = false;
            }
            else
            {
                startOver();
            }

            if (numTrans.playing)
            {
                numTrans.Stop();
            }

            // After a hide, t2 is still playing here, so the reveal transition t0 is skipped for
            // that score.
            if (!sTrans.playing)
            {
                numTrans.Play();
            }
        }

        public void Miss()
        {
            // Already hidden: returns early so the hide transition is not replayed.
            if (hided)
            {
                return;
            }

            sTrans.Stop();
            holdTrans.Stop();
            numTrans.Stop();


            hideTrans.Play();
            hided = true;
        }

        void startOver()
        {
            // int.MaxValue repeats with zero delay keep the hold transition looping until Miss
            // stops it.
            holdTrans.Play(int.MaxValue, 0, null);
        }


    }
}
