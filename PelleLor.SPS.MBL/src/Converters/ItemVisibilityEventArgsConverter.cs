using System;
using System.Globalization;
using Xamarin.Forms;
namespace PelleLor.SPS.MBL.Converters
{
    /// <summary>
    /// A value that isn't ItemVisibilityEventArgs, null included, ends in a NullReferenceException
    /// here, not an ArgumentException.
    /// </summary>
    public class ItemVisibilityEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            // THE VALUE SENT FROM FORMS SIDE CONTAIN A PROPERTY CALLED Item
            // THIS CONVERTER WILL RETURN THE Item PROPERTY BACK TO THE COMMAND
            return (value as ItemVisibilityEventArgs).Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
