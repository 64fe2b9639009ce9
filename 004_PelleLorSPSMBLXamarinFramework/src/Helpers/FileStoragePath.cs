namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    /// <summary>
    /// Storage folders that the media service resolves to paths.
    /// </summary>
    public enum FileStoragePath
    {
        Images,
        ImagesTemp,
        Documents,
        Databases,
        // The names the callers use for the images and documents folders.
        Image = Images,
        Assessment = Images,
        SPS = Images,
        References = Documents,
        DocumentFileStorage = Documents
    }
}
