using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    /// <summary>
    /// Holds the BetterTabButtons and the BetterTab contents; a clicked BetterTabButton sets itself
    /// as SelectedTabButton.
    /// </summary>
    public class BetterTabs : StackLayout
    {
        public BetterTabButton SelectedTabButton { get; set; }
    }
}
