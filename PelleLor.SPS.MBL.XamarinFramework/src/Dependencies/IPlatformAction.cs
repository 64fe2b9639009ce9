/*
 * Platform hooks to close the app and report its version string.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface IPlatformAction
    {
        void CloseApp();
        string GetVersion();
    }
}
