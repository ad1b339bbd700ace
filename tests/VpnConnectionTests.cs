/*
 * Drives the VpnConnection singleton through connect and disconnect. The constructor puts the
 * rasdial from the stubs folder first on PATH and names a temporary state file in RASDIAL_STATE.
 * Tests read that file to see what rasdial holds as connected. They also read StateChanged events
 * to see what VpnConnection reports.
 */
using Eonevpn.Core.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Welroren.Tests
{
    /// <summary>
    /// Runs against stubs/rasdial, put first on PATH, with a state file of its own.
    /// </summary>
    public class VpnConnectionTests
    {
        /// <summary>
        /// xUnit builds one instance per test, so each test gets its own new, empty temp file.
        /// </summary>
        private readonly string _state = Path.GetTempFileName();

        public VpnConnectionTests()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up parent folders from the build output until one holds stubs/rasdial.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "rasdial")))
                dir = dir.Parent;
            // Processes started later inherit this PATH, so this rasdial is found before any
            // system one.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(dir.FullName, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("RASDIAL_STATE", _state);
            VpnConnection.Initialize(TestServer.Brand);
        }

        [Fact]
        public async Task ConnectThenDisconnectFollowsTheState()
        {
            var vpn = VpnConnection.Instance;
            var states = new List<bool>();
            vpn.StateChanged += (_, connected) => states.Add(connected);

            Assert.True(await vpn.ConnectAsync("vpn1.vpnbrand.example", "v100", "p100"));
            Assert.True(vpn.IsConnected);
            // After dialing, the state file holds the brand name as the connected entry.
            Assert.Equal(TestServer.Brand, File.ReadAllText(_state).Trim());

            Assert.True(await vpn.DisconnectAsync());
            Assert.False(vpn.IsConnected);
            Assert.Equal("", File.ReadAllText(_state));
            // Exactly one event per change, true then false, in that order.
            Assert.Equal(new[] { true, false }, states);
        }

        [Fact]
        public async Task FailedDialIsReportedAndLeavesItDisconnected()
        {
            var phonebook = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), TestServer.Brand, TestServer.Brand + ".pbk");
            // The brand's phonebook now holds only an Other entry, and with it the dial must
            // report false and stay disconnected.
            File.WriteAllText(phonebook, "[Other]\r\n");

            Assert.False(await VpnConnection.Instance.ConnectAsync("vpn1.vpnbrand.example", "v100", "p100"));
            Assert.False(VpnConnection.Instance.IsConnected);
        }
    }
}
