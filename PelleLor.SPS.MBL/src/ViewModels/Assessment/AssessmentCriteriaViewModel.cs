/*
 * Lists the assessment criteria of one assessment location page by page, opens a criterion's
 * samplings, and switches a criterion to or from the not-assessed status. Refresh and the refresh
 * command reload from page one into the bound Criterias collection. They then scroll the supplied
 * ListView back to the criterion opened last. The load-more command appends the next page once the
 * last item is reached. Opening a criterion records its Id in SelectedAssessmentCriteriaId before
 * pushing the sampling page, and the scroll step looks for that Id after a reload. Data reads and
 * writes go through three business components, each built on App.UnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Windows.Input;

using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.Business.AssessmentCriterias;
using PelleLor.SPS.MBL.Models.Assessments;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Business.AssessmentLocations;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using System.Linq;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class AssessmentCriteriaViewModel : ExtendedBaseViewModel
    {
        private IAssessmentCriteriaComponent _assessmentCriteriaComponent;
        private IAssessmentLocationComponent _assessmentLocationComponent;
        private IAssessmentSamplingComponent _assessmentSamplingComponent;
        /// <summary>
        /// Bound list for the view. A reload replaces it and load-more appends to it, so after
        /// successful loads it holds pages 1 through _currentPage in load order.
        /// </summary>
        private MvvmHelpers.ObservableRangeCollection<CriteriaModel> _listCriterias = new MvvmHelpers.ObservableRangeCollection<CriteriaModel>();
        /// <summary>
        /// _currentPage is the last page fetched and _pageCount is the total reported by the latest
        /// fetch. Load-more can run only while _currentPage is less than _pageCount.
        /// </summary>
        private int _currentPage = 1;
        private int _pageCount;
        private string _assessmentLocationId, _assessmentLocationTitle;
        /// <summary>
        /// Kept only for scrolling after a reload. Its ItemsSource is expected to hold
        /// CriteriaModel items only.
        /// </summary>
        private Xamarin.Forms.ListView _criteriaListView;
        private bool _isRefreshing = false;
        public string SelectedAssessmentCriteriaId
        {
            get; private set;
        }
        /// <summary>
        /// A new Command is built on every read of this property. The sender is the CriteriaModel
        /// whose status is switched.
        /// </summary>
        public ICommand UpdateStatusCommand
        {
            get
            {
                return (new Command(async (sender) => { await UpdateAssessmentCriteriaStatus(sender); }));
            }
        }
        public ICommand RefreshCommand
        {
            get
            {
                return (new Command(() => { ExecuteRefreshCommand(); }, () => { return CanExecuteRefreshCommand(); }));
            }
        }
        /// <summary>
        /// Receives the item the list has reached; CanExecuteLoadMoreCommand decides whether a
        /// fetch happens.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return (new Command<CriteriaModel>(ExecuteLoadMoreCommand, CanExecuteLoadMoreCommand));
            }
        }        
        /// <summary>
        /// Its can-execute check blocks rows whose status is NotAssessed, so those rows do not
        /// navigate.
        /// </summary>
        public ICommand ListViewItemSelected
        {
            get
            {
                return (new Command(async (sender) => { await OnItemSelectedCommand(sender); }, (sender) => { return CanExecuteOnItemSelectedCommand(sender); }));
            }
        }
        /// <summary>
        /// Stores the plan, process, task and schedule context so it can be passed on to the
        /// sampling page.
        /// </summary>
        public AssessmentCriteriaViewModel(string planId, int processId, int taskId, string scheduleId, string assessmentLocationId, string assessmentLocationTitle, Xamarin.Forms.ListView criteriaListView) : base(false)
        {
            this.PlanId = planId;
            this.ProcessId = processId;
            this.TaskId = taskId;
            this.ScheduleId = scheduleId;
            this._assessmentLocationId = assessmentLocationId;
            this._assessmentLocationTitle = assessmentLocationTitle;
            this._assessmentCriteriaComponent = new AssessmentCriteriaComponent(App.UnitOfWork);
            this._assessmentLocationComponent = new AssessmentLocationComponent(App.UnitOfWork);
            this._assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);
            this._criteriaListView = criteriaListView;
        }
        public MvvmHelpers.ObservableRangeCollection<CriteriaModel > Criterias
        {
            get { return _listCriterias; }
        }
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }
        private void LoadCriterias()
        {
            // Resets to page 1 because a reload discards everything that earlier load-more calls
            // appended.
            this._currentPage = 1;
            // Fetches the first page for this location with 99 as the second argument and maps
            // each entity to a CriteriaModel.
            PagingHelper<CriteriaModel> pagedCriterias = _assessmentCriteriaComponent.GetPagedCriterias(this._currentPage, 99, this._assessmentLocationId)
                .MapTo<AssessmentCriteria, CriteriaModel>(deserializeUTC: true);
            IList<CriteriaModel> lstCriterias = pagedCriterias.Results;
            this._pageCount = pagedCriterias.PageCount;
            
            // A null page result becomes an empty list, so ReplaceRange still runs and clears the
            // previous rows.
            if (lstCriterias == null) { lstCriterias = new List<CriteriaModel>(); }

            this._listCriterias.ReplaceRange(lstCriterias);
            // Runs after ReplaceRange, so the ListView's ItemsSource already holds the new first
            // page. A criterion that sits beyond page 1 is not found.
            ScrollToSelectedItem(_criteriaListView);
        }
        private void LoadMoreCriterias()
        {
            // Advances before fetching, so the request asks for the page after the last one
            // loaded; for example, it asks for 2 right after a reload.
            this._currentPage++;
            PagingHelper<CriteriaModel> pagedCriterias = _assessmentCriteriaComponent.GetPagedCriterias(this._currentPage, 99, this._assessmentLocationId)
                .MapTo<AssessmentCriteria, CriteriaModel>(deserializeUTC: true);
            // The page count is re-read on every fetch, so the load-more limit follows the latest
            // total.
            this._pageCount = pagedCriterias.PageCount;
            // A null page adds nothing and keeps the rows already shown.
            if (pagedCriterias.Results != null)
            {
                this._listCriterias.AddRange(pagedCriterias.Results, NotifyCollectionChangedAction.Add);
            }
        }

        private bool CanExecuteRefreshCommand()
        {
            return IsNotBusy;
        }

        private void ExecuteRefreshCommand()
        {
            // IsRefreshing is true for the load and false afterwards. The catch keeps a load
            // failure from skipping that reset.
            IsRefreshing = true;
            try
            {
                LoadCriterias();
            }
            catch (Exception ex)
            {
                // A load failure is shown in an alert with the exception and is not rethrown.
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Criterias"), ex, "OK");
            }
            IsRefreshing = false;
        }
        /// <summary>
        /// Entry point for callers outside the bindings; it runs the same reload without checking
        /// IsNotBusy.
        /// </summary>
        public void Refresh()
        {
            ExecuteRefreshCommand();
        }


        private bool CanExecuteLoadMoreCommand(CriteriaModel model)
        {
            bool res = false;
            // res is true only when the model is the last criterion by Criteria_Order. On an empty
            // list Last() throws, the catch swallows it, and res stays false.
            try { res = _listCriterias.OrderBy(o => o.Criteria_Order).Last().Id == model.Id; }
            catch (Exception) { }
            // Example: with _pageCount 3 and _currentPage 1, reaching the last row loads page 2.
            // At _currentPage 3 nothing more loads.
            return (!IsBusy && _currentPage < _pageCount) && res;
        }
        private void ExecuteLoadMoreCommand(CriteriaModel model)
        {
            IsRefreshing = true;
            try
            {
                LoadMoreCriterias();
            }
            catch (Exception ex)
            {
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Criterias"), ex, "OK");
            }
            IsRefreshing = false;
        }

        private async Task OnItemSelectedCommand(object sender)
        {
            try
            {
                // If sender is not a CriteriaModel, item is null, and the next line throws into
                // the catch, which shows the error alert.
                CriteriaModel  item = sender as CriteriaModel;
                // Recorded before navigating, so a later reload can scroll back to this criterion.
                this.SelectedAssessmentCriteriaId = item.Id;
                // Passes the context, the location title and the whole CriteriaModel to the
                // sampling page.
                await App.NavigatePage(XamarinFramework.Enums.NavigationMethod.PushAsync, typeof(Views.AssessmentPlan.AssessmentSampling), PlanId, ProcessId, TaskId, ScheduleId, this._assessmentLocationTitle, item);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        /// <summary>
        /// Not Assessed criteria cannot be opened; the reassess message below shows that status is
        /// the not-assessed state.
        /// </summary>
        private bool CanExecuteOnItemSelectedCommand(object sender)
        {
            bool blnRetVal = true;
            try
            {
                CriteriaModel model = sender as CriteriaModel;
                // A null or non-CriteriaModel sender leaves the result true; only a CriteriaModel
                // with NotAssessed status returns false.
                if (model !=null && model.Status == (int)AssessmentCriteriaStatus.NotAssessed)
                {
                    blnRetVal = false;
                }
            }
            catch (Exception) { blnRetVal = false; }
            return blnRetVal;
        }

        private async Task UpdateAssessmentCriteriaStatus(object sender)
        {
            try
            {
                CriteriaModel criteria = sender as CriteriaModel;
                // A criterion that already has samplings cannot be switched. This check runs
                // before any confirmation is asked.
                List<AssessmentSampling> _listSampling = _assessmentSamplingComponent.GetAssessmentSamplingByCriteria(criteria.Id);
                if (_listSampling != null && _listSampling.Count > 0)
                {
                    await DialogBox.AlertAsync("Information", "Unable to set criteria as Not Assessed as you had created sampling under this criteria.", null, "OK");
                    return;
                }
                string message = "Are you sure you do not want to assess the whole criteria(s)?";
                // NotAssessed means the criterion is already not assessed, so the question becomes
                // whether to reassess it.
                if (criteria.Status == (int)AssessmentCriteriaStatus.NotAssessed)
                {
                    message = "Are you sure you want to reassess the whole criteria(s)?";
                }
                if (await DialogBox.ConfirmAsync("Confirm", message, "OK", "Cancel"))
                {
                    // The component decides the new status and returns it, and the model keeps the
                    // returned value.
                    criteria.Status = _assessmentCriteriaComponent.UpdateAssessmentCriteriaStatus(criteria.Id);
                    // Runs after the criterion update, so the location update sees the criterion
                    // already changed.
                    _assessmentLocationComponent.UpdateLocationStatus(_assessmentLocationId);                    
                }
            }
            catch (InvalidOperationException ex) { await DialogBox.AlertAsync("Failed", ex.Message, null, "OK"); }
            catch (Exception) { await DialogBox.AlertAsync("Error", "Failed to update criteria status, please retry.\n\nIf this error persists, please report to system administrator.", null, "OK"); }
        }
        private void ScrollToSelectedItem(Xamarin.Forms.ListView criteriaListView)
        {
            if (!string.IsNullOrEmpty(this.SelectedAssessmentCriteriaId))
            {
                // Ids are matched case-insensitively. Cast throws if ItemsSource is null or holds
                // anything other than CriteriaModel, and that exception reaches the refresh catch.
                var scrollToItem = criteriaListView.ItemsSource.Cast<CriteriaModel>().ToList().Where(o => o.Id.Equals(this.SelectedAssessmentCriteriaId, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (scrollToItem != null)
                {
                    // Scrolls with animation so the matched row sits at the top of the list.
                    criteriaListView.ScrollTo(scrollToItem, Xamarin.Forms.ScrollToPosition.Start, true);
                }
            }
        }

    }
}
