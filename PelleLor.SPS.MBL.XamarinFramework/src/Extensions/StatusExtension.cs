/*
 * Turns the int status codes stored on plans, criteria, locations, samplings and clauses into
 * display texts. Each method casts the int to its enum and switches on it. The location, sampling
 * and clause methods share one switch over AssessmentLocationStatus. Most texts come from
 * ConstantHelper: plan steps from Workflow.StepName and the rest from Workflow.Status.
 */
using PelleLor.SPS.MBL.XamarinFramework.Constants;
using PelleLor.SPS.MBL.XamarinFramework.Enums;

namespace PelleLor.SPS.MBL.XamarinFramework.Extensions
{
    /// <summary>
    /// Status codes as the texts the screens show; an unknown code gives an empty text.
    /// </summary>
    public static class StatusExtension
    {
        public static string GetAssessmentPlanStatus(this int status)
        {
            // Casting an int to an enum never fails in C#, so an out-of-range code reaches the
            // default branch instead of throwing.
            switch ((AssessmentPlanStatus)status)
            {
                case AssessmentPlanStatus.Draft: return ConstantHelper.Workflow.StepName.Draft;
                case AssessmentPlanStatus.PendingAssessment: return ConstantHelper.Workflow.StepName.PendingAssessment;
                case AssessmentPlanStatus.PendingCompilation: return ConstantHelper.Workflow.StepName.PendingCompilation;
                case AssessmentPlanStatus.PendingHeadOfPerformance: return ConstantHelper.Workflow.StepName.PendingHeadOfPerformance;
                case AssessmentPlanStatus.PendingSHEDirector: return ConstantHelper.Workflow.StepName.PendingSHEDirector;
                case AssessmentPlanStatus.PendingAmendment: return ConstantHelper.Workflow.StepName.PendingAmendment;
                case AssessmentPlanStatus.Completed: return ConstantHelper.Workflow.StepName.Completed;
                case AssessmentPlanStatus.Cancelled: return ConstantHelper.Workflow.StepName.Cancelled;
                case AssessmentPlanStatus.Error: return ConstantHelper.Workflow.StepName.Error;
                case AssessmentPlanStatus.PendingCompilationAmendment: return ConstantHelper.Workflow.StepName.PendingCompilationAmendment;
                // These two texts are literals, so changes to ConstantHelper's step names do not
                // reach them.
                case AssessmentPlanStatus.PendingUpload: return "Pending Upload";
                case AssessmentPlanStatus.Removed: return "Removed";
                default: return string.Empty;
            }
        }

        public static string GetAssessmentCriteriaStatus(this int status)
        {
            switch ((AssessmentCriteriaStatus)status)
            {
                // Criteria statuses use the Workflow.Status texts, not the step names that plans
                // use.
                case AssessmentCriteriaStatus.New: return ConstantHelper.Workflow.Status.New;
                case AssessmentCriteriaStatus.Completed: return ConstantHelper.Workflow.Status.Completed;
                case AssessmentCriteriaStatus.NotAssessed: return ConstantHelper.Workflow.Status.NotAssessed;
                case AssessmentCriteriaStatus.Cancelled: return ConstantHelper.Workflow.Status.Cancelled;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Sampling, location and clause statuses share GetPendingStatus, so changing its switch
        /// changes all three texts.
        /// </summary>
        public static string GetAssessmentSamplingStatus(this int status) => GetPendingStatus(status);

        public static string GetAssessmentLocationStatus(this int status) => GetPendingStatus(status);

        public static string GetAssessmentClauseStatus(this int status) => GetPendingStatus(status);

        // Locations, samplings and clauses share the codes 1 pending, 2 completed, 3 cancelled.
        private static string GetPendingStatus(int status)
        {
            // Samplings and clauses are read through the location enum, which gives the right text
            // only while their numeric codes match it.
            switch ((AssessmentLocationStatus)status)
            {
                case AssessmentLocationStatus.Pending: return ConstantHelper.Workflow.Status.Pending;
                case AssessmentLocationStatus.Completed: return ConstantHelper.Workflow.Status.Completed;
                case AssessmentLocationStatus.Cancelled: return ConstantHelper.Workflow.Status.Cancelled;
                default: return string.Empty;
            }
        }
    }
}
