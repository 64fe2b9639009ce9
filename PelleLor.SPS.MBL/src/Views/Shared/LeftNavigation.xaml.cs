/*
 * Loads the left navigation page from compiled XAML and binds it to a new LeftNavViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelleLor.SPS.MBL.ViewModels;

namespace PelleLor.SPS.MBL.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeftNavigation : ContentPage
    {
        public LeftNavigation()
        {
            InitializeComponent();

			// Each page instance gets its own view model.
			BindingContext = new LeftNavViewModel();
        }
    }
}
