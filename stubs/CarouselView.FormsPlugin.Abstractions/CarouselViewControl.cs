// Stand-in for CarouselView.FormsPlugin's CarouselViewControl: shows the item at Position made from ItemTemplate.
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal, Vertical }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselViewControl), propertyChanged: Update);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselViewControl), propertyChanged: Update);
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0, BindingMode.TwoWay, propertyChanged: Update);

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public DataTemplate ItemTemplate { get { return (DataTemplate)GetValue(ItemTemplateProperty); } set { SetValue(ItemTemplateProperty, value); } }
        public int Position { get { return (int)GetValue(PositionProperty); } set { SetValue(PositionProperty, value); } }
        /// <summary>
        /// Orientation, indicators, arrows and AnimateTransition are stored but never used here,
        /// unlike the plugin, which draws by them.
        /// </summary>
        public CarouselViewOrientation Orientation { get; set; }
        public bool ShowIndicators { get; set; }
        public bool ShowArrows { get; set; }
        public Color IndicatorsTintColor { get; set; }
        public Color CurrentPageIndicatorTintColor { get; set; }
        public bool AnimateTransition { get; set; }

        private static void Update(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (CarouselViewControl)bindable;
            var item = carousel.ItemsSource?.Cast<object>().ElementAtOrDefault(carousel.Position);
            if (item == null || carousel.ItemTemplate == null)
            {
                carousel.Content = null;
                return;
            }
            var view = (View)carousel.ItemTemplate.CreateContent();
            view.BindingContext = item;
            carousel.Content = view;
        }
    }
}
