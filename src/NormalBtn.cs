using FairyGUI;

namespace Game
{
    /// <summary>
    /// The shared button of the Base package.
    /// </summary>
    public class NormalBtn : GButton
    {
    }
}
