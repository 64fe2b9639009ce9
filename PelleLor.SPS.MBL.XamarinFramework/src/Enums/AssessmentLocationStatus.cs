/*
 * Location status codes, with the same three values as the clause and sampling statuses.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AssessmentLocationStatus
    {
        Pending = 1,
        Completed = 2,
        Cancelled = 3
    }
}
