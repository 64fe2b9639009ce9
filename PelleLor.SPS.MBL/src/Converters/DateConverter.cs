/*
 * Formats a DateTime for one-way display, shifted to the Asia/Kuala_Lumpur time zone by the
 * ToTimeZone helper, as a two-digit day, abbreviated month name and four-digit year.
 */
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.Globalization;
using Xamarin.Forms;
namespace PelleLor.SPS.MBL.Converters
{
    public class DateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
                return ((DateTime)value).ToTimeZone("Asia/Kuala_Lumpur").ToString("dd MMM yyyy");
            // A null value shows as a dash.
            return "-";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
