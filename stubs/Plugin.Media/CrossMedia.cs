// Stand-in for the Xam.Plugin.Media package: the camera call, handed to the IMedia the device installs in Current.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; set; }
    }
}

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public bool SaveToAlbum { get; set; }
        public bool RotateImage { get; set; }
        public bool SaveMetaData { get; set; }
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>Thrown when the camera permission is declined.</summary>
    public class MediaPermissionException : Exception
    {
    }

    public interface IMedia
    {
        /// <summary>Null when the user cancels.</summary>
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}
