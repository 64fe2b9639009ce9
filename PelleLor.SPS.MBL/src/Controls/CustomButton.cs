/*
 * Adds a bindable Padding to Button, bound one way and defaulting to a Thickness of zero on every
 * side; the class only stores the value.
 */
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class CustomButton : Button
    {
        public static BindableProperty PaddingProperty = BindableProperty.Create("Padding", typeof(Thickness), typeof(CustomButton), new Thickness(), BindingMode.OneWay);
        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }
    }
}
