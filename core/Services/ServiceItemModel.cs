using System;

namespace Eonevpn.Core.Services
{
    /// <summary>
    /// One VPN service of a user, with the account that dials it.
    /// </summary>
    public class ServiceItemModel
    {
        public string SubId { get; set; }
        public string Name { get; set; }
        public string Server { get; set; }
        public string VpnId { get; set; }
        public string VpnPassword { get; set; }
        public DateTime ExpireDate { get; set; }
    }
}
