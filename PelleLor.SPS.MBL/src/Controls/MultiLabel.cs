using System.Collections.Generic;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Views.Shared;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    /// <summary>
    /// One line per reference Title. A reference with a local file opens it in PDFReader when
    /// tapped.
    /// </summary>
    public class MultiLabel : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create("ItemsSource", typeof(IEnumerable<ClauseReferenceViewModel>), typeof(MultiLabel), null, BindingMode.OneWay, propertyChanged: ItemsSourceChanged);

        public IEnumerable<ClauseReferenceViewModel> ItemsSource
        {
            get { return (IEnumerable<ClauseReferenceViewModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public MultiLabel()
        {
            Spacing = 2;
        }

        private static void ItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var multiLabel = (MultiLabel)bindable;
            multiLabel.Children.Clear();
            if (newValue == null)
                return;

            foreach (var reference in (IEnumerable<ClauseReferenceViewModel>)newValue)
            {
                var label = new Label { Text = reference.Title, TextColor = Color.Black };
                if (!string.IsNullOrEmpty(reference.Url))
                {
                    label.TextColor = Color.Blue;
                    var tap = new TapGestureRecognizer();
                    tap.Tapped += async (s, e) => await App.MasterDetail.Detail.Navigation.PushAsync(new PDFReader(reference.Title, reference.Url));
                    label.GestureRecognizers.Add(tap);
                }
                multiLabel.Children.Add(label);
            }
        }
    }
}
