/*
 * Code-behind for a page that takes its view model from the binding context, asks it to refresh
 * each time the page appears, and hands list taps to a shared app helper.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PelleLor.SPS.MBL.ViewModels.Assessment;

namespace PelleLor.SPS.MBL.Views.Assessment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentLocation : ContentPage
    {
        private AssessmentLocationViewModel _assessmentLocationViewModel;

        public AssessmentLocation()
        {
            InitializeComponent();

            // The cast gives null if the binding context is unset or of another type.
            _assessmentLocationViewModel = this.BindingContext as AssessmentLocationViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The lookup is retried here in case the binding context was assigned after
            // construction.
            _assessmentLocationViewModel = _assessmentLocationViewModel ?? this.BindingContext as AssessmentLocationViewModel;
            _assessmentLocationViewModel.Refresh();
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Views.Shared.App.ItemTappedDeselect(sender, e);
        }
    }
}
