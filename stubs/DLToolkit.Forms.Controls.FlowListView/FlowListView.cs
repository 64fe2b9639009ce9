// Stand-in for DLToolkit.Forms.Controls.FlowListView: a ListView showing FlowItemsSource in rows of FlowColumnCount cells.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IEnumerable), typeof(FlowListView), propertyChanged: OnFlowItemsSourceChanged);
        public static readonly BindableProperty FlowColumnCountProperty = BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1, propertyChanged: (b, o, n) => ((FlowListView)b).Regroup());
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), propertyChanged: (b, o, n) => ((FlowListView)b).Regroup());

        public FlowListView()
        {
            ItemTemplate = new DataTemplate(() => new FlowRowCell(this));
        }

        public IEnumerable FlowItemsSource { get { return (IEnumerable)GetValue(FlowItemsSourceProperty); } set { SetValue(FlowItemsSourceProperty, value); } }
        public int FlowColumnCount { get { return (int)GetValue(FlowColumnCountProperty); } set { SetValue(FlowColumnCountProperty, value); } }
        public DataTemplate FlowColumnTemplate { get { return (DataTemplate)GetValue(FlowColumnTemplateProperty); } set { SetValue(FlowColumnTemplateProperty, value); } }

        private static void OnFlowItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (FlowListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= list.OnItemsChanged;
            if (newValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += list.OnItemsChanged;
            list.Regroup();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Regroup();

        private void Regroup()
        {
            var items = FlowItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var columns = System.Math.Max(1, FlowColumnCount);
            ItemsSource = Enumerable.Range(0, (items.Count + columns - 1) / columns)
                .Select(r => items.Skip(r * columns).Take(columns).ToList()).ToList();
        }

        private class FlowRowCell : ViewCell
        {
            private readonly FlowListView _list;

            public FlowRowCell(FlowListView list)
            {
                _list = list;
            }

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                for (var c = 0; c < _list.FlowColumnCount; c++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                var column = 0;
                foreach (var item in BindingContext as IEnumerable ?? new object[0])
                {
                    var view = (View)_list.FlowColumnTemplate.CreateContent();
                    view.BindingContext = item;
                    grid.Children.Add(view, column++, 0);
                }
                View = grid;
            }
        }
    }
}
