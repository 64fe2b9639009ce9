namespace PelleLor.SPS.MBL.Business.AssessmentCriterias
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using PelleLor.SPS.MBL.XamarinFramework.Helpers;
    using System;

    /// <summary>
    /// Interface IAssessmentCriteriaComponent
    /// </summary>
    public interface IAssessmentCriteriaComponent
    {
        /// <summary>
        /// Updates the status of the assessment criteria.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>System.Int32.</returns>
        int UpdateAssessmentCriteriaStatus(string id);

        /// <summary>
        /// Gets the criteria.
        /// </summary>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="assessmentLocationId">The assessment location identifier.</param>
        /// <returns>PagingHelper&lt;AssessmentCriteria&gt;.</returns>
        PagingHelper<AssessmentCriteria> GetPagedCriterias(int currentPage, int pageSize, string assessmentLocationId);

        /// <summary>
        /// Updates the criteria status.
        /// </summary>
        /// <param name="criteriaId">The criteria identifier.</param>
        void UpdateCriteriaStatus(string criteriaId);

        /// <summary>
        /// Gets the assessment criteria.
        /// </summary>
        /// <param name="assessmentCriteriaId">The assessment criteria identifier.</param>
        /// <returns>AssessmentCriteria.</returns>
        AssessmentCriteria GetAssessmentCriteriaId(string assessmentCriteriaId);
    }
}
