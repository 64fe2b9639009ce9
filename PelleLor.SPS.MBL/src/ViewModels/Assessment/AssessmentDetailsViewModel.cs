/*
 * Loads one assessment plan and its schedule through the business components, copies their fields
 * into bindable properties for an edit screen, and writes the edited values back on save. The
 * constructor builds the four components from App.UnitOfWork and loads at once. Drop-down lists
 * are filled before the two ConvertToModel calls. Observer choice runs through a picker page
 * pushed onto the master-detail navigation stack, and Refresh later copies that choice into the
 * Selected flags of TORTELIOLst. SaveAssessmentDetails checks the annotated properties, copies the
 * reading, type, percentage, observers and PDP representatives back onto the held plan and
 * schedule, and sends the schedule to UpdateAssessmentSchedule.
 */
using PelleLor.SPS.MBL.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Controls;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra;
using PelleLor.SPS.MBL.XamarinFramework.Entities.Extra.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PelleLor.SPS.MBL.Business.AssessmentPlans;
using PelleLor.SPS.MBL.Business.AssessmentSchedules;
using PelleLor.SPS.MBL.Business.EmailNotifiers;
using PelleLor.SPS.MBL.Business.MaintenanceLists;
using PelleLor.SPS.MBL.XamarinFramework.Validations;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.Repository.Entities.Maintenance;

namespace PelleLor.SPS.MBL.ViewModels.Assessment
{
    public class AssessmentDetailsViewModel : ValidatableBase
    {
        #region Constructors

        /// <summary>
        /// Loading runs synchronously here, so the properties are filled before the view binds.
        /// This constructor does not set AssessmentPlanId or AssessmentScheduleId.
        /// </summary>
        public AssessmentDetailsViewModel(string assessmentPlanId, string assessmentScheduleId)
        {
            this._assessmentPlanComponent = new AssessmentPlanComponent(App.UnitOfWork);
            this._assessmentScheduleComponent = new AssessmentScheduleComponent(App.UnitOfWork);
            this._emailNotifierComponent = new EmailNotifierComponent(App.UnitOfWork);
            this._maintenanceListComponent = new MaintenanceListComponent(App.UnitOfWork);

            this.LoadAssessment(assessmentPlanId, assessmentScheduleId);
        }

        #endregion

        #region Fields

        private readonly IAssessmentPlanComponent _assessmentPlanComponent;
        private readonly IAssessmentScheduleComponent _assessmentScheduleComponent;
        private readonly IEmailNotifierComponent _emailNotifierComponent;
        private readonly IMaintenanceListComponent _maintenanceListComponent;

        /// <summary>
        /// Kept after loading so that save modifies and resends the same instances instead of
        /// building new ones.
        /// </summary>
        private AssessmentPlan _assessmentPlan;
        private AssessmentSchedule _assessmentSchedule;

        private string _auditors;
        private string _observedBy;
        private string _pdpRepresentatives;
        private decimal _physicalWorkPercentage;
        private string _tssReading;

        /// <summary>
        /// Index into TSSReadingType. Its setter also rewrites SelectedTSSReadingType.
        /// </summary>
        private int _selectedTSSReadingTypeIndex;
        #endregion

        #region Private Method

        /// <summary>
        /// Neither lookup is null-checked here, and ConvertToModel reads fields from both results.
        /// </summary>
        private void LoadAssessment(string assessmentPlanId, string assessmentScheduleId)
        {
            this._assessmentPlan = this._assessmentPlanComponent.GetAssessmentPlanById(assessmentPlanId);
            this._assessmentSchedule = this._assessmentScheduleComponent.GetAssessmentScheduleById(assessmentScheduleId);
            // Must run before both ConvertToModel calls, because they read TSSReadingType and
            // TORTELIOLst to restore the saved selections.
            this.InitializeDDL();
            this.ConvertToModel(this._assessmentPlan);
            this.ConvertToModel(this._assessmentSchedule);
        }
        private void InitializeDDL()
        {
            // Either of these two lookups may return null. The matching list property is then left
            // null, and ConvertToModel(AssessmentSchedule) skips restoring observers.
            var tortelioLst = this._emailNotifierComponent.GetTORTELIOObserverNotifier();
            var pdpRepLst = this._maintenanceListComponent.GetAllUsers();
            // Materialized as a List so that IndexOf can find the saved entry and the index setter
            // can look entries up by position.
            this.TSSReadingType = this._maintenanceListComponent.GetTSSReadingTypeDDL().ToList();
            if (tortelioLst != null)
                this.TORTELIOLst = tortelioLst.Select(x => new DropDownListItem() { Text = x.Name, Value = x.Id }).OrderBy(x => x.Text).ToList();
            if (pdpRepLst != null)
                this.PDPRepLst = pdpRepLst.Select(x => new DropDownListItem() { Text = x.FullName, Value = x.Id }).OrderBy(x => x.Text).ToList();
        }

