namespace PelleLor.SPS.MBL.Business.AssessmentLocations
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IAssessmentLocationComponent
    /// </summary>
    public interface IAssessmentLocationComponent
    {
        /// <summary>
        /// Creates the assessment location.
        /// </summary>
        /// <param name="assessmentLocation">The assessment location.</param>
        /// <returns>System.String.</returns>
        string CreateAssessmentLocation(AssessmentLocation assessmentLocation);

        /// <summary>
        /// Gets the assessment location by.
        /// </summary>
        /// <param name="assessmentScheduleId">The assessment schedule identifier.</param>
        /// <returns>IEnumerable&lt;AssessmentLocation&gt;.</returns>
        IEnumerable<AssessmentLocation> GetAssessmentLocationBy(string assessmentScheduleId);

        /// <summary>
        /// Gets the assessment location by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AssessmentLocation.</returns>
        AssessmentLocation GetAssessmentLocationById(string id);

        /// <summary>
        /// Updates the assessment location.
        /// </summary>
        /// <param name="assessmentLocation">The assessment location.</param>
        void UpdateAssessmentLocation(AssessmentLocation assessmentLocation);

        /// <summary>
        /// Deactivates the assessment location.
        /// </summary>
        /// <param name="id">The identifier.</param>
        void DeactivateAssessmentLocation(string id);

        /// <summary>
        /// Completes the assessment for location.
        /// </summary>
        /// <param name="id">The identifier.</param>
        void CompleteAssessmentForLocation(string id);

        /// <summary>
        /// Updates the location status.
        /// </summary>
        /// <param name="locationId">The location identifier.</param>
        void UpdateLocationStatus(string locationId);
    }
}
