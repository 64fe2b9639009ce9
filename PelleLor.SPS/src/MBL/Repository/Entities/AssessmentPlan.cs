/*
 * Defines an assessment plan record that Realm persists, with stored columns that are mostly plain
 * scalars. Related objects such as the work package, lead auditor and auditors are exposed through
 * [Ignored] properties that Realm does not store. Assigning one copies its ids and display text
 * into persisted string columns, so those values survive a reload while the objects themselves do
 * not. On an instance read back from Realm, those ignored properties stay null until they are
 * assigned again.
 */
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Repository.Entities.Extra;
using PelleLor.SPS.MBL.XamarinFramework.Repositories;
using Realms;
using System;

namespace PelleLor.SPS.MBL.Repository.Entities
{
    /// <summary>
    /// Keeps every member from being stripped by the linker, so properties reached only through
    /// reflection remain available.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class AssessmentPlan : RealmObject, IEntity
    {
        /// <summary>
        /// The setter copies the package's authorising list id, id, title and code into the four
        /// WorkPackage columns below.
        /// </summary>
        [Ignored]
        public WorkPackage WorkPackage
        {
            get { return _workPackage; }
            set
            {
                _workPackage = value;

                // Assigning null clears only the backing field, so the copied WorkPackage columns
                // keep their previous values.
                if (value != null)
                {
                    WorkPackage_MaintenanceListId = value.AuthWPC_Id;
                    WorkPackage_Id = value.Id;
                    WorkPackageTitle = value.Title;
                    WorkPackageCode = value.Code;
                }
            }
        }

        [PrimaryKey]
        public string Id { get; set; }

        public DateTimeOffset CreatedOn { get; set; }

        public DateTimeOffset ModifiedOn { get; set; }

        public string CreatedBy { get; set; }

        public string ModifiedBy { get; set; }

        public string WorkPackage_MaintenanceListId { get; set; }

        public string WorkPackage_Id { get; set; }

        public string WorkPackageTitle { get; set; }

        public string WorkPackageCode { get; set; }

        public string AssessmentType_Id { get; set; }

        public string AssessmentTypeTitle { get; set; }

        public string InternalReferenceNo { get; set; }

        public string AconexReferenceNo { get; set; }

        public DateTimeOffset DateFrom { get; set; }

        public DateTimeOffset DateTo { get; set; }

        public int AssessmentMonth { get; set; }

        public int AssessmentYear { get; set; }

        public DateTimeOffset? ReportSubmissionDueDate { get; set; }

        public string LeadAuditor_Id { get; set; }

        public string LeadAuditorString { get; set; }

        /// <summary>
        /// Assigning a profile with FullName "Ana Diaz" stores "Ana Diaz (Lead)" in
        /// LeadAuditorString; assigning null leaves that string unchanged.
        /// </summary>
        [Ignored]
        public UserProfile LeadAuditor
        {
            get { return _leadAuditor; }
            set
            {
                _leadAuditor = value;

                if (_leadAuditor != null)
                {
                    LeadAuditorString = _leadAuditor.FullName +
                                        string.Format(" ({0})", "Lead");
                }
            }
        }

        /// <summary>
        /// The auditor and observer id lists are not persisted and exist only on the in-memory
        /// instance.
        /// </summary>
        [Ignored]
        public List<string> ListAuditorGuid { get; set; }

        [Ignored]
        public List<string> ListObserverGuid { get; set; }

        public string Remarks { get; set; }

        public int? WorkflowProcessId { get; set; }

        public int? WorkflowTaskId { get; set; }

        public string CancellationRemarks { get; set; }

        public bool IsSuperseded { get; set; }

        public int Status { get; set; }

        public string ParentAssessmentPlanId { get; set; }

        public float? TSSReading { get; set; }

        public string TSSReadingType { get; set; }

        public float PhysicalWorkPercentage { get; set; }
        
        public string SignedReportUrl { get; set; }

        public string HeadOfPerformance_Id { get; set; }

        public string HeadOfDepartment_Id { get; set; }

        public string ProjectDirector_Id { get; set; }

        public string AuditorString { get; set; }

        /// <summary>
        /// The setter reads UserProfile.FullName from every auditor, so each entry needs a
        /// UserProfile before assignment.
        /// </summary>
        [Ignored]
        public IList<LookupPlanAuditor> Auditors
        {
            get { return _auditors; }
            set
            {
                _auditors = value;

                if (_auditors != null)
                {
                    // Names are sorted before joining, so auditors Zoe and Adam give "Adam, Zoe";
                    // an empty list gives an empty string.
                    AuditorString = string.Join(", ", 
                        _auditors.Select(x => x.UserProfile.FullName).OrderBy(x => x).ToList());
                }
            }
        }

        public string MaintenanceListInstance_Id { get; set; }
        
        [Ignored]
        public IList<TORTELIOObserver> Observers { get; set; }

        [Ignored]
        public IList<AssessmentSchedule> AssessmentSchedule { get; set; }

        /// <summary>
        /// These backing fields are not stored by Realm, so they hold values only for the lifetime
        /// of this instance.
        /// </summary>
        private WorkPackage _workPackage;
        private UserProfile _leadAuditor;
        private IList<LookupPlanAuditor> _auditors;
    }
}
