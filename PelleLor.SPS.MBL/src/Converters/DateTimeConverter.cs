/*
 * Formats a DateTime shifted to Asia/Kuala_Lumpur by ToTimeZone, adding a 12-hour clock and AM/PM
 * designator, so 13:05 there shows as 01:05 PM under an English culture; null gives a dash.
 */
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;
namespace PelleLor.SPS.MBL.Converters
{
    public class DateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
                return ((DateTime)value).ToTimeZone("Asia/Kuala_Lumpur").ToString("dd MMM yyyy hh:mm tt");
            return "-";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
