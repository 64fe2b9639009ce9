// Stand-in for the phone's start-up, as an Android head project does it before it creates the app:
// the Xamarin.Forms platform, the app's platform services and the plugins' platform side.
// Tests call Phone.Init(folder) to get the same platform without the console.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using PelleLor.SPS.MBL.XamarinFramework.Dependencies;
using Plugin.Clipboard;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SpsDevice
{
    public static class Phone
    {
        private static readonly ConcurrentQueue<TaskCompletionSource<string>> Questions = new ConcurrentQueue<TaskCompletionSource<string>>();

        public static MainLoop Main { get; private set; }

        /// <summary>The phone's storage folder: SPS_DEVICE_DIR, by default ~/.sps-device.</summary>
        public static string StorageDir { get; private set; }

        /// <summary>Where the phone shows what comes up: alerts, toasts, the clipboard, opened addresses, questions.</summary>
        public static Action<string> Print = Console.WriteLine;

        /// <summary>True while a dialog, the camera, the gallery or the photo browser waits for its answer.</summary>
        public static bool Asking => !Questions.IsEmpty;

        public static void Init(string storageDir = null)
        {
            StorageDir = Path.GetFullPath(storageDir ?? Environment.GetEnvironmentVariable("SPS_DEVICE_DIR")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".sps-device"));
            Directory.CreateDirectory(StorageDir);
            if (Main == null)
            {
                Main = new MainLoop();
                Device.PlatformServices = new PlatformServices();
                Device.Info = new PhoneInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlags(new string[0]);
                PageDialogs.Subscribe(Main);
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<ICredential, Credential>();
                DependencyService.Register<IPlatformAction, PlatformAction>();
                DependencyService.Register<IMediaService, MediaService>();
                DependencyService.Register<IImageDownloader, ImageDownloader>();
                DependencyService.Register<INetworkConnection, NetworkConnection>();
                DependencyService.Register<IPhotoBrowser, PhotoBrowserService>();
                DependencyService.Register<ITimeZone, TimeZoneService>();
                DependencyService.Register<IToastService, ToastService>();
                UserDialogs.Instance = new Dialogs();
                CrossMedia.Current = new Camera();
                CrossClipboard.Current = new Clipboard();
            }
        }

        /// <summary>Creates and starts the app on the main thread, then hands it a push token.</summary>
        public static T Start<T>(Func<T> create) where T : Application => Main.Invoke(() =>
        {
            var app = create();
            app.SendStart();
            CrossFirebasePushNotification.Current.RefreshToken(Guid.NewGuid().ToString("N"));
            return app;
        });

        /// <summary>Shows a question; its answer is the next line given to Answer.</summary>
        public static Task<string> AskAsync(string question)
        {
            var answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            Questions.Enqueue(answer);
            Print("? " + question);
            return answer.Task;
        }

        /// <summary>Answers the oldest open question; false when none is open.</summary>
        public static bool Answer(string line)
        {
            if (!Questions.TryDequeue(out var question))
                return false;
            question.SetResult(line ?? string.Empty);
            return true;
        }

        public static async Task<bool> Confirm(string title, string message, string accept, string cancel)
        {
            var answer = (await AskAsync($"{title}: {message} [y {accept} / n {cancel}]")).Trim();
            return !answer.Equals(cancel, StringComparison.OrdinalIgnoreCase)
                && (answer.Equals(accept, StringComparison.OrdinalIgnoreCase) || answer.StartsWith("y", StringComparison.OrdinalIgnoreCase));
        }

        public static void Quit()
        {
            Print("The app closes.");
            Environment.Exit(0);
        }
    }
}
