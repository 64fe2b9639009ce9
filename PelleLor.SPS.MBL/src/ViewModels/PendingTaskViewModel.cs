/*
 * Drives the pending task list, which is loaded in pages from the local store. When the network is
 * available, the list is refreshed by first synchronising with the web. The constructor defers its
 * setup to the main thread: it creates media storage and the components, reads the last sync time,
 * then runs a first refresh without a network alert. Paging is kept in _currentPage and
 * _pageCount, and the last visible row triggers LoadMoreCommand while pages remain. Single items
 * can be checked against their web status and opened in a sync popup. All pending-upload
 * assessments can be uploaded in one pass, after which the list is refreshed.
 */
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.SyncAssessments;
using PelleLor.SPS.MBL.Models.PendingTasks;
using PelleLor.SPS.MBL.Process;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using MvvmHelpers;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PelleLor.SPS.MBL.Views.AssessmentPlan;
using Rg.Plugins.Popup.Extensions;
using PelleLor.SPS.MBL.Helpers;
using Acr.UserDialogs;

namespace PelleLor.SPS.MBL.ViewModels
{
    /// <summary>
    /// ViewModel For PendingTask Page
    /// </summary>
    public class PendingTaskViewModel : ExtendedBaseViewModel
    {
        #region Properties

        /// <summary>
        /// Total Page
        /// </summary>
        private int _pageCount;

        /// <summary>
        /// Assessment Plan Component
        /// </summary>
        private IAssessmentPlanComponent _assessmentPlanComponent;

        /// <summary>
        /// Sync Assessment Component
        /// </summary>
        private ISyncAssessmentComponent _syncAssessmentComponent;

        /// <summary>
        /// Synchronization Process
        /// </summary>
        private SynchronizationProcess _syncProcess;

        /// <summary>
        /// Last Sync DateTime Backing Field
        /// </summary>
        private DateTime? _lastSyncDateTime;

        /// <summary>
        /// Total Rows Backing Field
        /// </summary>
        private int _totalRows;

        /// <summary>
        /// IsRefresh Backing Field
        /// </summary>
        private bool _isRefreshing;

        /// <summary>
        /// PendingTasks Observable Collection
        /// </summary>
        public ObservableRangeCollection<PendingTaskModel> PendingTasks => _listPendingTasks;

        /// <summary>
        /// Last Sync DateTime
        /// </summary>
        public DateTime? LastSyncDateTime { get { return _lastSyncDateTime; } set { _lastSyncDateTime = value; OnPropertyChanged(nameof(LastSyncDateTime)); } }

        /// <summary>
        /// Total Rows
        /// </summary>
        public int TotalRows { get { return _totalRows; } set { _totalRows = value; OnPropertyChanged(nameof(TotalRows)); } }

        /// <summary>
        /// IsRefresh
        /// </summary>
        public bool IsRefreshing { get { return _isRefreshing; } set { _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); } }
        #endregion

        #region Backing Fields

        /// <summary>
        /// The same collection instance is kept for the life of the view model. Loads replace or
        /// append its contents, so bindings to PendingTasks stay valid.
        /// </summary>
        private ObservableRangeCollection<PendingTaskModel> _listPendingTasks = new ObservableRangeCollection<PendingTaskModel>();
        /// <summary>
        /// Page numbers start at 1. LoadPendingTasks resets this to 1, and LoadMorePendingTasks
        /// raises it by one.
        /// </summary>
        private int _currentPage = 1;
        #endregion

        #region Commands
        
        public ICommand SyncCommand
        {
            get
            {
                return new Command<object>(
                        async (sender) => await ExecuteSyncCommand(sender)
                    );
            }
        }

        public ICommand RefreshCommand 
        {
            get
            { 
                // The refresh is allowed only while the base view model reports IsNotBusy, and it
                // runs with the network alert enabled.
                return new Command(
                        async () => await ExecuteRefreshCommand(true),
                        () => CanExecuteRefreshCommand()
                    );
            }
        }

