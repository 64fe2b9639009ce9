/*
 * Navigation moves: pop, pop to a destination, pop to root and push, numbered from 0.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Enums
{
    public enum NavigationMethod
    {
        PopAsync,
        PopToDestinationAsync,
        PopToRootAsync,
        PushAsync
    }
}
