/*
 * Loads one sampling's page and criteria titles and its clauses through components built on
 * App.UnitOfWork, then turns each clause entity into a ClauseViewModel row sorted by Clause_Order.
 * Yes, No and NotAvailable commands write the chosen audit action to the store, usually update the
 * sampling status, and then copy the matching flags and status onto the row. The findings and
 * image commands record SelectedAssessmentClauseId before they navigate. A later call to Refresh
 * reloads only that row in place, or the whole list when no id is recorded; the pull-to-refresh
 * command clears the id and reloads everything.
 */
using PelleLor.SPS.MBL.Business.AssessmentClauses;
using PelleLor.SPS.MBL.Business.AssessmentSamplings;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.AssessmentPlan;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using AssessmentClause = PelleLor.SPS.MBL.Repository.Entities.AssessmentClause;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class AssessmentClauseViewModel : ExtendedBaseViewModel
    {
        /// <summary>
        /// Both components share App.UnitOfWork, so clause writes and sampling status updates go
        /// through the same unit of work.
        /// </summary>
        private IAssessmentClauseComponent _assessmentClauseComponent;
        private IAssessmentSamplingComponent _assessmentSamplingComponent;
        private string _assessmentSamplingId;
        private string _assessmentLocationTitle;
        /// <summary>
        /// Held so the list can be scrolled back to the selected row; ScrollToSelectedItem takes
        /// its list as a parameter instead.
        /// </summary>
        private ListView _clauseListView;
        /// <summary>
        /// Set by the findings and image redirects and cleared by the pull-to-refresh command;
        /// Refresh uses it to choose between reloading one row and reloading the whole list.
        /// </summary>
        public string SelectedAssessmentClauseId { get; private set; }
        public ObservableCollection<ClauseViewModel> AssessmentClauses { get; set; }

        private string _pageTitle { get; set; }
        public string PageTitle
        {
            get {
                return _pageTitle;
            }
            set {
                _pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }

        private string _criteriaTitle { get; set; }
        public string CriteriaTitle
        {
            get {
                return _criteriaTitle;
            }
            set {
                _criteriaTitle = value;
                OnPropertyChanged("CriteriaTitle");
            }
        }

        /// <summary>
        /// Ids are stored before LoadSampling and LoadClauses run, because both read
        /// _assessmentSamplingId, and the components must exist before either load is called.
        /// </summary>
        public AssessmentClauseViewModel(string planId, int processId, int taskId, string scheduleId, string assessmentSamplingId, string assessmentLocationTitle, ListView clauseListView)
            : base(false)
        {
            PlanId = planId;
            ProcessId = processId;
            TaskId = taskId;
            ScheduleId = scheduleId;
            _assessmentSamplingId = assessmentSamplingId;
            _assessmentLocationTitle = assessmentLocationTitle;
            _assessmentSamplingComponent = new AssessmentSamplingComponent(App.UnitOfWork);
            _assessmentClauseComponent = new AssessmentClauseComponent(App.UnitOfWork);
            _clauseListView = clauseListView;
            LoadSampling();
            LoadClauses();
        }

        private void LoadSampling()
        {
            var assessmentSampling = _assessmentSamplingComponent.GetAssessmentSamplingById(_assessmentSamplingId);

            // For a location title "Area 1" and a sampling titled "Batch 3", the page title
            // becomes "Area 1 - Batch 3".
            PageTitle = string.Format("{0} - {1}", _assessmentLocationTitle, assessmentSampling.Title);
            CriteriaTitle = assessmentSampling.AssessmentCriteria.Criteria_Title;
        }

        private void LoadClauses()
        {
            var assessmentClauses = _assessmentClauseComponent.GetAssessmentClauseBySamplingId(_assessmentSamplingId);
            ConvertToModel(assessmentClauses);
        }

        private void ConvertToModel(List<AssessmentClause> assessmentClauses)
        {
            var documentStoragePath = FileHelper.GetFileStoragePath(FileStoragePath.Documents);

            // Rows are mapped first and sorted afterwards, so the order comes from each row's
            // Clause_Order: entities with orders 3, 1, 2 appear as 1, 2, 3.
            AssessmentClauses = new ObservableCollection<ClauseViewModel>(assessmentClauses
                .Select(x => ConvertToModelSingle(documentStoragePath, x))
                .OrderBy(x => x.Clause_Order)
                .ToList());
            // A new collection replaces the old one, and the property has no notifying setter, so
            // the change has to be raised by hand or bindings would keep the old list.
            OnPropertyChanged(nameof(AssessmentClauses));
        }

        /// <summary>
        /// When a row is passed in, its fields are overwritten in place, so Refresh can update one
        /// clause without replacing the collection. When no row is passed, a new one is created
        /// that holds this view model.
        /// </summary>
        private ClauseViewModel ConvertToModelSingle(string documentStoragePath, AssessmentClause assessmentClause, ClauseViewModel clauseViewModel = null)
        {
            if (clauseViewModel == null)
            {
                clauseViewModel = new ClauseViewModel(this);
            }

            clauseViewModel.Id = assessmentClause.Id;
            clauseViewModel.Clause_Title = assessmentClause.Title;
            clauseViewModel.Clause_Order = assessmentClause.Clause_Order;
            clauseViewModel.Status = assessmentClause.Status;
            clauseViewModel.Findings = assessmentClause.Findings;
            clauseViewModel.AuditActionYes = assessmentClause.AuditActionYes;
            clauseViewModel.AuditActionNo = assessmentClause.AuditActionNo;
            clauseViewModel.AuditActionNotAvailable = assessmentClause.AuditActionNotAvailable;
            // A finding is marked mandatory only when No is the stored answer.
            clauseViewModel.MandatoryFinding = assessmentClause.AuditActionNo == 1;
            // Only the number of images is kept on the row; the images themselves are loaded by
            // the image viewer.
            clauseViewModel.ClauseImageCount = assessmentClause.AssessmentClauseImage.Count;
            // Inspection names are sorted and joined with ", ", so "Seal" and "Label" show as
            // "Label, Seal". A null collection gives an empty string.
            clauseViewModel.VisualInspections = assessmentClause.VisualInspections == null ? string.Empty : string.Join(", ", assessmentClause.VisualInspections.OrderBy(y => y.VisualInspectionName).Select(p => p.VisualInspectionName));
            clauseViewModel.References = assessmentClause.References != null ? new ObservableCollection<ClauseReferenceViewModel>(assessmentClause.References
                .Select(y =>
                {
                    var model = new ClauseReferenceViewModel();
                    model.Title = y.ReferenceName;
                    // A reference without a local file gets an empty Url; otherwise its relative
                    // name is combined with the documents storage folder.
                    model.Url = string.IsNullOrEmpty(y.LocalReference) ? string.Empty : Path.Combine(documentStoragePath, y.LocalReference);
                    return model;
                })
                .ToList()) : new ObservableCollection<ClauseReferenceViewModel>();
            return clauseViewModel;
        }

        /// <summary>
        /// Only acts when a clause id is recorded. Every item is cast to ClauseViewModel, ids are
        /// compared ignoring case, and the first match is centred without animation.
        /// </summary>
        private void ScrollToSelectedItem(ListView clauseListView)
        {
            if (!string.IsNullOrEmpty(SelectedAssessmentClauseId))
            {
                foreach (var item in clauseListView.ItemsSource)
                {
                    var clause = (ClauseViewModel)item;
                    if (clause.Id.Equals(SelectedAssessmentClauseId, StringComparison.OrdinalIgnoreCase))
                    {
                        clauseListView.ScrollTo(clause, ScrollToPosition.Center, false);
                        break;
                    }
                }
            }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            // The command can run only while the base view model reports it is not busy.
            get { return _refreshCommand ?? new Command(() => ExecuteRefreshCommand(), () => CanExecuteRefreshCommand()); }
        }

        public bool CanExecuteRefreshCommand()
        {
            return IsNotBusy;
        }

        /// <summary>
        /// Clearing the selected id means a later Refresh call reloads the full list rather than a
        /// single row.
        /// </summary>
        public void ExecuteRefreshCommand()
        {
            // The load runs synchronously between the two IsRefreshing assignments, so the refresh
            // indicator is reset as soon as the reload returns.
            IsRefreshing = true;
            SelectedAssessmentClauseId = null;
            LoadClauses();
            IsRefreshing = false;
        }

        public ICommand YesCommand
        {
            get
            {
                return new Command((sender) =>
                {
                    YesSelected(sender);
                });
            }
        }

        private void YesSelected(object sender)
        {
            ClauseViewModel clause = sender as ClauseViewModel;

            // Tapping the answer that is already selected does nothing, so no repeat writes reach
            // the store.
            if (clause.AuditActionYes != 1)
            {
                int auditAction = (int)AuditActionOption.Yes;
                clause.MandatoryFinding = false;
                _assessmentClauseComponent.UpdateAssessmentClauseAuditAction(clause.Id, auditAction);
                // The sampling status is updated after the clause write, so it reflects the new
                // answer.
                _assessmentSamplingComponent.UpdateSamplingStatus(_assessmentSamplingId);

                UpdateAuditAction(clause, auditAction);
            }
        }

        public ICommand NoCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await NoSelected(sender);
                });
            }
        }

        private async Task NoSelected(object sender)
        {
            ClauseViewModel clause = sender as ClauseViewModel;

            if (clause.AuditActionNo != 1)
            {
                // With empty Findings the action is NoWithoutFindings, which UpdateAuditAction
                // maps to Pending; with text already present it is plain No and becomes Completed.
                int auditAction = (string.IsNullOrEmpty(clause.Findings)) ? (int)AuditActionOption.NoWithoutFindings : (int)AuditActionOption.No;
                _assessmentClauseComponent.UpdateAssessmentClauseAuditAction(clause.Id, auditAction);

                // Set before the redirect, so the findings popup is opened with the finding marked
                // as mandatory.
                clause.MandatoryFinding = true;

                // When there are no findings yet, the popup is opened and the sampling status is
                // not updated here; otherwise the status is updated directly.
                if (string.IsNullOrEmpty(clause.Findings))
                {
                    await FindingRedirect(clause);
                }
                else
                {
                    _assessmentSamplingComponent.UpdateSamplingStatus(_assessmentSamplingId);
                }

                // The row flags are updated only after the popup push has been awaited.
                UpdateAuditAction(clause, auditAction);
            }
        }

        public ICommand NACommand
        {
            get
            {
                return new Command((sender) =>
                {
                    NASelected(sender);
                });
            }
        }

        private void NASelected(object sender)
        {
            ClauseViewModel clause = sender as ClauseViewModel;

            if (clause.AuditActionNotAvailable != 1)
            {
                int auditAction = (int)AuditActionOption.NotAvailable;
                clause.MandatoryFinding = false;
                _assessmentClauseComponent.UpdateAssessmentClauseAuditAction(clause.Id, auditAction);
                _assessmentSamplingComponent.UpdateSamplingStatus(_assessmentSamplingId);

                UpdateAuditAction(clause, auditAction);
            }
        }

        public ICommand FindingsCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await FindingRedirect(sender);
                });
            }
        }

        /// <summary>
        /// Recording the clause id lets Refresh update only this row later. The popup gets this
        /// view model, and its binding context gets the clause id, sampling id, current findings
        /// and mandatory flag.
        /// </summary>
        private async Task FindingRedirect(object sender)
        {
            var clause = sender as ClauseViewModel;
            SelectedAssessmentClauseId = clause.Id;

            UpdateFindings updateFinding = new UpdateFindings(this)
            {
                BindingContext = new FindingsViewModel(clause.Id, _assessmentSamplingId, clause.Findings, clause.MandatoryFinding)
            };
            await App.MasterDetail.Detail.Navigation.PushPopupAsync(updateFinding);
        }

        public ICommand ViewImageCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await ClauseImageViewerRedirect(sender);
                });
            }
        }

        private async Task ClauseImageViewerRedirect(object sender)
        {
            var clause = sender as ClauseViewModel;
            SelectedAssessmentClauseId = clause.Id;
            var viewModel = new ClauseImageViewerViewModel(clause.Id);
            // The detail page is cast to NavigationPage for a normal push; the viewer gets the
            // current page title and this view model.
            await (App.MasterDetail.Detail as NavigationPage).PushAsync(new ClauseImageViewer(PageTitle, this) { BindingContext = viewModel });
        }

        /// <summary>
        /// With no recorded id the whole list is rebuilt. Otherwise one clause is read by id and
        /// copied onto each existing row whose id matches it, ignoring case, so the collection and
        /// its other rows stay as they are.
        /// </summary>
        public void Refresh()
        {
            if (string.IsNullOrEmpty(SelectedAssessmentClauseId))
            {
                LoadClauses();
            }
            else
            {
                var assessmentClause = _assessmentClauseComponent.GetAssessmentClauseByClauseId(SelectedAssessmentClauseId);
                var documentStoragePath = FileHelper.GetFileStoragePath(FileStoragePath.Documents);
                AssessmentClauses.ForEach(x =>
                    {
                        if (x.Id.Equals(assessmentClause.Id, StringComparison.OrdinalIgnoreCase))
                        {
                            ConvertToModelSingle(documentStoragePath, assessmentClause, x);
                        }
                    });
            }
        }

        /// <summary>
        /// Keeps exactly one of the Yes/No/NotAvailable flags at 1 so the row shows a single
        /// choice. Status is Pending only for No while a finding is still required; every other
        /// action gives Completed.
        /// </summary>
        private void UpdateAuditAction(ClauseViewModel clause, int auditAction)
        {
            // Any value outside the four handled options throws InvalidOperationException.
            switch (auditAction)
            {
                case (int)AuditActionOption.Yes:
                    clause.AuditActionYes = 1;
                    clause.AuditActionNo = 0;
                    clause.AuditActionNotAvailable = 0;
                    clause.Status = (int)AssessmentClauseStatus.Completed;
                    break;
                case (int)AuditActionOption.No:
                    clause.AuditActionYes = 0;
                    clause.AuditActionNo = 1;
                    clause.AuditActionNotAvailable = 0;
                    clause.Status = (int)AssessmentClauseStatus.Completed;
                    break;
                case (int)AuditActionOption.NoWithoutFindings:
                    clause.AuditActionYes = 0;
                    clause.AuditActionNo = 1;
                    clause.AuditActionNotAvailable = 0;
                    clause.Status = (int)AssessmentClauseStatus.Pending;
                    break;
                case (int)AuditActionOption.NotAvailable:
                    clause.AuditActionYes = 0;
                    clause.AuditActionNo = 0;
                    clause.AuditActionNotAvailable = 1;
                    clause.Status = (int)AssessmentClauseStatus.Completed;
                    break;
                default:
                    throw new InvalidOperationException("Invalid value inserted.");
            }
        }

        /// <summary>
        /// Wraps each reference in an anchor tag whose link embeds the reference URL in a document
        /// viewer address and whose text is the reference name, then joins the anchors with ", ".
        /// </summary>
        private string ConvertAssessmentClauseReference(IList<AssessmentClauseReference> list)
        {
            string references = string.Empty;
            var strList = new List<string>();
            foreach (var item in list)
            {
                strList.Add(string.Format("<a href='http://docs.google.com/gview?embedded=true&url={0}'>{1}</a>", item.ReferenceUrl, item.ReferenceName));
            }
            // An empty list leaves the result as an empty string.
            if (strList.Count() > 0)
            {
                references = string.Join(", ", strList);
            }
            return references;
        }
    }
}
