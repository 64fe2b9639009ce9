using System.Globalization;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Behaviors
{
    /// <summary>
    /// Keeps the entry's text a plain number (digits and one decimal point) no greater than Max:
    /// any other new text is refused and the previous text restored. Empty text is allowed.
    /// </summary>
    public class NumberValidationBehavior : Behavior<Entry>
    {
        public static readonly BindableProperty MaxProperty =
            BindableProperty.Create("Max", typeof(double), typeof(NumberValidationBehavior), double.MaxValue);

        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;

            double value;
            if (!double.TryParse(e.NewTextValue, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value) || value > Max)
                ((Entry)sender).Text = e.OldTextValue;
        }
    }
}
