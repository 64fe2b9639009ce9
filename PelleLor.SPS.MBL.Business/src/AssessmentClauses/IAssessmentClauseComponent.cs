namespace PelleLor.SPS.MBL.Business.AssessmentClauses
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IAssessmentClauseComponent
    /// </summary>
    public interface IAssessmentClauseComponent
    {
        /// <summary>
        /// Updates the finding by assessment clause identifier.
        /// </summary>
        /// <param name="assessmentClause_Id">The assessment clause identifier.</param>
        /// <param name="finding">The finding.</param>
        void UpdateFindingByAssessmentClauseId(string assessmentClause_Id, string finding);

        /// <summary>
        /// Gets the assessment clause by sampling identifier.
        /// </summary>
        /// <param name="samplingId">The sampling identifier.</param>
        /// <returns>List&lt;AssessmentClause&gt;.</returns>
        List<AssessmentClause> GetAssessmentClauseBySamplingId(string samplingId);

        /// <summary>
        /// Gets the assessment clause by clause identifier.
        /// </summary>
        /// <param name="clauseId">The clause identifier.</param>
        /// <returns>AssessmentClause.</returns>
        AssessmentClause GetAssessmentClauseByClauseId(string clauseId);

        /// <summary>
        /// Updates the assessment clause audit action.
        /// </summary>
        /// <param name="assessmentClauseId">The assessment clause identifier.</param>
        /// <param name="auditAction">The audit action.</param>
        void UpdateAssessmentClauseAuditAction(string assessmentClauseId, int auditAction);
    }
}
