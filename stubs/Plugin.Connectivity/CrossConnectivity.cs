// Stand-in for the Xam.Plugin.Connectivity package (not served here). IsRemoteReachable opens a
// TCP connection; when SPS_API_URL is set it probes that address instead of the named host,
// since this machine has no route out.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static bool IsSupported => true;

        public static Connectivity Current => new Connectivity();
    }

    public class Connectivity : IDisposable
    {
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
            || (n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus != OperationalStatus.Down));

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            var setting = Environment.GetEnvironmentVariable("SPS_API_URL");
            if (!string.IsNullOrEmpty(setting) && Uri.TryCreate(setting, UriKind.Absolute, out var api))
            {
                host = api.Host;
                port = api.Port;
            }
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(host, port);
                    return await Task.WhenAny(connect, Task.Delay(msTimeout)) == connect && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void Dispose() { }
    }
}
