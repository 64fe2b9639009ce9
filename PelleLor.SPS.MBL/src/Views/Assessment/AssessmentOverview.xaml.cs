/*
 * Shows one assessment as a tabbed page with a details tab and a location tab, each bound to its
 * own view model built from the same plan, schedule, process and task ids. The page's toolbar
 * items come from a separate view model given those same ids. Each time the page appears, it
 * writes its plan id into the shared App.UnitOfWork, so code that reads that value sees this
 * page's plan.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PelleLor.SPS.MBL.ViewModels.Assessment;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.ViewModels;

namespace PelleLor.SPS.MBL.Views.Assessment
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssessmentOverview : TabbedPage
    {
        private readonly string _assessmentPlanId;
        private readonly string _assessmentScheduleId;
        private readonly int _processId;
        private readonly int _taskId;
        private AssessmentDetailsViewModel _assessmentDetailViewModel;

        /// <summary>
        /// Runs every time the page becomes visible, so the shared current plan id returns to this
        /// page's plan after another page has changed it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.UnitOfWork.CurrentAssessmentPlanId = this._assessmentPlanId;
        }

        /// <summary>
        /// Loads only the XAML, with no tabs or toolbar items added; the plan id stays null, so
        /// OnAppearing stores null.
        /// </summary>
        public AssessmentOverview()
        {
            InitializeComponent();
        }

        public AssessmentOverview(string planId, int processId, int taskId, string scheduleId)
        {
            InitializeComponent();

            // The fields must be set before InitAssessmentOverview runs, because the view models
            // are built from them.
            _assessmentPlanId = planId;
            _processId = processId;
            _taskId = taskId;
            _assessmentScheduleId = scheduleId;

            InitAssessmentOverview();
        }

        private void InitAssessmentOverview()
        {
            AssessmentDetails assessmentPartial = new AssessmentDetails()
            {
                Title = "Assessment Details",
                Icon = "info.png"
            };

            _assessmentDetailViewModel = new AssessmentDetailsViewModel(_assessmentPlanId, _assessmentScheduleId);

            assessmentPartial.BindingContext = _assessmentDetailViewModel;

            AssessmentLocation assessmentLocation = new AssessmentLocation()
            {
                Title = "Location",
                Icon = "location.png",
                BindingContext = new AssessmentLocationViewModel(_assessmentPlanId, _processId, _taskId, _assessmentScheduleId)
            };

            // Tabs show in the order they are added, with details first and location second.
            Children.Add(assessmentPartial);
            Children.Add(assessmentLocation);

            ExtendedBaseViewModel extendedBaseViewModel = new ExtendedBaseViewModel(true)
            {
                PlanId = _assessmentPlanId,
                ProcessId = _processId,
                TaskId = _taskId,
                ScheduleId = _assessmentScheduleId
            };

            // The toolbar items are copied onto the page, and the view model itself is not kept
            // after this method returns.
            foreach (var toolBarItem in extendedBaseViewModel.ToolbarItems)
            {
                ToolbarItems.Add(toolBarItem);
            }
        }
    }
}
