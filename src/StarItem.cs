/*
 * One difficulty star whose controller shows it full, half or left as it is.
 */
using FairyGUI;

using DG.Tweening;

namespace Game
{
    public class StarItem: GComponent
    {
        Controller c1;

        public StarItem()
        {

        }

        public override void ConstructFromXML(FairyGUI.Utils.XML xml)
        {
            base.ConstructFromXML(xml);

            c1 = GetController("c1");
        }

        public void SetData(int index,int all)
        {
            // Star index k covers levels 2k+1 and 2k+2. Example with level 5: stars 0 and 1 are
            // full (5 >= 2 and 5 >= 4), and star 2 is half (5 == 6 - 1). Below 2k+1 the controller
            // is left unchanged.
            int i = (index + 1) * 2;

            if (all >= i)
            {
                c1.selectedIndex = 0;
                return;
            }

            if (all == i - 1)
            {
                c1.selectedIndex = 1;
                return;
            }
        }
    }
}
