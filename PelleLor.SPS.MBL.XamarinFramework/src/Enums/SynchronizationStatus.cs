/*
 * Sync outcome codes; WebHasLatest (3) is a separate outcome from Failed (2).
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum SynchronizationStatus
    {
        Success = 1,
        Failed = 2,
        WebHasLatest = 3,
    }
}
