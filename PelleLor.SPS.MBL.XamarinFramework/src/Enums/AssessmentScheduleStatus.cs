/*
 * Schedule status with only Pending (1) and Completed (2).
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AssessmentScheduleStatus
    {
        Pending = 1,
        Completed = 2
    }
}
