namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    /// <summary>
    /// Numbers start at 1; 0 is not a valid status.
    /// </summary>
    public enum AssessmentLocationStatus
    {
        Pending = 1,
        Completed = 2,
        Cancelled = 3,
        // The names the business components use for the same values.
        Draft = 1
    }
}
