/*
 * Toast duration choice, Short or Long, for IToastService.Show.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public enum MyToastLength
    {
        Short,
        Long
    }
}
