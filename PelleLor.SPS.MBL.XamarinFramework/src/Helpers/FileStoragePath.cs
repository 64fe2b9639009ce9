/*
 * Storage areas that IMediaService resolves paths for, numbered 0 to 3.
 */
namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    public enum FileStoragePath
    {
        Images,
        ImagesTemp,
        Documents,
        Databases
    }
}
