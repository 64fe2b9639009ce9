/*
 * Criteria status codes 1 to 4; NotAssessed is 3, between Completed and Cancelled.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AssessmentCriteriaStatus
    {
        New = 1,
        Completed = 2,
        NotAssessed = 3,
        Cancelled = 4
    }
}
