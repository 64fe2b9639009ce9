/*
 * Shows the assessment criteria for one location. The constructor builds a view model from the
 * plan, process, task, schedule and criteria identifiers, hands it the page's list view, binds the
 * page to it, and copies its toolbar items onto the page. Taps on list rows go to a shared app
 * helper.
 */
using PelleLor.SPS.MBL.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Controls;
using PelleLor.SPS.MBL.Behaviors;

namespace PelleLor.SPS.MBL.Views.AssessmentPlan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentCriteriaListing : ContentPage
    {
        AssessmentCriteriaViewModel _assessmentCriteriaViewModel;
        public AssessmentCriteriaListing(string planId, int processId, int taskId, string scheduleId, string assessmentCriteriaId, string assessmentLocationTitle)
        {
            // This must run first so that CriteriaListView exists before it is passed to the view
            // model below.
            InitializeComponent();

            _assessmentCriteriaViewModel = new AssessmentCriteriaViewModel(
                planId,
                processId, 
                taskId,
                scheduleId,
                assessmentCriteriaId,
                assessmentLocationTitle,
                CriteriaListView);

            BindingContext = _assessmentCriteriaViewModel;

            Title = assessmentLocationTitle;

            // populate toolbar item
            foreach (var item in _assessmentCriteriaViewModel.ToolbarItems)
            {
                // The items are copied once, at construction, so items the view model adds later
                // do not show up on the page.
                ToolbarItems.Add(item);
            }
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Shared.App.ItemTappedDeselect(sender, e);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, including when the user returns from a page pushed on
            // top.
            _assessmentCriteriaViewModel.Refresh();
        }        
    }
}
