// Stand-in for the Xamarin.Forms Android platform (what Forms.Init sets up): platform services on the
// one main thread, the screen's metrics, the system resources, and the dialogs pages ask for.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SpsDevice
{
    internal sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Phone.Main.IsMainThread;
        /// <summary>
        /// Fixed to Light here; on Android it follows the system theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Phone.Main.Post(action);
        public void StartTimer(TimeSpan interval, Func<bool> callback) => Phone.Main.StartTimer(interval, callback);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) =>
            string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Always zero here; the Android platform measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
        /// <summary>
        /// Printed here instead of opened as on Android.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Print("Open: " + uri);
        public void QuitApplication() => Phone.Quit();
        /// <summary>
        /// Throws here, unlike the Android platform, which returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        // Android's sizes in scaled pixels.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        private sealed class PhoneTicker : Ticker
        {
            private Timer _timer;
            protected override void EnableTimer() => _timer = new Timer(_ => Phone.Main.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() => _timer?.Dispose();
        }
    }

    internal sealed class PhoneInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Page.DisplayAlert and DisplayActionSheet, sent by Forms through MessagingCenter.</summary>
    internal static class PageDialogs
    {
        public static void Subscribe(object subscriber)
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, async (page, args) =>
            {
                if (args.Accept == null)
                {
                    Phone.Print($"Alert: {args.Title}: {args.Message} [{args.Cancel}]");
                    args.SetResult(false);
                }
                else
                    args.SetResult(await Phone.Confirm(args.Title, args.Message, args.Accept, args.Cancel));
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, async (page, args) =>
            {
                var buttons = args.Buttons.Where(b => b != null).ToList();
                if (args.Destruction != null)
                    buttons.Insert(0, args.Destruction);
                var answer = (await Phone.AskAsync($"{args.Title}: "
                    + string.Join(", ", buttons.Select((b, i) => $"{i + 1} {b}")) + $", empty line {args.Cancel}")).Trim();
                var chosen = int.TryParse(answer, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1]
                    : buttons.FirstOrDefault(b => b.Equals(answer, StringComparison.OrdinalIgnoreCase));
                args.SetResult(chosen ?? args.Cancel);
            });
        }
    }
}
