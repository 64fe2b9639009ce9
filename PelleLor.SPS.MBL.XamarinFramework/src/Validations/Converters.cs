using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Validations
{
    /// <summary>
    /// True for a non-empty error text or a non-empty list of errors.
    /// </summary>
    public class HasErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is string text ? !string.IsNullOrEmpty(text) : value is IEnumerable list && list.Cast<object>().Any();

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// The first error of an error text (one a line) or of a list of errors.
    /// </summary>
    public class FirstErrorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is string text ? text.Split(new[] { Environment.NewLine }, StringSplitOptions.None)[0]
                : (value as IEnumerable)?.Cast<object>().FirstOrDefault()?.ToString() ?? string.Empty;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Attaches a field's errors to its view.
    /// </summary>
    public static class Validation
    {
        public static readonly BindableProperty ErrorsProperty =
            BindableProperty.CreateAttached("Errors", typeof(object), typeof(Validation), null);

        public static object GetErrors(BindableObject view) => view.GetValue(ErrorsProperty);

        public static void SetErrors(BindableObject view, object value) => view.SetValue(ErrorsProperty, value);
    }
}
