/*
 * Holds the newest version and its download address, which CheckForUpdatesAsync compares and
 * passes on.
 */
namespace Eonevpn.Core.Services
{
    public class VersionItemModel
    {
        public string Version { get; set; }
        public string Url { get; set; }
    }
}
