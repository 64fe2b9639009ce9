/*
 * Page that builds its view model from the plan, process, task, schedule, location title and
 * criteria it is given, binds to it and copies the view model's toolbar items onto itself. Each
 * time the page appears, it calls the view model's Refresh.
 */
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Models.Assessments;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentSampling : ContentPage
    {
        private AssessmentSamplingViewModel _assessmentSamplingViewModel;

        public AssessmentSampling(string planId, int processId, int taskId, string scheduleId, string assessmentLocationTitle, CriteriaModel criteria)
        {
            InitializeComponent();

            _assessmentSamplingViewModel = new AssessmentSamplingViewModel(
                        planId
                        , processId
                        , taskId
                        , scheduleId
                        , assessmentLocationTitle
                        , criteria);

            this.BindingContext = _assessmentSamplingViewModel;
            this.Title = assessmentLocationTitle;

            // Items are copied once here, so items added to the view model's collection later will
            // not appear on the page.
            foreach (var toolbaritem in _assessmentSamplingViewModel.ToolbarItems)
                this.ToolbarItems.Add(toolbaritem);
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // List item taps are handed to Shared.App.ItemTappedDeselect.
            Shared.App.ItemTappedDeselect(sender, e);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This runs on every appearance, including returns from pages pushed on top, not only
            // the first.
            _assessmentSamplingViewModel.Refresh();
        }
    }
}
