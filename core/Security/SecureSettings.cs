using Eonevpn.Core.Utils;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Eonevpn.Core.Security
{
    /// <summary>
    /// Reads and writes SecureStorage as JSON protected with ProtectedData, in a file under the
    /// user's application-data folder named by the brand.
    /// </summary>
    public static class SecureSettings
    {
        public static SecureOptions Options { get; private set; }

        private static string FilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Options.BrandName, "settings.dat");

        public static void Initialize(SecureOptions options)
        {
            Options = options;
        }

        /// <summary>
        /// A missing file, or one that does not unprotect, gives a new storage with the default keys.
        /// </summary>
        public static SecureStorage Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    var json = ProtectedData.Unprotect(File.ReadAllBytes(FilePath), Options.Entropy, Options.Scope);
                    return JsonConvert.DeserializeObject<SecureStorage>(Encoding.UTF8.GetString(json));
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Settings load failed " + ex.Message);
            }

            return new SecureStorage
            {
                ConnectKey = Options.DefaultConnectSelected,
                DisconnectKey = Options.DefaultDisConnectSelected
            };
        }

        public static void Save(SecureStorage storage)
        {
            var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(storage));
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllBytes(FilePath, ProtectedData.Protect(json, Options.Entropy, Options.Scope));
        }
    }
}
