namespace PelleLor.SPS.MBL.Business.AssessmentClauseImages
{
    using PelleLor.SPS.MBL.Repository.Entities;
    using System.Collections.Generic;

    /// <summary>
    /// Interface IAssessmentClauseImageComponent
    /// </summary>
    public interface IAssessmentClauseImageComponent
    {
        /// <summary>
        /// Uploads the assessment clause image.
        /// </summary>
        /// <param name="assessmentClauseImage">The assessment clause image.</param>
        /// <returns>System.String.</returns>
        string UploadAssessmentClauseImage(AssessmentClauseImage assessmentClauseImage);

        /// <summary>
        /// Deletes the assessment clause image.
        /// </summary>
        /// <param name="assessmentClauseImage_Id">The assessment clause image id.</param>
        /// <returns>System.Boolean.</returns>
        bool DeleteAssessmentClauseImage(string assessmentClauseImage_Id);

        /// <summary>
        /// Gets the assessment clause image.
        /// </summary>
        /// <param name="assessmentClause_Id">The assessment clause id.</param>
        /// <returns>IEnumerable&lt;AssessmentClauseImage&gt;.</returns>
        IEnumerable<AssessmentClauseImage> GetAssessmentClauseImage(string assessmentClause_Id);
    }
}
