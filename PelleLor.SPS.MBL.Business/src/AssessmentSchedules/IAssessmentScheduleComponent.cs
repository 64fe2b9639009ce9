namespace PelleLor.SPS.MBL.Business.AssessmentSchedules
{
    using PelleLor.SPS.MBL.Repository.Entities;

    /// <summary>
    /// Interface IAssessmentScheduleComponent
    /// </summary>
    public interface IAssessmentScheduleComponent
    {
        /// <summary>
        /// Updates the assessment schedule.
        /// </summary>
        /// <param name="assessmentSchedule">The assessment schedule.</param>
        void UpdateAssessmentSchedule(AssessmentSchedule assessmentSchedule);

        /// <summary>
        /// Gets the assessment schedule by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>AssessmentSchedule.</returns>
        AssessmentSchedule GetAssessmentScheduleById(string id);
    }
}
