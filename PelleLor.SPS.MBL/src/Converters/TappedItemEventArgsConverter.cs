/*
 * Unwraps the tapped Item from ItemTappedEventArgs so a binding receives the item itself;
 * ConvertBack is unsupported.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
namespace PelleLor.SPS.MBL.Converters
{
    public class TappedItemEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var eventArgs = value as ItemTappedEventArgs;
            // Null or any other type fails here with ArgumentException before eventArgs, which
            // would then be null, is dereferenced.
            if (!(value is ItemTappedEventArgs))
                throw new ArgumentException("Expected ItemTappedEventArgs as value", "value");
            return eventArgs.Item;

        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
