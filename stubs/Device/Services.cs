// Stand-in for the phone's side of the app's platform services (004 Dependencies) and of the plugins
// (dialogs, camera, clipboard), working on the phone's storage folder and the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using PelleLor.SPS.MBL.Views.Shared;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using PelleLor.SPS.MBL.XamarinFramework.Entities;
using PelleLor.SPS.MBL.XamarinFramework.Helpers;
using PelleLor.SPS.MBL.XamarinFramework.RestServices;
using Plugin.Clipboard;
using Plugin.Connectivity;
using Plugin.Media.Abstractions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace SpsDevice
{
    /// <summary>The account and the push token, kept in credential.json in the storage folder.</summary>
    internal sealed class Credential : ICredential
    {
        private sealed class Stored
        {
            public TokenResponse Account { get; set; }
            public string FirebaseToken { get; set; }
        }

        private static readonly object Lock = new object();

        private static void Change(Action<Stored> change)
        {
            lock (Lock)
            {
                var stored = Read();
                change(stored);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(stored, Formatting.Indented));
            }
        }

        private static Stored Read()
        {
            lock (Lock)
                return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Stored>(File.ReadAllText(FilePath)) ?? new Stored() : new Stored();
        }

        private static string FilePath => Path.Combine(Phone.StorageDir, "credential.json");

        public void SaveAccountInfo(TokenResponse tokenResponse) => Change(s => s.Account = tokenResponse);
        public TokenResponse GetAccountInfo() => Read().Account;
        public void DeleteAccountInfo() => Change(s => s.Account = null);
        public void SaveFirebaseToken(string token) => Change(s => s.FirebaseToken = token);
        public string GetFirebaseToken() => Read().FirebaseToken;
        public void DeleteFirebaseToken() => Change(s => s.FirebaseToken = null);
    }

    internal sealed class PlatformAction : IPlatformAction
    {
        public void CloseApp() => Phone.Quit();
        public string GetVersion() => typeof(App).Assembly.GetName().Version.ToString(3);
    }

    internal sealed class MediaService : IMediaService
    {
        private static readonly FileStoragePath[] Folders = { FileStoragePath.Images, FileStoragePath.ImagesTemp, FileStoragePath.Documents, FileStoragePath.Databases };

        public string GetFileStoragePath(FileStoragePath fileStoragePath)
        {
            var folder = Path.Combine(Phone.StorageDir, fileStoragePath == FileStoragePath.Documents ? "Documents"
                : fileStoragePath == FileStoragePath.Databases ? "Databases"
                : fileStoragePath == FileStoragePath.ImagesTemp ? "ImagesTemp" : "Images");
            Directory.CreateDirectory(folder);
            return folder;
        }

        public async Task<string> DownloadFile(string downloadUrl, string fileName, string fileExtension, FileStoragePath fileStoragePath, string folderName = "")
        {
            var folder = Path.Combine(GetFileStoragePath(fileStoragePath), folderName ?? string.Empty);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName + WithDot(fileExtension));
            using (var client = new HttpClient())
            {
                try
                {
                    using (var response = await client.GetAsync(HttpClientExecutor.ToApiUrl(downloadUrl)))
                    {
                        if (!response.IsSuccessStatusCode)
                            throw new WebException($"{(int)response.StatusCode} {response.ReasonPhrase}: {downloadUrl}", WebExceptionStatus.ProtocolError);
                        File.WriteAllBytes(path, await response.Content.ReadAsByteArrayAsync());
                    }
                }
                catch (HttpRequestException e)
                {
                    throw new WebException(e.Message, e);
                }
            }
            return path;
        }

        internal static string WithDot(string extension) =>
            string.IsNullOrEmpty(extension) || extension.StartsWith(".") ? extension : "." + extension;

        public void DeleteFile(string storagePath)
        {
            if (File.Exists(storagePath))
                File.Delete(storagePath);
        }

        public void DeleteFiles(List<string> listStoragePath) => listStoragePath.ForEach(DeleteFile);

        public string GetBase64StringForImage(string imgPath) => Convert.ToBase64String(File.ReadAllBytes(imgPath));

        public string GetLocation() => Phone.StorageDir;

        public Task<bool> CheckPermission(Permission permission, bool requestPermission = false) => Task.FromResult(true);

        public Task CreateStorage()
        {
            foreach (var folder in Folders)
                GetFileStoragePath(folder);
            return Task.CompletedTask;
        }

        public Task ClearStorage()
        {
            foreach (var folder in Folders)
                Directory.Delete(GetFileStoragePath(folder), true);
            return CreateStorage();
        }

        /// <summary>The picked files go to the app as the "ImagesSelected" message.</summary>
        public async Task OpenGallery()
        {
            var answer = await Phone.AskAsync("Gallery: paths of picture files, separated by ';' (empty line for none)");
            var paths = answer.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(Path.GetFullPath).Where(Exists).ToList();
            MessagingCenter.Send((App)Application.Current, "ImagesSelected", paths);
        }

        internal static bool Exists(string path)
        {
            if (!File.Exists(path))
                Phone.Print("No such file: " + path);
            return File.Exists(path);
        }
    }

    internal sealed class ImageDownloader : IImageDownloader
    {
        public byte[] GetByteArrayForImage(string imgPath) => File.ReadAllBytes(imgPath);

        public string StoreImageToLocal(byte[] imgBytes, string imageName, string imageExtension, bool saveToAlbum, bool compress = false)
        {
            var path = Path.Combine(new MediaService().GetFileStoragePath(FileStoragePath.Images), imageName + MediaService.WithDot(imageExtension));
            File.WriteAllBytes(path, imgBytes);
            return path;
        }
    }

    internal sealed class NetworkConnection : INetworkConnection
    {
        public bool HasNetworkConnection() => CrossConnectivity.Current.IsConnected;
    }

    internal sealed class TimeZoneService : ITimeZone
    {
        public TimeZoneInfo GetPlatformTimeZone(string timeZoneId) => TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
    }

    internal sealed class ToastService : IToastService
    {
        public void Show(string message, MyToastLength length) => Phone.Print("Toast: " + message);
    }

    /// <summary>Shows the photos; the answer line presses the action button on a photo, or closes.</summary>
    internal sealed class PhotoBrowserService : IPhotoBrowser
    {
        private PhotoBrowser _shown;

        public async void Show(PhotoBrowser photoBrowser)
        {
            _shown = photoBrowser;
            Phone.Print("Photo browser:");
            for (var i = 0; i < photoBrowser.Photos.Count; i++)
                Phone.Print($"  {i + 1}. {photoBrowser.Photos[i].URL} {photoBrowser.Photos[i].Title}".TrimEnd() + (i == photoBrowser.StartIndex ? " (shown)" : ""));
            var answer = await Phone.AskAsync("Photo browser: N presses the action button on photo N, empty line closes");
            if (_shown != photoBrowser)
                return;
            _shown = null;
            if (int.TryParse(answer.Trim(), out var n) && n >= 1 && n <= photoBrowser.Photos.Count)
                photoBrowser.ActionButtonPressed?.Invoke(n - 1);
            else
                Phone.Print("Photo browser closed");
        }

        public void Close()
        {
            if (_shown != null)
                Phone.Print("Photo browser closed");
            _shown = null;
        }
    }

    internal sealed class Dialogs : IUserDialogs
    {
        private sealed class ProgressDialog : IProgressDialog
        {
            private readonly string _title;
            private int _percent = -1;

            public ProgressDialog(string title, bool show)
            {
                _title = title;
                if (show)
                    Phone.Print("Loading: " + title);
            }

            public int PercentComplete
            {
                get => _percent;
                set
                {
                    if (value != _percent)
                        Phone.Print($"Progress: {_title} {value}%");
                    _percent = value;
                }
            }

            /// <summary>
            /// An empty body: the dialog was only printed, so there is nothing to close, while in
            /// Acr.UserDialogs disposing hides the shown dialog.
            /// </summary>
            public void Dispose() { }
        }

        public void ShowLoading(string title = null, MaskType? maskType = null) => Phone.Print("Loading: " + (title ?? "Loading..."));
        /// <summary>
        /// An empty body: ShowLoading only prints, so there is no indicator to hide, unlike
        /// Acr.UserDialogs, which removes its loading indicator here.
        /// </summary>
        public void HideLoading() { }
        /// <summary>
        /// onCancel, cancelText and maskType are ignored, so no cancel button is offered and
        /// onCancel never runs.
        /// </summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => new ProgressDialog(title ?? "Loading...", show);
        public IProgressDialog Progress(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => new ProgressDialog(title, show);

        public IDisposable Alert(string message, string title = null, string okText = null)
        {
            Phone.Print($"Alert: {title}: {message} [{okText ?? "OK"}]");
            return new ProgressDialog(title, false);
        }

        /// <summary>
        /// Completes at once after printing, while Acr.UserDialogs completes the task only when the
        /// alert is dismissed, so code awaiting it here runs on without the user.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Alert(message, title, okText);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null) =>
            Phone.Confirm(title, message, okText ?? "OK", cancelText ?? "Cancel");
    }

    /// <summary>The camera: the answer line names a picture file, which is copied into the storage folder.</summary>
    internal sealed class Camera : IMedia
    {
        /// <summary>
        /// Of the options only Directory is used; Name and the size and quality settings are
        /// ignored, and the chosen file is copied unchanged under a timestamped name.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var answer = (await Phone.AskAsync("Camera: path of a picture file (empty line cancels)")).Trim();
            if (answer.Length == 0 || !MediaService.Exists(Path.GetFullPath(answer)))
                return null;
            var folder = Path.Combine(Phone.StorageDir, "Pictures", options?.Directory ?? string.Empty);
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, $"IMG_{DateTime.Now:yyyyMMdd_HHmmssfff}{Path.GetExtension(answer)}");
            File.Copy(answer, path);
            return new MediaFile(path);
        }
    }

    internal sealed class Clipboard : IClipboard
    {
        /// <summary>
        /// The text only goes to the console and not to any system clipboard, so nothing can read
        /// it back.
        /// </summary>
        public void SetText(string text) => Phone.Print("Clipboard: " + text);
    }
}
