/*
 * Looks up a zhizhen image and a text field n4; SetQuest and SetZhizhen have empty bodies, so the
 * component shows only its package content.
 */
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

using DG.Tweening;

namespace Game
{
   public class TimeCom:GComponent
    {
        GImage zhizhen;
        GTextField questText;

        public TimeCom()
        {
            
        }

        public override void ConstructFromXML(XML xml)
        {
            base.ConstructFromXML(xml);

            zhizhen         =  GetChild("zhizhen").asImage;
            questText       =  GetChild("n4").asTextField;
            

        }

        public void SetQuest(int id)
        {
            
        }

        public void SetZhizhen()
        {
        }

    }
}