        private void ConvertToModel(AssessmentPlan assessmentPlan)
        {
            this.InternalReferenceNo = assessmentPlan.InternalReferenceNo;
            this.DateFrom = assessmentPlan.DateFrom.DateTime;
            this.DateTo = assessmentPlan.DateTo.DateTime;
            // Stays empty when the plan has no due date.
            this.ReportSubmissionDueDate = assessmentPlan.ReportSubmissionDueDate?.DateTime;
            // Example: code "WP1" and title "Roads" give "WP1 - Roads". A null part is formatted
            // as empty text.
            this.WorkPackage = string.Format("{0} - {1}", assessmentPlan.WorkPackageCode, assessmentPlan.WorkPackageTitle);
            // Replace is called on LeadAuditorString, so it must be non-null.
            var leadAuditor = assessmentPlan.LeadAuditorString.Replace(string.Format(" ({0})", "Lead"), string.Empty);
            // Auditor list, lead last. Example: AuditorString "A, B (Lead), C", LeadAuditorString
            // "B (Lead)" gives lead "B", and dropping the names "B" and "B (Lead)" leaves "A, C",
            // so the result is "A, C, B (Lead)". Empty names are dropped too.
            var auditors = string.Join(", ", assessmentPlan.AuditorString.Split(',').Select(x => x.Trim())
                .Where(x => x.Length > 0 && x != leadAuditor && x != assessmentPlan.LeadAuditorString).Concat(new[] { assessmentPlan.LeadAuditorString }));
            this.Auditors = auditors;
            // The day is fixed at 1 so the value stands for the whole month. A stored month
            // outside 1 to 12 makes the DateTime constructor throw ArgumentOutOfRangeException.
            this.AssessmentMonth = new DateTime(assessmentPlan.AssessmentYear, assessmentPlan.AssessmentMonth, 1);
            // Held as decimal for the Range(0, 100) check. Save casts it back to float.
            this.PhysicalWorkPercentage = Convert.ToDecimal(assessmentPlan.PhysicalWorkPercentage);
            // A missing reading shows as "0" rather than empty, so the Required and number checks
            // pass on save unless the user clears the field.
            this.TSSReading = assessmentPlan.TSSReading.HasValue == true ? assessmentPlan.TSSReading.Value.ToString() : "0";
            this.SelectedTSSReadingType = assessmentPlan.TSSReadingType;
            // If no entry's Value equals the saved type, the index keeps its earlier value (0 on
            // first load) while SelectedTSSReadingType keeps the saved value. When an entry
            // matches, the index setter writes that same value back.
            var matchingTypes = this.TSSReadingType.Where(x => x.Value == this.SelectedTSSReadingType);
            if (matchingTypes.Count() > 0)
                this.SelectedTSSReadingTypeIndex = this.TSSReadingType.IndexOf(matchingTypes.FirstOrDefault());
        }

