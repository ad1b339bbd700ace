using Eonevpn.Core.Security;
using Eonevpn.Core.Services;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace Eonevpn.Core.Utils
{
    public class SettingManager
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private readonly string _brandName;

        public SettingManager(string brandName)
        {
            _brandName = brandName;
        }

        /// <summary>
        /// A version of program type `type` newer than Options.AppVersion starts the updater from the
        /// app's folder with the download address and gives true. Anything else, no answer included,
        /// gives false.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync(string updaterName, int type)
        {
            try
            {
                var latest = await ApiClient.GetVersionAsync(type);
                if (latest == null || new Version(latest.Version) <= new Version(SecureSettings.Options.AppVersion))
                    return false;

                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, updaterName + ".exe"), latest.Url);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Update check failed " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sets or removes the brand's value under the user's Run key, so Windows starts the running exe at sign-in.
        /// </summary>
        public void SetAutoStart(bool enable)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                if (enable)
                    key.SetValue(_brandName, $"\"{Process.GetCurrentProcess().MainModule.FileName}\"");
                else
                    key.DeleteValue(_brandName, false);
            }
        }
    }
}
