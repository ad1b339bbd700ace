using Eonevpn.Core.Utils;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Eonevpn.Core.Services
{
    /// <summary>
    /// Dials the VPN entry through Windows' rasdial, with a phonebook of its own that holds the entry.
    /// </summary>
    public class VpnConnection
    {
        public static VpnConnection Instance { get; private set; }

        private readonly string _name;
        private readonly string _phonebook;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Raised with the new state after a connect or disconnect succeeds.
        /// </summary>
        public event EventHandler<bool> StateChanged;

        private VpnConnection(string name, string phonebook)
        {
            _name = name;
            _phonebook = phonebook;
        }

        /// <summary>
        /// Writes the phonebook with the VPN entry `name` under the user's application-data folder.
        /// The server is given at each connect, so the entry leaves it blank.
        /// </summary>
        public static void Initialize(string name)
        {
            var phonebook = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name, name + ".pbk");
            Directory.CreateDirectory(Path.GetDirectoryName(phonebook));
            File.WriteAllText(phonebook, $"[{name}]\r\nType=2\r\nMEDIA=rastapi\r\nDEVICE=vpn\r\nPhoneNumber=\r\n");
            Instance = new VpnConnection(name, phonebook);
        }

        public async Task<bool> ConnectAsync(string server, string user, string password)
        {
            if (!await RasDialAsync($"\"{_name}\" \"{user}\" \"{password}\" /PHONE:{server} /PHONEBOOK:\"{_phonebook}\""))
                return false;
            SetState(true);
            return true;
        }

        public async Task<bool> DisconnectAsync()
        {
            if (!await RasDialAsync($"\"{_name}\" /DISCONNECT"))
                return false;
            SetState(false);
            return true;
        }

        private void SetState(bool connected)
        {
            IsConnected = connected;
            StateChanged?.Invoke(this, connected);
        }

        /// <summary>
        /// A non-zero exit is a failure, logged with what rasdial printed.
        /// </summary>
        private static Task<bool> RasDialAsync(string arguments)
        {
            return Task.Run(() =>
            {
                try
                {
                    var info = new ProcessStartInfo("rasdial", arguments) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
                    using (var process = Process.Start(info))
                    {
                        var output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                            LogManager.Instance.Log($"rasdial exited {process.ExitCode}: {output}");
                        return process.ExitCode == 0;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Instance.Log("rasdial failed " + ex.Message);
                    return false;
                }
            });
        }
    }
}
