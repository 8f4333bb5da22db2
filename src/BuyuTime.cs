/*
 * Drives a fish timer animation. Play gives the "start" and "barStart" parts of the fish
 * transition the same duration in seconds, and Pause and Resume freeze and restore it through
 * timeScale without losing its place.
 */
using FairyGUI;
using FairyGUI.Utils;

namespace Game
{
    public class BuyuTime : GComponent
    {
        private Transition fish;

        public BuyuTime()
        {
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);
            fish = GetTransition("fish");
        }

        public void Play(float time)
        {
            fish.SetDuration("start",time);
            fish.SetDuration("barStart",time);
            fish.Play();
        }

        public void Pause()
        {
            fish.timeScale = 0;
        }

        public void Resume()
        {
            fish.timeScale = 1;
        }
    }
}
