namespace PelleLor.SPS.MBL.Business.SyncAssessments
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    /// <summary>
    /// Interface ISyncAssessmentComponent
    /// </summary>
    public interface ISyncAssessmentComponent
    {
        /// <summary>
        /// Gets the last sync date.
        /// </summary>
        /// <returns>Nullable&lt;DateTime&gt;.</returns>
        DateTime? GetLastSyncDate();

        /// <summary>
        /// Gets the last modified date by plan identifier.
        /// </summary>
        /// <param name="planId">The plan identifier.</param>
        /// <returns>Nullable&lt;DateTime&gt;.</returns>
        DateTime? GetLastModifiedDateByPlanId(string planId);

        /// <summary>
        /// Adds the assessments.
        /// </summary>
        /// <param name="dict">The dictionary.</param>
        /// <param name="listExistingPlanId">The list existing plan identifier.</param>
        /// <returns>Task.</returns>
        Task AddAssessments(Dictionary<string, string> dict, List<string> listExistingPlanId, string userId);

        /// <summary>
        /// Replaces the assessments.
        /// </summary>
        /// <param name="dict">The dictionary.</param>
        /// <param name="planId">The plan identifier.</param>
        /// <returns>Task.</returns>
        Task ReplaceAssessments(Dictionary<string, string> dict, string planId);

        /// <summary>
        /// Removes the submitted assessment.
        /// </summary>
        /// <param name="assessmentPlanId">The assessment plan identifier.</param>
        void RemoveSubmittedAssessment(string assessmentPlanId);

        /// <summary>
        /// Updates the assessment references.
        /// </summary>
        void UpdateAssessmentReferences();
    }
}
