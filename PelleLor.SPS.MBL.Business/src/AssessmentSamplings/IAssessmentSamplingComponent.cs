namespace PelleLor.SPS.MBL.Business.AssessmentSamplings
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using PelleLor.SPS.MBL.XamarinFramework.Helpers;

    /// <summary>
    /// Interface IAssessmentSamplingComponent
    /// </summary>
    public interface IAssessmentSamplingComponent
    {
        /// <summary>
        /// Gets the assessment sampling by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AssessmentSampling.</returns>
        AssessmentSampling GetAssessmentSamplingById(string id);

        /// <summary>
        /// Gets the paged samplings.
        /// </summary>
        /// <param name="currentPage">The current page.</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="aCriteriaId">The assessment criteria identifier.</param>
        /// <returns>PagingHelper&lt;AssessmentSampling&gt;.</returns>
        PagingHelper<AssessmentSampling> GetPagedSamplings(int currentPage, int pageSize, string aCriteriaId);

        /// <summary>
        /// Updates the sampling title.
        /// </summary>
        /// <param name="aSamplingId">The assessment sampling identifier.</param>
        /// <param name="aSamplingTitle">The assessment sampling title.</param>
        void UpdateSamplingTitle(string aSamplingId, string aSamplingTitle);

        /// <summary>
        /// Adds the sampling.
        /// </summary>
        /// <param name="aCriteriaId">The assessment criteria identifier.</param>
        /// <param name="aSamplingTitle">The assessment sampling title.</param>
        void AddSampling(string aCriteriaId, string aSamplingTitle);

        /// <summary>
        /// Deletes the sampling.
        /// </summary>
        /// <param name="aSamplingId">The a sampling identifier.</param>
        /// <param name="aCriteriaId">The a criteria identifier.</param>
        void DeleteSampling(string aSamplingId, string aCriteriaId);

        /// <summary>
        /// Updates the sampling status.
        /// </summary>
        /// <param name="samplingId">The sampling identifier.</param>
        void UpdateSamplingStatus(string samplingId);

        /// <summary>
        /// Gets the assessment sampling by criteria.
        /// </summary>
        /// <param name="criteriaId">The criteria identifier.</param>
        /// <returns>List&lt;AssessmentSampling&gt;.</returns>
        System.Collections.Generic.List<AssessmentSampling> GetAssessmentSamplingByCriteria(string criteriaId);
    }
}
