using System;
using System.Globalization;
using PelleLor.SPS.MBL.Behaviors;
using Xamarin.Forms;
using Xunit;

namespace PelleLor.SPS.Tests
{
    public class AppPiecesTests
    {
        [Fact]
        public void NumberValidationRefusesTextThatIsNotANumberUpToMax()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new NumberValidationBehavior { Max = 100.00 });

            entry.Text = "12.5";
            Assert.Equal("12.5", entry.Text);
            foreach (var refused in new[] { "abc", "100.5", "-1" })
            {
                entry.Text = refused;
                Assert.Equal("12.5", entry.Text);
            }
            entry.Text = "";
            Assert.Equal("", entry.Text);
        }

        [Fact]
        public void EventToCommandRunsTheViewModelsCommandWithTheConvertedArgs()
        {
            object received = null;
            var entry = new Entry();
            var behavior = new EventToCommandBehavior { EventName = "TextChanged", Converter = new NewText() };
            behavior.SetBinding(EventToCommandBehavior.CommandProperty, "Changed");
            entry.Behaviors.Add(behavior);
            entry.BindingContext = new { Changed = new Command(p => received = p, p => (string)p != "locked") };

            entry.Text = "abc";
            Assert.Equal("abc", received);
            entry.Text = "locked";
            Assert.Equal("abc", received);
        }

        private class NewText : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => ((TextChangedEventArgs)value).NewTextValue;
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
