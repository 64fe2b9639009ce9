/*
 * Platform network check, used by ProjectHelper when the connectivity plugin is unsupported.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface INetworkConnection 
    {
        bool HasNetworkConnection();
    }
}
