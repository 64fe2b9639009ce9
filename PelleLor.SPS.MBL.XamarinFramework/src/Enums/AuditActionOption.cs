/*
 * Answer options for an audit action, coded 1 to 4.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum AuditActionOption
    {
        Yes = 1,
        No = 2,
        NoWithoutFindings = 3,
        NotAvailable = 4
    }
}
