using PelleLor.SPS.MBL.ViewModels.Assessment;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateFindings : PopupPage
    {
        private AssessmentClauseViewModel _assessmentClauseModel;
        /// <summary>
        /// BindingContext is not set here, so the FindingsViewModel cast on close depends on it
        /// being assigned elsewhere first.
        /// </summary>
        public UpdateFindings(AssessmentClauseViewModel model)
        {
            InitializeComponent();
            _assessmentClauseModel = model;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // However the popup closes, the sampling status and then the clause row are refreshed.
            ((FindingsViewModel)BindingContext).OnDisappearing();
            _assessmentClauseModel.Refresh();
        }
    }
}
