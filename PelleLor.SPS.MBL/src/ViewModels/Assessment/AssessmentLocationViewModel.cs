/*
 * Lists the locations of one assessment schedule and drives the actions on them: adding, editing
 * and deleting a location, opening a location's criteria and submitting the whole assessment. The
 * constructor stores the plan, process, task and schedule ids and builds plan, location and sync
 * components over the shared App.UnitOfWork. LoadLocations reads the schedule's locations through
 * the location component, keeps the Completed and Pending ones and publishes them as
 * AssessmentLocations. Both refresh paths and deletion go back through LoadLocations. Submission
 * checks the plan's location statuses and the network before handing the plan to
 * SynchronizationProcess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.SyncAssessments;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.Helpers;
using PelleLor.SPS.MBL.Views.AssessmentPlan;
using Xamarin.Forms;
using Acr.UserDialogs;
using PelleLor.SPS.MBL.Views;
using Rg.Plugins.Popup.Extensions;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    /// <summary>
    /// The AddLocation, ListViewItemSelected, SubmitAssessment, EditLocation and DeleteLocation
    /// commands each wrap a private async handler that shows a DialogBox alert on any exception
    /// instead of letting it escape.
    /// </summary>
    public class AssessmentLocationViewModel : ExtendedBaseViewModel
    {
        private ICommand _refreshCommand;
        private ICommand _loadMoreCommand;
        private IAssessmentPlanComponent _assessmentPlanComponent;
        private IAssessmentLocationComponent _assessmentLocationComponent;
        private ISyncAssessmentComponent _syncComponent;

        /// <summary>
        /// Uploads a built assessment plan; SubmitAssessment compares its integer result against
        /// SynchronizationStatus values.
        /// </summary>
        private SynchronizationProcess _syncProcess;

        private bool _isRefreshing;

        private List<LocationViewModel> _assessmentLocations { get; set; }
        /// <summary>
        /// The list is replaced rather than changed in place, because only the setter raises the
        /// change notice that a bound list view can react to.
        /// </summary>
        public List<LocationViewModel> AssessmentLocations
        {
            get { return _assessmentLocations; }
            set
            {
                _assessmentLocations = value;
                OnPropertyChanged(nameof(AssessmentLocations));
            }
        }

        private int currentPage = 1;

        private int pageCount = 1;

        /// <summary>
        /// Locations are not loaded here, so AssessmentLocations stays null until a refresh runs
        /// LoadLocations. ScheduleId selects which locations load and seeds the add popup, PlanId
        /// drives submission, and all four ids are passed on to the criteria page.
        /// </summary>
        public AssessmentLocationViewModel(string planId, int processId, int taskId, string scheduleId) : base(false)
        {
            _assessmentPlanComponent = new AssessmentPlanComponent(PelleLor.SPS.MBL.Views.Shared.App.UnitOfWork);
            _assessmentLocationComponent = new AssessmentLocationComponent(PelleLor.SPS.MBL.Views.Shared.App.UnitOfWork);
            _syncComponent = new SyncAssessmentComponent(PelleLor.SPS.MBL.Views.Shared.App.UnitOfWork);

            _syncProcess = new SynchronizationProcess();

            PlanId = planId;

            ScheduleId = scheduleId;

            ProcessId = processId;

            TaskId = taskId;
        }

        private void LoadLocations()
        {
            // Only locations whose Status is Completed or Pending are shown, so a location moved
            // to any other status drops out on the next load.
            List<AssessmentLocation> assessmentLocations = _assessmentLocationComponent.GetAssessmentLocationBy(ScheduleId).Where(x => x.Status.MatchAny(new int[] { (int)AssessmentLocationStatus.Completed, (int)AssessmentLocationStatus.Pending })).ToList();

            ConvertToModel(assessmentLocations);
        }

        private void ConvertToModel(List<AssessmentLocation> assessmentLocations)
        {
            AssessmentLocations = assessmentLocations.MapTo<AssessmentLocation, LocationViewModel>(true);
        }

        public ICommand AddLocationCommand
        {
            get
            {
                return new Command(
                    async (sender) =>
                    {
                        await AddLocationRedirect(sender);
                    });
            }
        }

        private async Task AddLocationRedirect(object sender)
        {
            try
            {
                // The popup receives this view model, and its binding context is a new-location
                // model seeded with ScheduleId, whereas EditLocationRedirect seeds it with the
                // selected location.
                ModalLocation modalLocation = new ModalLocation(this);
                modalLocation.BindingContext = new ModalLocationViewModel(ScheduleId);
                await (Views.Shared.App.MasterDetail.Detail as INavigation).PushPopupAsync(modalLocation);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ?? new Command(
                      () => ExecuteRefreshCommand(),
                      () => CanExecuteRefreshCommand());
            }
        }

        /// <summary>
        /// Refresh is allowed only while the base view model reports IsNotBusy.
        /// </summary>
        public bool CanExecuteRefreshCommand()
        {
            return IsNotBusy;
        }

        public void ExecuteRefreshCommand()
        {
            // LoadLocations runs synchronously between the two IsRefreshing assignments, so the
            // pull-to-refresh indicator is cleared as soon as the reload returns.
            IsRefreshing = true;

            LoadLocations();

            IsRefreshing = false;
        }

        /// <summary>
        /// Reloads without touching IsRefreshing; being internal, it lets other classes in this
        /// assembly ask for a reload without the refresh indicator.
        /// </summary>
        internal void Refresh()
        {
            LoadLocations();
        }

        public ICommand ListViewItemSelected
        {
            get
            {
                return new Command(
                    async (sender) =>
                    {
                        await AssessmentCriteriaRedirect(sender);
                    });
            }
        }

        private async Task AssessmentCriteriaRedirect(object sender)
        {
            try
            {
                // A sender that is not a LocationViewModel makes the next line throw, and the
                // catch turns that into the error alert.
                LocationViewModel selectedAssessmentLocation = sender as LocationViewModel;

                // The criteria page receives the plan, process, task and schedule ids, followed by
                // the chosen location's Id and title, in that order.
                await Views.Shared.App.NavigatePage(NavigationMethod.PushAsync, typeof(Views.AssessmentPlan.AssessmentCriteriaListing), PlanId, ProcessId, TaskId, ScheduleId, selectedAssessmentLocation.Id, selectedAssessmentLocation.Location_Title);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        public ICommand SubmitAssessmentCommand
        {
            get
            {
                return new Command(
                    async (sender) =>
                    {
                        await SubmitAssessment(sender);
                    });
            }
        }

        private async Task SubmitAssessment(object sender)
        {
            try
            {
                // Nothing happens, not even the loading mask, unless the user confirms.
                bool confirmResponse = await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to submit this assessment to Web application?", "OK", "Cancel");

                if (confirmResponse)
                {
                    // The loading mask stays up across every branch below and is hidden once at
                    // the end, or in the catch if any step throws.
                    UserDialogs.Instance.ShowLoading("Submitting...", MaskType.Black);

                    AssessmentPlan assessmentPlan = _assessmentPlanComponent.GetAssessmentPlanDetailsById(PlanId);

                    // Only the first schedule of the plan is examined. For example, statuses
                    // Completed and Completed give hasPending false and hasCompletedLocation true,
                    // so submission proceeds. Completed and Pending stop at the 'complete all'
                    // alert, and an empty location list stops at the 'at least one location'
                    // alert.
                    bool hasPending = assessmentPlan.AssessmentSchedule.FirstOrDefault().AssessmentLocation.Any(x => x.Status == (int)AssessmentLocationStatus.Pending);

                    bool hasCompletedLocation = assessmentPlan.AssessmentSchedule.FirstOrDefault().AssessmentLocation.Any(x => x.Status == (int)AssessmentLocationStatus.Completed);

                    if (!hasPending & hasCompletedLocation)
                    {
                        // When offline, the plan is flagged for later upload instead of synced,
                        // and the user is sent back to the root page.
                        if (!await ProjectHelper.CheckNetwork(showAlert: true))
                        {
                            _assessmentPlanComponent.UpdateAssessmentToPendingUpload(PlanId);

                            await DialogBox.AlertAsync("Submit Assessment", "Internet connection is unavailable. Please use the 'Upload' function to upload assessments with 'Pending Upload' status to the Web application.", null, "OK");

                            await App.NavigatePage(NavigationMethod.PopToRootAsync);
                        }
                        else
                        {
                            AssessmentHelper.BuildAssessmentDetailForWeb(assessmentPlan);

                            int syncResult = await _syncProcess.SyncAssessmentToWeb(assessmentPlan);

                            // Success is the only case where the local copy is removed.
                            // WebHasLatest means the web system no longer
                            // expects this assessment. Any other value is shown as a failure, and
                            // the plan is kept.
                            if (syncResult == (int)SynchronizationStatus.Success)
                            {
                                _syncComponent.RemoveSubmittedAssessment(PlanId);

                                await DialogBox.AlertAsync("Submit Assessment", "Assessment has been successfully submitted to Web application.", null, "OK");

                                await App.NavigatePage(NavigationMethod.PopToRootAsync);
                            }
                            else if (syncResult == (int)SynchronizationStatus.WebHasLatest)
                            {
                                await DialogBox.AlertAsync("Submit Assessment", "This assessment no longer pending your assessment. It may be submitted or cancelled through the Web application. Please pull down to refresh your pending tasks.", null, "OK");
                            }
                            else
                            {
                                await DialogBox.AlertAsync("Submit Assessment", "Failed to submit assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.", null, "OK");
                            }
                        }
                    }
                    else if (hasPending)
                    {
                        await DialogBox.AlertAsync("Submit Assessment", "Please complete all assessments before submitting the assessment.", null, "OK");
                    }
                    else if (!hasCompletedLocation)
                    {
                        await DialogBox.AlertAsync("Submit Assessment", "At least (1) location is required to submit the assessment.", null, "OK");
                    }

                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (Exception ex)
            {
                // The mask may still be showing when a step throws, so it is hidden before the
                // alert.
                UserDialogs.Instance.HideLoading();

                await DialogBox.AlertAsync("Submit Assessment", "Failed to synchronize assessment to Web application., please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        public ICommand EditLocationCommand
        {
            get
            {
                return new Command(
                    async (sender) =>
                    {
                        await EditLocationRedirect(sender);
                    });
            }
        }

        private async Task EditLocationRedirect(object sender)
        {
            try
            {
                LocationViewModel selectedLocation = sender as LocationViewModel;

                ModalLocation modalLocation = new ModalLocation(this);

                // Editing seeds the popup model with the selected LocationViewModel instead of a
                // schedule id.
                modalLocation.BindingContext = new ModalLocationViewModel(selectedLocation);

                await (Views.Shared.App.MasterDetail.Detail as INavigation).PushPopupAsync(modalLocation);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }

        public ICommand DeleteLocationCommand
        {
            get
            {
                return new Command(
                    async (sender) =>
                    {
                        await DeleteLocation(sender);
                    });
            }
        }

        private async Task DeleteLocation(object sender)
        {
            try
            {
                LocationViewModel selectedLocation = sender as LocationViewModel;

                // The {0} placeholder is filled with a plain Replace, so the prompt reads with the
                // word Location.
                bool confirmResponse = await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to delete selected {0}? This action cannot be undone.".Replace("{0}", "Location"), "OK", "Cancel");

                if (confirmResponse)
                {
                    _assessmentLocationComponent.DeactivateAssessmentLocation(selectedLocation.Id);
                    // The list is reloaded from the component rather than having the item removed
                    // locally, so it shows the stored state after deactivation.
                    ExecuteRefreshCommand();
                }
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex);
            }
        }
    }
}
