/*
 * A Label subclass with an empty constructor and no added members.
 */
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class HyperLinkLabel : Label
    {
        public HyperLinkLabel()
        {
        }
    }
}
