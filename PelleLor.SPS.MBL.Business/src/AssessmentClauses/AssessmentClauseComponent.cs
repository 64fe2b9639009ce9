/*
 * Reads assessment clauses from the unit of work's repository and saves changes to their audit
 * action, status and findings. Reads match ids ignoring case and attach images, visual inspections
 * and references to each clause through LoadClauseDetails. Writes look the clause up through
 * FindClause inside a DbTransaction block and end with Commit. Images come from an image component
 * built on the same unit of work, so both read from one repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelleLor.SPS.MBL.Business.AssessmentClauseImages;
using PelleLor.SPS.MBL.Repository.Entities;
using PelleLor.SPS.MBL.Repository.UnitOfWork;
using PelleLor.SPS.MBL.XamarinFramework.Enums;
using PelleLor.SPS.MBL.XamarinFramework.Exceptions;

namespace PelleLor.SPS.MBL.Business.AssessmentClauses
{
    public class AssessmentClauseComponent : IAssessmentClauseComponent
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IAssessmentClauseImageComponent _assessmentClauseImageComponent;

        public AssessmentClauseComponent(IUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            _assessmentClauseImageComponent = new AssessmentClauseImageComponent(unitOfWork);
        }

        public List<AssessmentClause> GetAssessmentClauseBySamplingId(string samplingId)
        {
            var assessmentClauses = _unitOfWork.Repository.Get<AssessmentClause>(x => x.AssessmentSampling_Id.Equals(samplingId, StringComparison.OrdinalIgnoreCase));
            // Each clause found costs three more lookups for its details, so a sampling with 4
            // clauses makes 12 lookups after the first query.
            assessmentClauses.ForEach(LoadClauseDetails);

            return assessmentClauses;
        }

        /// <summary>
        /// Callers pass the assessment clause's own Id, not the maintenance Clause_Id.
        /// </summary>
        public AssessmentClause GetAssessmentClauseByClauseId(string clauseId)
        {
            var assessmentClause = _unitOfWork.Repository.FindBy<AssessmentClause>(x => x.Id.Equals(clauseId, StringComparison.OrdinalIgnoreCase));
            // Details are loaded only for a found clause, so an unknown id returns null; the
            // update methods throw instead, through FindClause.
            if (assessmentClause != null) LoadClauseDetails(assessmentClause);

            return assessmentClause;
        }

        public void UpdateAssessmentClauseAuditAction(string assessmentClauseId, int auditAction)
        {
            // Built before the transaction block, so a failure here never reaches the transaction;
            // its three flags and its status are then copied onto the clause together.
            var action = AuditAction.Create(assessmentClauseId, auditAction);

            // If FindClause throws, Commit is skipped and the transaction is disposed on leaving
            // the block.
            using (_unitOfWork.DbTransaction)
            {
                var assessmentClause = FindClause(assessmentClauseId);
                assessmentClause.AuditActionYes = action.AuditActionYes;
                assessmentClause.AuditActionNo = action.AuditActionNo;
                assessmentClause.AuditActionNotAvailable = action.AuditActionNotAvailable;
                assessmentClause.Status = (int)action.Status;
                _unitOfWork.Commit();
            }
        }

        /// <summary>
        /// A No clause is complete once it has findings (audit action 2) and waits for them without
        /// (audit action 3).
        /// </summary>
        public void UpdateFindingByAssessmentClauseId(string assessmentClause_Id, string finding)
        {
            using (_unitOfWork.DbTransaction)
            {
                var assessmentClause = FindClause(assessmentClause_Id);
                assessmentClause.Findings = finding;
                // Status is recomputed only when the clause's No flag is 1; for any other answer
                // the finding is saved and the status is left as it was.
                if (assessmentClause.AuditActionNo == 1)
                {
                    // A null or empty finding picks NoWithoutFindings and any other text picks No,
                    // so clearing the findings of a No clause moves its status to the one
                    // AuditAction gives NoWithoutFindings.
                    assessmentClause.Status = (int)AuditAction.Create(assessmentClause.Id, string.IsNullOrEmpty(finding) ? (int)AuditActionOption.NoWithoutFindings : (int)AuditActionOption.No).Status;
                }
                _unitOfWork.Commit();
            }
        }

        private AssessmentClause FindClause(string id)
        {
            // Null and empty ids both throw ArgumentNullException, before any lookup.
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException("id", "id must not be empty."); }

            var assessmentClause = _unitOfWork.Repository.FindBy<AssessmentClause>(x => x.Id.Equals(id, StringComparison.OrdinalIgnoreCase));
            // The update methods rely on this exception: they never receive null, so they set
            // fields without checking.
            if (assessmentClause == null) { throw new RecordNotFoundException(string.Format("Assessment clause with id {0} is not found.", id)); }

            return assessmentClause;
        }

        /// <summary>
        /// Images leave out the deleted ones, as the image viewer does; the three lists are never null.
        /// </summary>
        private void LoadClauseDetails(AssessmentClause assessmentClause)
        {
            // ToList puts the image component's result into a new list that the clause holds.
            assessmentClause.AssessmentClauseImage = _assessmentClauseImageComponent.GetAssessmentClauseImage(assessmentClause.Id).ToList();
            assessmentClause.VisualInspections = _unitOfWork.Repository.Get<AssessmentClauseVisualInspection>(x => x.AssessmentClause_id.Equals(assessmentClause.Id, StringComparison.OrdinalIgnoreCase));
            assessmentClause.References = _unitOfWork.Repository.Get<AssessmentClauseReference>(x => x.AssessmentClause_id.Equals(assessmentClause.Id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
