/*
 * Clause status codes, numbered from 1, so 0 matches no member.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AssessmentClauseStatus
    {
        Pending = 1,
        Completed = 2,
        Cancelled = 3
    }
}
