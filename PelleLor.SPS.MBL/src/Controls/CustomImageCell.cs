/*
 * Adds a bindable SelectedBackgroundColor to ImageCell, bound one way and defaulting to
 * Color.Default; the class stores the colour but does not apply it itself.
 */
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class CustomImageCell : ImageCell
    {
        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(CustomImageCell), Color.Default, BindingMode.OneWay);

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
    }
}
