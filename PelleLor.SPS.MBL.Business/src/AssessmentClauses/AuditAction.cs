/*
 * Turns a numeric audit answer for one assessment clause into three scores and a status. Create
 * builds an instance with all scores at zero, then Validate checks the id, sets one score to 1 and
 * picks the status. After Create returns, the object only exposes getters. An empty id or an
 * unknown answer makes Create throw instead of returning an instance.
 */
using System;

using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.Business.AssessmentClauses
{
    public class AuditAction
    {
        private float _auditActionYes;
        private float _auditActionNo;
        private float _auditActionNotAvailable;
        private string _assessmentClauseId;
        /// <summary>
        /// Every branch of Validate that does not throw assigns this.
        /// </summary>
        private AssessmentClauseStatus _status;

        public float AuditActionYes { get { return _auditActionYes; } }

        public float AuditActionNo { get { return _auditActionNo; } }

        public float AuditActionNotAvailable { get { return _auditActionNotAvailable; } }

        public string AssessmentClauseId { get { return _assessmentClauseId; } }

        public AssessmentClauseStatus Status { get { return _status; } }

        /// <summary>
        /// Being private, this forces construction through Create, so no instance is handed out
        /// before Validate has run.
        /// </summary>
        private AuditAction(string assessmentClauseId)
        {
            _assessmentClauseId = assessmentClauseId;
            _auditActionYes = 0;
            _auditActionNo = 0;
            _auditActionNotAvailable = 0;
        }

        public static AuditAction Create(string assessmentClauseId, int auditAction)
        {
            AuditAction instance = new AuditAction(assessmentClauseId);

            instance.Validate(auditAction);

            return instance;
        }

        private void Validate(int auditAction)
        {
            // The id check runs before the answer is read, so an empty id fails even when the
            // answer is valid.
            if (_assessmentClauseId == String.Empty)
            {
                throw new ArgumentNullException("assessmentClauseId", "assessmentClauseId must not be empty");
            }
            // For example, Yes gives scores 1, 0, 0 and Completed, and NotAvailable gives 0, 0, 1.
            // Any other integer reaches default.
            switch (auditAction)
            {
                case (int)AuditActionOption.Yes:
                    _auditActionYes = 1;
                    _status = AssessmentClauseStatus.Completed;
                    break;
                case (int)AuditActionOption.No:
                    _auditActionNo = 1;
                    _status = AssessmentClauseStatus.Completed;
                    break;
                // Scores the same as a plain no, but marks the clause Pending instead of
                // Completed.
                case (int)AuditActionOption.NoWithoutFindings:
                    _auditActionNo = 1;
                    _status = AssessmentClauseStatus.Pending;
                    break;
                case (int)AuditActionOption.NotAvailable:
                    _auditActionNotAvailable = 1;
                    _status = AssessmentClauseStatus.Completed;
                    break;
                default:
                    throw new InvalidOperationException("Invalid value inserted.");
            }
        }

    }
}
