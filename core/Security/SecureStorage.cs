namespace Eonevpn.Core.Security
{
    /// <summary>
    /// The user's stored settings, kept protected on disk by SecureSettings.
    /// </summary>
    public class SecureStorage
    {
        public string UserId { get; set; } = string.Empty;
        public bool IsAutoLogin { get; set; }
        public string AutoLoginId { get; set; } = string.Empty;
        public bool IsAutoStart { get; set; }
        public string ConnectKey { get; set; }
        public string DisconnectKey { get; set; }
    }
}
