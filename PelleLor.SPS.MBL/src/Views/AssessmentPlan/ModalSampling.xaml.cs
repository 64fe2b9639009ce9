/*
 * A popup page that keeps the sampling view model it was given when built and calls that model's
 * refresh command each time the popup disappears.
 */
using PelleLor.SPS.MBL.ViewModels.Assessment;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalSampling : PopupPage
    {
        private AssessmentSamplingViewModel _assessmentSamplingModel;
        public ModalSampling(AssessmentSamplingViewModel model)
        {
            InitializeComponent();
            _assessmentSamplingModel = model;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs after the base handler. A null model passed to the constructor would throw
            // here, because the field is used without a check.
            _assessmentSamplingModel.ExecuteRefreshCommand();
        }
    }
}
