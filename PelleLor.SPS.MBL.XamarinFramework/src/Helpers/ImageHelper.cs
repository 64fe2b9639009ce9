/*
 * Each byte and store call resolves IImageDownloader anew from DependencyService; deletion goes
 * through FileHelper to the media service instead.
 */
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    /// <summary>
    /// The platform's image downloader, as static calls; StoreImageToLocal returns the stored path.
    /// </summary>
    public static class ImageHelper
    {
        public static byte[] GetByteArrayForImage(string imgPath) => DependencyService.Get<IImageDownloader>().GetByteArrayForImage(imgPath);

        public static string StoreImageToLocal(byte[] imgBytes, string imageName, string imageExtension, bool saveToAlbum, bool compress = false) =>
            DependencyService.Get<IImageDownloader>().StoreImageToLocal(imgBytes, imageName, imageExtension, saveToAlbum, compress);

        /// <summary>
        /// Removing a stored image needs an IMediaService to be registered, not the image
        /// downloader.
        /// </summary>
        public static void DeleteImageFromLocal(string imgPath) => FileHelper.DeleteFile(imgPath);
    }
}