        public ICommand LoadMoreCommand 
        { 
            get
            { 
                // The parameter is the item that asked for more, usually the row that has just
                // appeared, which CanExecuteLoadMoreCommand checks against the last row.
                return new Command<PendingTaskModel>(
                        (item) => ExecuteLoadMoreCommand(item), (item) => CanExecuteLoadMoreCommand(item)
                    );
            } 
        }

        public ICommand ListViewItemSelected
        {
            get
            {
                // Only items whose CanSync is true can be opened. Any other item, or a parameter
                // that is not a PendingTaskModel, disables the command.
                return new Command(
                        async (sender) => await ExecuteItemSelectedCommand(sender),
                        (sender) => CanExecuteItemSelectedCommand(sender)
                    );
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return new Command(
                        async () => await ExecuteUploadCommand()
                    );
            }
        }        

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PendingTaskViewModel() : base()
        {
            // The components and sync process are created inside this callback, so they stay null
            // until it has run on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await DependencyService.Get<IMediaService>().CreateStorage();

                _assessmentPlanComponent = new AssessmentPlanComponent(App.UnitOfWork);
                _syncAssessmentComponent = new SyncAssessmentComponent(App.UnitOfWork);
                _syncProcess = new SynchronizationProcess();

                // The last sync time is read before the first refresh. ExecuteRefreshCommand reads
                // it again after a successful sync.
                LastSyncDateTime = _syncAssessmentComponent.GetLastSyncDate();
                await this.ExecuteRefreshCommand(false);
            });
        }
        #endregion

        /// <summary>
        /// Load Pending Task
        /// </summary>
        private void LoadPendingTasks()
        {
            _currentPage = 1;
            // Fetches page 1 with App.PageSize rows for the current user and maps each
            // AssessmentPlan to a PendingTaskModel.
            var pagedPendingTasks = _assessmentPlanComponent.GetMyPendingTask(_currentPage, App.PageSize, App.UserId).MapTo<AssessmentPlan, PendingTaskModel>(true);

            

            // A null result counts as no pages and no rows, and shows an empty list.
            _pageCount = pagedPendingTasks?.PageCount ?? 0;
            TotalRows = pagedPendingTasks?.RowCount ?? 0;

            if (pagedPendingTasks == null)
            {
                _listPendingTasks.ReplaceRange(new List<PendingTaskModel>());
                return;
            }

            // ReplaceRange swaps the whole contents at once, so rows from earlier pages are
            // dropped.
            _listPendingTasks.ReplaceRange(pagedPendingTasks.Results);
        }

        /// <summary>
        /// Load More Pending Task
        /// </summary>
        private void LoadMorePendingTasks()
        {
            // The page number is advanced only once the next page is fetched, so a failed fetch
            // is tried again by the next load more. A null result keeps the counts.
            var pagedPendingTasks = _assessmentPlanComponent.GetMyPendingTask(_currentPage + 1, App.PageSize, App.UserId).MapTo<AssessmentPlan, PendingTaskModel>(true);
            _currentPage += 1;
            // If the result is null, the previous page count is kept, so the paging limit does not
            // change.
            _pageCount = pagedPendingTasks?.PageCount ?? _pageCount;
            TotalRows = pagedPendingTasks?.RowCount ?? TotalRows;

            if (pagedPendingTasks != null)
                _listPendingTasks.AddRange(pagedPendingTasks.Results);
        }

        private bool CanExecuteRefreshCommand()
        {
            return IsNotBusy;
        }

        /// <summary>
        /// When online, this syncs with the web, updates LastSyncDateTime and reloads page 1 under
        /// a loading mask. When offline, it only reloads page 1 from the local store. IsRefreshing
        /// is cleared after both catch blocks, so the spinner stops whether or not the refresh
        /// failed.
        /// </summary>
        private async Task ExecuteRefreshCommand(bool showNetworkAlert)
        {
            IsRefreshing = true;

            try
            {
                if (await ProjectHelper.CheckNetwork(showNetworkAlert))
                {
                    // The loading mask is disposed when the using block is left, so it is hidden
                    // even when the sync throws.
                    using (UserDialogs.Instance.Loading("Getting new assessment(s) and related images. Please wait a moment...", null, null, true))
                    {
                        await this._syncProcess.Synchronization(null);

                        LastSyncDateTime = _syncAssessmentComponent.GetLastSyncDate();
                        LoadPendingTasks();
                    }
                }
                else
                {
                    LoadPendingTasks();
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                // An HTTP request failure sends the user back to the login page instead of showing
                // an error alert.
                await App.BackToLogin();
            }
            catch (Exception exc)
            {
                // The {0} placeholder is filled by Replace, producing "Failed to retrieve Pending
                // Tasks information...".
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Pending Tasks"), exc);
            }
            IsRefreshing = false;
        }

        #region LoadMore Methods

        /// <summary>
        /// Allows loading only for the item that sorts last: the list is ordered by DateFrom
        /// descending, then by InternalReferenceNo ascending. For example, rows A (latest DateFrom,
        /// "R1"), B (earlier, "R2") and C (same as B, "R3") order as A, B, C, so only C enables the
        /// command.
        /// </summary>
        private bool CanExecuteLoadMoreCommand(PendingTaskModel item)
        {
            var canRun = false;

            try
            {
                if (_listPendingTasks != null && _listPendingTasks.Count > 0)
                {
                    canRun = _listPendingTasks.OrderByDescending(o => o.DateFrom).ThenBy(x => x.InternalReferenceNo).Last().InternalReferenceNo == item.InternalReferenceNo;
                }
            }
            catch (Exception) { }

            // More pages must remain: with _currentPage 2 and _pageCount 3 loading is allowed, but
            // at 3 of 3 it is not.
            return !IsBusy && _currentPage < _pageCount && canRun;
        }

        /// <summary>
        /// This runs synchronously on the caller's thread. IsRefreshing is set around the fetch and
        /// cleared after the catch, whether or not the fetch failed.
        /// </summary>
        private void ExecuteLoadMoreCommand(PendingTaskModel item)
        {
            IsRefreshing = true;

            try
            {
                this.LoadMorePendingTasks();
            }
            catch (Exception exc)
            {
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Pending Tasks"), exc);
            }

            IsRefreshing = false;
        }
        #endregion

        #region Sync Methods
        /// <summary>
        /// Requires a network connection, then checks the item's web status by its schedule id
        /// before deciding whether to open the sync popup.
        /// </summary>
        private async Task ExecuteSyncCommand(object sender)
        {
            try
            {
                if (await ProjectHelper.CheckNetwork(true))
                {
                    UserDialogs.Instance.ShowLoading("Please wait a moment...");
                    var model = (PendingTaskModel)sender;

                    var webVersion = await this._syncProcess.GetWebLastModifiedDateAndStatusByScheduleId(model.AssessmentSchedule_Id.ToString());
                    // Web statuses PendingAssessment and PendingUpload keep the assessment; any other
                    // status marks it removed locally and sets the status to Removed.
                    if (!webVersion.Value.MatchAny((int)AssessmentPlanStatus.PendingAssessment, (int)AssessmentPlanStatus.PendingUpload))
                    {
                        _assessmentPlanComponent.UpdateAssessmentToRemoved(model.Id);
                        model.Status = (int)AssessmentPlanStatus.Removed;
                    }

                    // CanSync is read after the possible change to Removed above, so a removed
                    // item shows the information alert instead of the popup.
                    if (model.CanSync)
                    {
                        var modal = new ModalSync(model);
                        // The popup is pushed on the navigation of the master-detail page's Detail
                        // page.
                        await (App.MasterDetail.Detail as INavigation).PushPopupAsync(modal);
                    }
                    else
                    {
                        await DialogBox.AlertAsync("Information", "This assessment no longer pending your assessment. It may be submitted or cancelled through the Web application. Please pull down to refresh your pending tasks.", null);
                    }

                    // On an exception the alert in the catch blocks hides the loading mask.
                    UserDialogs.Instance.HideLoading();
                }
            }
            catch (System.Net.Http.HttpRequestException)
            {
                await App.BackToLogin();
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to get assessment information., please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }
        #endregion

        #region Other

        private bool CanExecuteItemSelectedCommand(object sender)
        {
            var canProceed = false;

            try
            {
                // A parameter that is not a PendingTaskModel throws here and is caught, which
                // leaves the result false.
                var model = (PendingTaskModel)sender;
                canProceed = model.CanSync;
            }
            catch (Exception) { }

            return canProceed;
        }

        private async Task ExecuteItemSelectedCommand(object sender)
        {
            try
            {
                var model = (PendingTaskModel)sender;
                // The overview page receives the plan id, workflow process id, workflow task id
                // and schedule id, in that order.
                await App.NavigatePage(NavigationMethod.PushAsync, typeof(Views.Assessment.AssessmentOverview), model.AssessmentPlan_Id.ToString(), model.WorkflowProcessId, model.WorkflowTaskId, model.AssessmentSchedule_Id.ToString());
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }

        /// <summary>
        /// Requires a network connection and a confirmation. It then uploads every pending-upload
        /// assessment one after another, sorting each reference number into success, web-has-latest
        /// or failed. One alert is shown per non-empty group, in that order, and the list is
        /// refreshed afterwards.
        /// </summary>
        private async Task ExecuteUploadCommand()
        {
            try
            {
                if (await ProjectHelper.CheckNetwork(true))
                {
                    if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to upload all assessments with 'Pending Upload' status?", "OK", "Cancel"))
                    {
                        var success = new List<string>();
                        var webHasLatest = new List<string>();
                        var failed = new List<string>();

                        var assessmentPlans = _assessmentPlanComponent.GetAllPendingUploadAssessments();

                        if (assessmentPlans != null && assessmentPlans.Count() > 0)
                        {
                            UserDialogs.Instance.ShowLoading("Uploading...", MaskType.Black);

                            // Iterate pending upload assessment
                            foreach (var assessmentPlan in assessmentPlans)
                            {
                                // The web-side detail is built on the assessment before it is sent
                                // to SyncAssessmentToWeb.
                                AssessmentHelper.BuildAssessmentDetailForWeb(assessmentPlan);

                                var result = await this._syncProcess.SyncAssessmentToWeb(assessmentPlan);

                                // Success means uploaded, after which the local copy is removed;
                                // WebHasLatest means the web copy is newer; anything else counts as
                                // failed.
                                if (result == (int)SynchronizationStatus.Success)
                                {
                                    success.Add(assessmentPlan.InternalReferenceNo);
                                    _syncAssessmentComponent.RemoveSubmittedAssessment(assessmentPlan.Id);
                                }
                                else if (result == (int)SynchronizationStatus.WebHasLatest)
                                {
                                    webHasLatest.Add(assessmentPlan.InternalReferenceNo);
                                }
                                else
                                {
                                    failed.Add(assessmentPlan.InternalReferenceNo);
                                }
                            }

                            // The three alerts are awaited one after another, so the user
                            // dismisses each before the next is shown.
                            if (success.Count() > 0)
                            {
                                await DialogBox.AlertAsync("Information", "Successful upload for following assessment(s) : " + String.Join(", ", success), null);
                            }

                            if (webHasLatest.Count() > 0)
                            {
                                await DialogBox.AlertAsync("Information", "Web has latest version for following assessment(s) : " + String.Join(", ", webHasLatest), null);
                            }

                            if (failed.Count() > 0)
                            {
                                await DialogBox.AlertAsync("Information", "Failed to upload for following assessment(s) : " + String.Join(", ", failed), null);
                            }

                            // The mask is hidden before the refresh, which shows its own loading
                            // mask.
                            UserDialogs.Instance.HideLoading();
                            // refresh the list
                            await this.ExecuteRefreshCommand(true);
                            return;
                        }
                        // This is reached when there were no pending-upload assessments or the
                        // query returned null, so nothing was uploaded.
                        await DialogBox.AlertAsync("Information", "No assessment(s) are pending upload.", null);
                    }
                }
            }
            catch (Exception exc)
            {
                await DialogBox.AlertAsync("Error", "Failed to upload 'Pending Upload' assessment(s)., please retry.\n\nIf this error persists, please report to system administrator.", exc);
            }
        }

        #endregion
    }
}