        private void ConvertToModel(AssessmentSchedule assessmentSchedule)
        {
            // Marks each notifier Selected when the schedule's Observers contain its id, compared
            // without regard to case. ObservedBy is not set here, so it stays null until Refresh
            // runs.
            if (this.TORTELIOLst != null)
                this.TORTELIOLst.ForEach(x => x.Selected = assessmentSchedule.Observers.Any(y => y.EmailNotifier_Id.Equals(x.Value, StringComparison.OrdinalIgnoreCase)));
            this.PDPRepresentatives = assessmentSchedule.PDPRepresentatives;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This class never assigns these two.
        /// </summary>
        public string AssessmentPlanId { get; set; }
        public string AssessmentScheduleId { get; set; }

        public string InternalReferenceNo { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public DateTime AssessmentMonth { get; set; }

        public DateTime? ReportSubmissionDueDate { get; set; }

        public string WorkPackage { get; set; }
        /// <summary>
        /// Not assigned in this class. WorkPackage holds the combined code and title text.
        /// </summary>
        public string WorkPackageId { get; set; }

        public string Auditors
        {
            get { return this._auditors; }
            set { this.SetProperty(ref this._auditors, value); }
        }

        public string ObservedBy
        {
            get { return this._observedBy; }
            // Raises a change notification on every set, even when the new value is equal to the
            // old one.
            set { this._observedBy = value; this.OnPropertyChanged(); }
        }

        public string PDPRepresentatives
        {
            get { return this._pdpRepresentatives; }
            set { this._pdpRepresentatives = value; this.OnPropertyChanged(); }
        }

        /// <summary>
        /// Range(0, 100) accepts both bounds. Required can never fail here, because a non-nullable
        /// decimal always has a value.
        /// </summary>
        [Range(0, 100), Required, Display(Name = "Physical Work Percentage")]
        public decimal PhysicalWorkPercentage
        {
            get { return this._physicalWorkPercentage; }
            set { this.SetProperty(ref this._physicalWorkPercentage, value); }
        }

        /// <summary>
        /// The pattern accepts digits with an optional fraction after a dot, such as "12" or
        /// "12.5". Values like "-1", ".5", "1,5" and "1e3" fail.
        /// </summary>
        [Required, RegularExpression(@"^\d+(\.\d+)?$", ErrorMessage = "TSS Reading must be a number."), Display(Name = "TSS Reading")]
        public string TSSReading
        {
            get { return this._tssReading; }
            set { this.SetProperty(ref this._tssReading, value); }
        }

        /// <summary>
        /// Plain auto-property with no change notification. It is written at load time and by the
        /// index setter.
        /// </summary>
        public string SelectedTSSReadingType { get; set; }
        
        public int SelectedTSSReadingTypeIndex
        {
            get { return this._selectedTSSReadingTypeIndex; }
            // An index outside TSSReadingType throws ArgumentOutOfRangeException from the list
            // indexer. The field is assigned first, so it keeps that value.
            set
            {
                this._selectedTSSReadingTypeIndex = value;
                this.SelectedTSSReadingType = this.TSSReadingType[this._selectedTSSReadingTypeIndex].Value;
            }
        }
        
        public List<DropDownListItem> TSSReadingType { get; set; }

        public List<DropDownListItem> TORTELIOLst { get; set; }
        public List<DropDownListItem> PDPRepLst { get; set; }

        #endregion

        #region MultiSelectnew 

        /// <summary>
        /// Called after the observer picker closes. It copies the picker's selection into TORTELIOLst
        /// and rebuilds the display text, showing "-" when nothing is chosen.
        /// </summary>
        internal void Refresh()
        {
            string joinedTORTELIO;
            // ObservedBySelectedPage is null until the picker has been opened once. In that case
            // the text is rebuilt from the Selected flags already in TORTELIOLst.
            this.AssignSelectedValueFromMultiSelect(this.ObservedBySelectedPage, this.TORTELIOLst, out joinedTORTELIO);

            if (string.IsNullOrEmpty(joinedTORTELIO))
            {
                this.ObservedBy = "-";
            }
            else
            {
                this.ObservedBy = joinedTORTELIO;
            }
        }

        /// <summary>
        /// With a page, the page's selection decides the result: joined lists its Text values
        /// alphabetically, and each list item's Selected flag is reset to match. Without a page,
        /// joined comes from items already flagged. Example: a selection of "Cara" and "Ben" gives
        /// "Ben, Cara".
        /// </summary>
        private void AssignSelectedValueFromMultiSelect<T>(SelectMultipleBasePage<T> multiPage, List<T> list, out string joined)
            where T : ISelectMultiple
        {
            joined = string.Empty;
            var filteredSelected = new List<T>();
            if (multiPage != null)
            {
                filteredSelected = multiPage.GetSelection();
                joined = string.Join(", ",
                    filteredSelected.OrderBy(x => x.Text).Select(x => x.Text)
                    );
                foreach (var item in list)
                {
                    // Items are matched by Value, not by reference, so the picker's items need not
                    // be the same objects as those in list.
                    item.Selected = filteredSelected.Where(x => x.Value == item.Value).Count() > 0;
                }
            }
            else
            {
                var filteredAllSequence = list.Where(x => x.Selected);
                if (filteredAllSequence.Count() > 0)
                {
                    joined = string.Join(", ",
                        filteredAllSequence.OrderBy(x => x.Text).Select(x => x.Text)
                        );
                }
            }
        }

        /// <summary>
        /// Replaced with a new page each time ObserverCommand runs, so Refresh reads the most
        /// recent picker.
        /// </summary>
        public SelectMultipleBasePage<DropDownListItem> ObservedBySelectedPage { get; set; }

        /// <summary>
        /// The getter builds a new Command on every read.
        /// </summary>
        public ICommand ObserverCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await SelectMultiObserver(sender);
                });
            }
        }

        private async Task SelectMultiObserver(object sender)
        {
            this.ObservedBySelectedPage = new SelectMultipleBasePage<DropDownListItem>(this.TORTELIOLst, "Please select Observed By (TORTELIO)");
            // App.MasterDetail.Detail must be a NavigationPage. For any other page the as-cast
            // yields null and this call throws NullReferenceException.
            await (App.MasterDetail.Detail as NavigationPage).PushAsync(this.ObservedBySelectedPage);
        }

        public SelectMultipleBasePage<DropDownListItem> PDPRepSelectedPage { get; set; }

        public ICommand PDPRepresentativeCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await SelectMultiPDPRep(sender);
                });
            }
        }

        /// <summary>
        /// Same flow as the observer picker, using PDPRepLst and its own page property.
        /// </summary>
        private async Task SelectMultiPDPRep(object sender)
        {
            this.PDPRepSelectedPage = new SelectMultipleBasePage<DropDownListItem>(this.PDPRepLst, "Please select PDP Representative(s)");
            await (App.MasterDetail.Detail as NavigationPage).PushAsync(this.PDPRepSelectedPage);
        }

        #endregion


        public ICommand SaveCommand
        {
            get
            {
                return new Command(async (sender) =>
                {
                    await this.SaveAssessmentDetails(sender);
                });
            }
        }

        /// <summary>
        /// Does nothing when validation fails. The plan is not passed to its own component; it
        /// travels to UpdateAssessmentSchedule as the schedule's AssessmentPlan.
        /// </summary>
        public async Task SaveAssessmentDetails(object sender)
        {
            if (this.ValidateProperties())
            {
                // The loading dialog is disposed when this block ends, before the success alert.
                // An exception from the update leaves the block and skips the alert.
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Saving..."))
                {
                    // Parses with the current culture; ValidateProperties has checked it is a number.
                    this._assessmentPlan.TSSReading = float.Parse(this.TSSReading);
                    this._assessmentPlan.TSSReadingType = this.SelectedTSSReadingType;
                    // The cast rounds to float precision, so 33.333333333m is stored as about
                    // 33.33333.
                    this._assessmentPlan.PhysicalWorkPercentage = (float)this.PhysicalWorkPercentage;

                    // The observer list sent on save comes from the Selected flags, not from the
                    // ObservedBy text; with no notifier list none is sent.
                    this._assessmentSchedule.ListObserverGuid = this.TORTELIOLst?.Where(x => x.Selected).Select(x => x.Value).ToList();
                    this._assessmentSchedule.PDPRepresentatives = this.PDPRepresentatives;
                    this._assessmentSchedule.AssessmentPlan = this._assessmentPlan;
                    this._assessmentScheduleComponent.UpdateAssessmentSchedule(this._assessmentSchedule);
                }
                await DialogBox.AlertAsync("Success", "Assessment details have been successfully updated.");
            }
        }
    }
}
