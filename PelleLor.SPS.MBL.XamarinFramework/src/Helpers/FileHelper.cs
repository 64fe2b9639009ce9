/*
 * Forwards each call unchanged to the IMediaService that the running platform registers with
 * Xamarin.Forms DependencyService. Nothing is cached, so the service is resolved again on every
 * call.
 */
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    /// <summary>
    /// The platform's media service, as static calls.
    /// </summary>
    public static class FileHelper
    {
        private static IMediaService MediaService => DependencyService.Get<IMediaService>();

        public static string GetFileStoragePath(FileStoragePath fileStoragePath) => MediaService.GetFileStoragePath(fileStoragePath);

        public static void DeleteFile(string storagePath) => MediaService.DeleteFile(storagePath);

        /// <summary>
        /// folderName defaults to empty; the returned task is the service's own and is not awaited
        /// here.
        /// </summary>
        public static Task<string> DownloadFile(string downloadUrl, string fileName, string fileExtension, FileStoragePath fileStoragePath, string folderName = "") =>
            MediaService.DownloadFile(downloadUrl, fileName, fileExtension, fileStoragePath, folderName);

        public static Task OpenGallery() => MediaService.OpenGallery();
    }
}
