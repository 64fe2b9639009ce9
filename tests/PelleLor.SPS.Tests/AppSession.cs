using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using PelleLor.SPS.MBL.Views.Shared;
using Rg.Plugins.Popup.Services;
using SpsDevice;

namespace PelleLor.SPS.Tests
{
    /// <summary>
    /// The app as the phone runs it: the phone's platform on a fresh storage folder, the web API
    /// stand-in on 127.0.0.1 with SPS_API_URL pointing at it, and the device's commands.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string User = "alice", Password = "Alice#2024";
        private readonly List<string> _printed = new List<string>();

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "sps-app-" + Guid.NewGuid().ToString("N"));
        public WebApplication Server { get; }

        public AppSession(int? tokenSeconds = null, bool start = true)
        {
            Phone.Init(Folder);
            Phone.Print = line => { lock (_printed) _printed.Add(line); };
            Server = SpsApi.Server.Start("http://127.0.0.1:0", null, tokenSeconds);
            Environment.SetEnvironmentVariable("SPS_API_URL", Server.Urls.First());
            if (start)
                Start();
        }

        /// <summary>Starts the app as the phone does, and returns the screen.</summary>
        public string Start()
        {
            Phone.Start(() => new App());
            return Show();
        }

        /// <summary>Runs one device command, or answers the open question, and returns what was printed and the screen.</summary>
        public string Do(string command)
        {
            if (!Phone.Answer(command))
                Screen.Run(command);
            return Show();
        }

        public string SignIn(string user = User, string password = Password)
        {
            Do("type Username " + user);
            Do("type Password " + password);
            return Do("tap Sign In");
        }

        private string Show()
        {
            Screen.Settle();
            if (!Phone.Asking)
                Screen.Print();
            lock (_printed)
            {
                var text = string.Join("\n", _printed);
                _printed.Clear();
                return text;
            }
        }

        public void Dispose()
        {
            Phone.Main.Invoke(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync();
                App.UnitOfWork?.Dispose();
                App.UnitOfWork = null;
                App.AccessToken = string.Empty;
                return 0;
            });
            while (Phone.Answer(""))
            {
            }
            Environment.SetEnvironmentVariable("SPS_API_URL", null);
            Server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
