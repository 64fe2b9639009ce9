/*
 * Lists the samplings recorded under one assessment criterion page by page, with that criterion's
 * title, percentage and status shown as a header. The header starts from the CriteriaModel passed
 * in. Refresh reloads the list from page one and then re-reads the criterion for the header. Add
 * and edit open a ModalSampling popup, which receives this view model and is bound to a
 * ModalSamplingViewModel. That view model is built from the criterion Id for a new sampling, or
 * from the selected SamplingModel for an edit. Delete asks for confirmation, removes the sampling
 * and calls Refresh, while selecting a row pushes the clause page for that sampling.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using PelleLor.SPS.MBL.Business.AssessmentCriterias;
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using PelleLor.SPS.MBL.Models.Assessments;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using Rg.Plugins.Popup.Extensions;
using PelleLor.SPS.MBL.Views.AssessmentPlan;
using Xamarin.Forms;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class AssessmentSamplingViewModel : ExtendedBaseViewModel
    {
        private IAssessmentSamplingComponent _assessmentSamplingComponent;
        private IAssessmentCriteriaComponent _assessmentCriteriaComponent;
        /// <summary>
        /// Bound list. A reload replaces its contents through ReplaceRange, and load-more appends
        /// through AddRange.
        /// </summary>
        private MvvmHelpers.ObservableRangeCollection<SamplingModel> _listSamplings = new MvvmHelpers.ObservableRangeCollection<SamplingModel>();
        private int _currentPage = 1;
        private int _pageCount;
        private string _assessmentCriteriaId;
        private string _assessmentLocationTitle;
        /// <summary>
        /// Total row count reported by the latest fetch.
        /// </summary>
        private int _totalRows = 0;
        private bool _isRefreshing = false;
        public ICommand RefreshCommand
        {
            get
            {
                return (new Command(() => { ExecuteRefreshCommand(); }, () => { return CanExecuteRefreshCommand(); }));
            }
        }
        public ICommand LoadMoreCommand
        {
            get
            {
                return (new Command<SamplingModel>(ExecuteLoadMoreCommand, CanExecuteLoadMoreCommand));
            }
        }
        /// <summary>
        /// Each command getter builds a new Command. The sender is the row's SamplingModel.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return (new Command(async (sender) => { await ExecuteEditCommand(sender); }));
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                return (new Command(async (sender) => { await ExecuteDeleteCommand(sender); }));
            }
        }

        public ICommand AddCommand
        {
            get
            {
                return (new Command(async (sender) => { await ExecuteAddCommand(sender); }));
            }
        }
        public ICommand ListViewItemSelected
        {
            get
            {
                // Opens the clause page for the selected sampling. A sender that is not a
                // SamplingModel makes model null, and reading model.Id then throws into the catch.
                return (new Command(async (sender) =>
                {
                    try
                    {
                        SamplingModel  model = sender as SamplingModel;
                        await App.NavigatePage(XamarinFramework.Enums.NavigationMethod.PushAsync, typeof(Views.AssessmentPlan.AssessmentClause), PlanId,ProcessId,TaskId,ScheduleId, model.Id, _assessmentLocationTitle);
                    }
                    catch (Exception ex)
                    {
                        await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
                    }
                }));
            }
        }
        /// <summary>
        /// The criterion must not be null: its fields seed the header, and its Id scopes every
        /// sampling query.
        /// </summary>
        public AssessmentSamplingViewModel(string planId, int processId, int taskId, string scheduleId, string assessmentLocationTitle, CriteriaModel criteria) : base(false)
        {
            this.PlanId = planId;
            this.ProcessId = processId;
            this.TaskId = taskId;
            this.ScheduleId = scheduleId;
            this.CriteriaTitle = criteria.Criteria_Title;
            this.CriteriaPercentage = criteria.Percentage;
            this.CriteriaStatusString = criteria.StatusString;
            this.CriteriaStatusColor = criteria.StatusColor;
            this._assessmentCriteriaId = criteria.Id;
            this._assessmentLocationTitle = assessmentLocationTitle;
            this._assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);
            this._assessmentCriteriaComponent = new AssessmentCriteriaComponent(App.UnitOfWork);
        }
        public MvvmHelpers.ObservableRangeCollection<SamplingModel> Samplings
        {
            get { return _listSamplings; }
        }
        public int TotalRows
        {
            get
            {
                return _totalRows;
            }
            set
            {
                _totalRows = value;
                OnPropertyChanged("TotalRows");
            }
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
        /// <summary>
        /// These private auto-properties are the backing stores for the notifying public properties
        /// that follow.
        /// </summary>
        private string _criteriaTitle { get; set; }
        public string CriteriaTitle
        {
            get
            {
                return _criteriaTitle;
            }
            set
            {
                _criteriaTitle = value;
                OnPropertyChanged("CriteriaTitle");
            }
        }
        private decimal _criteriaPercentage { get; set; }
        public decimal CriteriaPercentage
        {
            get
            {
                return _criteriaPercentage;
            }
            set
            {
                _criteriaPercentage = value;
                OnPropertyChanged("CriteriaPercentage");
            }
        }
        private string _criteriaStatusString { get; set; }
        public string CriteriaStatusString
        {
            get
            {
                return _criteriaStatusString;
            }
            set
            {
                _criteriaStatusString = value;
                OnPropertyChanged("CriteriaStatusString");
            }
        }
        private Xamarin.Forms.Color _criteriaStatusColor { get; set; }
        public Xamarin.Forms.Color CriteriaStatusColor
        {
            get
            {
                return _criteriaStatusColor;
            }
            set
            {
                _criteriaStatusColor = value;
                OnPropertyChanged("CriteriaStatusColor");
            }
        }
        private void LoadSamplings()
        {
            // Resets to page 1, because a reload replaces everything that load-more appended.
            this._currentPage = 1;
            // Fetches the first page for the criterion with App.PageSize as the second argument
            // and maps each entity to a SamplingModel.
            PagingHelper<SamplingModel> pagedSamplings = _assessmentSamplingComponent.GetPagedSamplings(this._currentPage, App.PageSize, _assessmentCriteriaId)
                .MapTo<Repository.Entities.AssessmentSampling, SamplingModel>(deserializeUTC: true);
            IList<SamplingModel> lstSamplings = pagedSamplings.Results;
            this._pageCount = pagedSamplings.PageCount;
            // Assigns the field rather than TotalRows, so this load raises no TotalRows change
            // notification.
            this._totalRows = pagedSamplings.RowCount;
            
            // A null result becomes an empty list, so the old rows are still cleared.
            if (lstSamplings == null) { lstSamplings = new List<SamplingModel>(); }

            this._listSamplings.ReplaceRange(lstSamplings);
        }
        private void LoadMoreSamplings()
        {
            // Moves to the next page before fetching; for example, it fetches page 2 right after
            // the first load.
            this._currentPage++;
            PagingHelper<SamplingModel> pagedSamplings = _assessmentSamplingComponent.GetPagedSamplings(this._currentPage, App.PageSize, _assessmentCriteriaId)
                .MapTo<Repository.Entities.AssessmentSampling, SamplingModel>(deserializeUTC: true);
            // The page count and row count are updated on every fetch.
            this._pageCount = pagedSamplings.PageCount;
            this._totalRows = pagedSamplings.RowCount;
            if (pagedSamplings.Results != null)
            {
                this._listSamplings.AddRange(pagedSamplings.Results, NotifyCollectionChangedAction.Add);
            }
        }
        private bool CanExecuteRefreshCommand()
        {
            return IsNotBusy;
        }

        public void ExecuteRefreshCommand()
        {
            // IsRefreshing is set for the load and cleared afterwards. A failure shows an alert
            // without the exception and does not skip the reset.
            IsRefreshing = true;
            try
            {
                LoadSamplings();
            }
            catch (Exception)
            {
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Samplings"), null, "OK");
            }
            IsRefreshing = false;
        }
        /// <summary>
        /// The list reload handles its own errors, but UpdateCriteriaInfo does not, so its
        /// exceptions reach the caller.
        /// </summary>
        public void Refresh()
        {
            ExecuteRefreshCommand();
            UpdateCriteriaInfo();
        }

        private void UpdateCriteriaInfo()
        {
            // Re-reads the stored criterion by Id and copies its display fields through the
            // notifying setters, which updates the header.
            CriteriaModel criteria = _assessmentCriteriaComponent.GetAssessmentCriteriaId(_assessmentCriteriaId)
                                                                 .MapTo<Repository.Entities.AssessmentCriteria, CriteriaModel>(deserializeUTC: true);
            this.CriteriaTitle = criteria.Criteria_Title;
            this.CriteriaPercentage = criteria.Percentage;
            this.CriteriaStatusString = criteria.StatusString;
            this.CriteriaStatusColor = criteria.StatusColor;
        }


        private bool CanExecuteLoadMoreCommand(SamplingModel item)
        {
            bool res = false;
            // Only the newest sampling by CreatedOn lets load-more run. On an empty list Last()
            // throws and res stays false.
            try
            {res = _listSamplings.OrderBy(o => o.CreatedOn).Last().Id == item.Id;}
            catch (Exception) { }
            // Example: with _pageCount 2, _currentPage 1 and the newest row reached, page 2 loads.
            // After that _currentPage equals _pageCount, and the command stays disabled.
            return (!IsBusy && _currentPage < _pageCount) && res;
        }
        private void ExecuteLoadMoreCommand(SamplingModel item)
        {
            IsRefreshing = true;
            try
            {
                LoadMoreSamplings();
            }
            catch (Exception ex)
            {
                DialogBox.Alert("Error", "Failed to retrieve {0} information, please retry.\n\nIf this error persists, please report to system administrator.".Replace("{0}", "Samplings"), ex, "OK");
            }
            IsRefreshing = false;
        }

        private async Task ExecuteEditCommand(object sender)
        {
            try
            {
                SamplingModel model = sender as SamplingModel;
                // The popup receives this view model as well as its own binding context.
                ModalSampling page = new ModalSampling(this);
                // The SamplingModel overload opens the popup on an existing sampling, while
                // ExecuteAddCommand uses the criterion Id overload.
                page.BindingContext = new ModalSamplingViewModel(model);
                // Pushed as a popup onto the current detail page's navigation through the
                // Rg.Plugins.Popup extension.
                await App.MasterDetail.Detail.Navigation.PushPopupAsync(page);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }

        private async Task ExecuteDeleteCommand(object sender)
        {
            try
            {
                // A null model throws only after the user confirms, when model.Id is read, and the
                // catch shows the alert.
                SamplingModel model = sender as SamplingModel;
                if (await DialogBox.ConfirmAsync("Confirm", "Are you sure you want to delete selected {0}? This action cannot be undone.".Replace("{0}", "Sampling"), "OK", "Cancel"))
                {
                    // The criterion Id is passed along with the sampling Id.
                    _assessmentSamplingComponent.DeleteSampling(model.Id, model.AssessmentCriteria_Id);
                    // Reloads from page 1 so the removed row disappears, and re-reads the
                    // criterion so its percentage and status are updated.
                    Refresh();
                }
            }
            catch (Exception ex) { await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK"); }
        }

        private async Task ExecuteAddCommand(object sender)
        {
            try
            {
                // Same popup as edit, but bound to a view model built from the criterion Id for a
                // new sampling.
                ModalSampling page = new ModalSampling(this);
                page.BindingContext = new ModalSamplingViewModel(_assessmentCriteriaId);
                await App.MasterDetail.Detail.Navigation.PushPopupAsync(page);
            }
            catch (Exception ex)
            {
                await DialogBox.AlertAsync("Error", "Failed to open the page, please retry.\n\nIf this error persists, please report to system administrator.", ex, "OK");
            }
        }
    }

}
