/*
 * Plan status codes 1 to 12. The first ten match Workflow.StepName texts, while PendingUpload and
 * Removed exist only here.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AssessmentPlanStatus
    {
        Draft = 1,
        PendingAssessment = 2,
        PendingCompilation = 3,
        PendingHeadOfPerformance = 4,
        PendingSHEDirector = 5,
        PendingAmendment = 6,
        Completed = 7,
        Cancelled = 8,
        Error = 9,
        PendingCompilationAmendment = 10,
        PendingUpload = 11,
        Removed = 12
    }
}
