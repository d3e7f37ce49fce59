/*
 * Result of a license check: whether it is valid and multi-user.
 */
using Newtonsoft.Json;

namespace WelriTia.Licensing.Client
{
    public class CheckLicenseResponse
    {
        public bool IsValid { get; set; }
        public bool IsMultiUser { get; set; }
    }
}
