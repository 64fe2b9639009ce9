/*
 * A StackLayout subclass that adds no members or behaviour of its own.
 */
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class BetterTab : StackLayout
    {
        public BetterTab()
        {

        }
    }
}
