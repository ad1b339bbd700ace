using System.Security.Cryptography;

namespace Eonevpn.Core.Security
{
    /// <summary>
    /// Brand, server addresses and protection settings that the app hands in once at start.
    /// </summary>
    public class SecureOptions
    {
        public string BrandName { get; set; }
        public string HomeURL { get; set; }
        public string AdmURL { get; set; }
        public byte[] Entropy { get; set; }
        public DataProtectionScope Scope { get; set; }
        public string DefaultConnectSelected { get; set; }
        public string DefaultDisConnectSelected { get; set; }
        public string AppVersion { get; set; }
    }
}
