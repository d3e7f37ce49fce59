using Newtonsoft.Json;
using WelriTia.Shared.Models;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The proxy settings that <see cref="WebProxyWrapper"/> reads and the preferences dialog edits.
    /// </summary>
    internal partial class Preferences
    {
        public ProxyType ProxyType { get; set; } = ProxyType.System;
        public string ProxyAddress { get; set; }
        public bool ProxyUseDefaultCredentials { get; set; } = true;
        public string ProxyUser { get; set; }
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string ProxyPassword { get; set; }
        public bool ProxyBypassOnLocal { get; set; } = true;
        /// <summary>Hosts reached without the proxy, separated by ';'; '*' stands for any characters.</summary>
        public string ProxyBypassList { get; set; } = string.Empty;
    }
}
