using System.Collections.Generic;
using System.Linq;
using MvvmHelpers;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.Controls
{
    /// <summary>
    /// Lists the items to tick; each starts ticked when its Selected flag is set. A row tap toggles
    /// its tick. The items' own flags are left alone: GetSelection returns the ticked items.
    /// </summary>
    public class SelectMultipleBasePage<T> : ContentPage where T : ISelectMultiple
    {
        private readonly List<Choice> _choices;

        public SelectMultipleBasePage(List<T> items, string title)
        {
            Title = title;
            _choices = items.Select(x => new Choice { Item = x, Ticked = x.Selected }).ToList();

            var listView = new ListView
            {
                ItemsSource = _choices,
                ItemTemplate = new DataTemplate(() =>
                {
                    var text = new Label { TextColor = Color.Black, VerticalOptions = LayoutOptions.Center };
                    text.SetBinding(Label.TextProperty, "Item.Text");
                    var mark = new Label { TextColor = Color.Green, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Center };
                    mark.SetBinding(Label.TextProperty, "Mark");
                    return new ViewCell { View = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(20, 10), Children = { text, mark } } };
                })
            };
            listView.ItemTapped += (s, e) =>
            {
                var choice = (Choice)e.Item;
                choice.Ticked = !choice.Ticked;
                listView.SelectedItem = null;
            };
            Content = listView;
        }

        public List<T> GetSelection()
        {
            return _choices.Where(x => x.Ticked).Select(x => x.Item).ToList();
        }

        private class Choice : ObservableObject
        {
            private bool _ticked;
            public T Item { get; set; }
            public bool Ticked
            {
                get { return _ticked; }
                set { SetProperty(ref _ticked, value, onChanged: () => OnPropertyChanged(nameof(Mark))); }
            }
            public string Mark => _ticked ? "\u2713" : string.Empty;
        }
    }
}
