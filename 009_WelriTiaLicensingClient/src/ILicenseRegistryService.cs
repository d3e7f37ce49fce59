/*
 * Stored licensing state: activation, license key, user, and installation date held as a long.
 */
namespace WelriTia.Licensing.Client
{
    public interface ILicenseRegistryService
    {
        string Activation { get; set; }
        string LicenseKey { get; set; }
        string User { get; set; }
        long InstallationDate { get; set; }
    }
}
