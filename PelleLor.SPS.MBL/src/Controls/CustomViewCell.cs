/*
 * Extends ViewCell with three bindable settings: a selected background colour, a selection switch
 * that defaults to on, and a ToggleCell flag that makes the cell remeasure itself whenever it
 * changes.
 */
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    public class CustomViewCell : ViewCell
    {

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create("SelectedBackgroundColor", typeof(Color), typeof(CustomViewCell), Color.Default, BindingMode.OneWay);
        public static readonly BindableProperty SelectionEnabledProperty =
            BindableProperty.Create("SelectionEnabled", typeof(bool), typeof(CustomViewCell), true, BindingMode.OneWay);
        public static readonly BindableProperty ToggleCellProperty =
            BindableProperty.Create("ToggleCell", typeof(bool), typeof(CustomViewCell), false, BindingMode.OneWay, propertyChanged: ToggleCellChanged);

        /// <summary>
        /// Runs on every ToggleCell change; ForceUpdateSize asks the containing list to recompute
        /// this cell's size, so a height change that follows the flag is picked up. The cast holds
        /// because only CustomViewCell registers this property.
        /// </summary>
        private static void ToggleCellChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as Cell).ForceUpdateSize();
        }

        public Color SelectedBackgroundColor
        {
            get { return (Color)GetValue(SelectedBackgroundColorProperty); }
            set { SetValue(SelectedBackgroundColorProperty, value); }
        }
        public bool SelectionEnabled
        {
            get { return (bool)GetValue(SelectionEnabledProperty); }
            set { SetValue(SelectionEnabledProperty, value); }
        }
        public bool ToggleCell
        {
            get { return (bool)GetValue(ToggleCellProperty); }
            set { SetValue(ToggleCellProperty, value); }
        }
    }
}
