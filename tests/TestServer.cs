using Eonevpn.Core.Security;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// SecureSettings' options are static, so the tests that set them run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welroren.Tests
{
    /// <summary>
    /// The server stand-in, started once in this process on a free loopback port.
    /// </summary>
    internal static class TestServer
    {
        public const string Brand = "WelrorenTests";

        private static readonly Lazy<string> _prefix = new Lazy<string>(() =>
        {
            var prefix = FreePrefix();
            ApiServer.Program.Start(prefix, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            return prefix;
        });

        public static string Prefix => _prefix.Value;

        /// <summary>
        /// An address on a port that nothing listens on.
        /// </summary>
        public static string FreePrefix()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        /// <summary>
        /// The options that App.OnStartup hands in, pointed at the given server.
        /// </summary>
        public static void UseOptions(string admUrl, string appVersion = "1.0.0.0")
        {
            SecureSettings.Initialize(new SecureOptions
            {
                BrandName = Brand,
                HomeURL = "https://www.vpnbrand.example",
                AdmURL = admUrl,
                Entropy = Encoding.UTF8.GetBytes("ENTROPY_PLACEHOLDER"),
                Scope = DataProtectionScope.LocalMachine,
                DefaultConnectSelected = "사용 안함",
                DefaultDisConnectSelected = "사용 안함",
                AppVersion = appVersion
            });
        }
    }
}
