namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    /// <summary>
    /// Deleted images are kept with this status and sent without their bytes.
    /// </summary>
    public enum AssessmentClauseImageStatus
    {
        Deleted = 3
    }
}
