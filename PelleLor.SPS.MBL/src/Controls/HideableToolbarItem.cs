/*
 * Shows or hides a toolbar item by adding it to, or removing it from, the ToolbarItems of the page
 * in ParentPage whenever IsVisible changes, and once more 100 ms after construction.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.Controls
{
    public class HideableToolbarItem : ToolbarItem
    {
        public static BindableProperty IsVisibleProperty = BindableProperty.Create<HideableToolbarItem, bool>(o => o.IsVisible, default(bool), BindingMode.OneWay, null, OnIsVisibleChanged);
        public ContentPage ParentPage { get; set; }
        public string IconSrc { get; set; }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public HideableToolbarItem()
        {
            this.InitVisibility();
        }

        /// <summary>
        /// IsVisible defaults to false, so assigning false raises no change; this delayed call
        /// applies the initial state anyway, and catches a ParentPage assigned after IsVisible.
        /// </summary>
        async void InitVisibility()
        {
            await Task.Delay(100);

            OnIsVisibleChanged(this, false, this.IsVisible);
        }

        static void OnIsVisibleChanged(BindableObject bindable, bool oldvalue, bool newvalue)
        {
            var ctrl = bindable as HideableToolbarItem;

            ctrl.Icon = ctrl.IconSrc;

            // Without a page, only the icon is refreshed.
            if (ctrl.ParentPage == null)
            {
                return;
            }

            var items = ctrl.ParentPage.ToolbarItems;

            if (newvalue && !items.Contains(ctrl))
            {
                items.Add(ctrl);
            }
            else if (!newvalue && items.Contains(ctrl))
            {
                items.Remove(ctrl);
            }

        }
    }
}
