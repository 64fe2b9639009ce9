/*
 * Popup page that keeps the assessment location view model it was given and tells that model to
 * refresh each time the popup leaves the screen.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using PelleLor.SPS.MBL.ViewModels.Assessment;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalLocation : PopupPage
    {
        AssessmentLocationViewModel _assessmentLocationModel;
        
        public ModalLocation(AssessmentLocationViewModel model)
        {
            InitializeComponent();
            // A null model would make OnDisappearing throw.
            _assessmentLocationModel = model;
        }
 
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs after the base handler, so the location data reloads once the popup closes.
            _assessmentLocationModel.ExecuteRefreshCommand(); 
        }
    }
}
