/*
 * Platform contract for gallery, files and permissions. It downloads to a folder chosen by
 * FileStoragePath, deletes one or many files and resolves storage paths. It checks a
 * Plugin.Permissions permission, asking for it when requestPermission is true, and creates or
 * clears app storage.
 */
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using Plugin.Permissions.Abstractions;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PelleLor.SPS.MBL.XamarinFramework.Dependencies
{
    public interface IMediaService
    {
        Task OpenGallery();
        string GetBase64StringForImage(string imgPath);
        string GetLocation();
        Task<string> DownloadFile(string downloadUrl, string fileName, string fileExtension, FileStoragePath fileStoragePath, string folderName = "");
        void DeleteFile(string storagePath);
        void DeleteFiles(List<string> listStoragePath);
        string GetFileStoragePath(FileStoragePath fileStoragePath);
        Task<bool> CheckPermission(Permission permission, bool requestPermission = false);
        Task CreateStorage();
        Task ClearStorage();
    }
}
