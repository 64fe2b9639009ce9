/*
 * Unwraps SelectedItem from a list's SelectedItemChangedEventArgs so a binding receives the item
 * itself; conversion runs one way only.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace PelleLor.SPS.MBL.Converters
{
    public class SelectedItemEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var eventArgs = value as SelectedItemChangedEventArgs;
            // The type test rejects null and any other value with ArgumentException instead of a
            // null dereference.
            if (!(value is SelectedItemChangedEventArgs))
                throw new ArgumentException("Expected SelectedItemChangedEventArgs as value", "value");
            return eventArgs.SelectedItem;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
