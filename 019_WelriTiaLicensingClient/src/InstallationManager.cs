/*
 * Helpers that gather InstallationInfo, either from a version or from an assembly's version, and
 * turn it into the installation key that ActivationFlow sends to the license service.
 */
using Newtonsoft.Json;
using System.Text;
using System.Threading.Tasks;
using System;

namespace WelriTia.Licensing.Client
{
    public static class InstallationManager
    {
        public static InstallationInfo CollectInstallationInfo(Type welriTiaAssemblyType, ILicenseRegistryService licenseRegistry)
        {
            return InstallationInfo.Collect(welriTiaAssemblyType.Assembly.GetName().Version, licenseRegistry);
        }
        public static InstallationInfo CollectInstallationInfo(Version welriTiaBuild, ILicenseRegistryService licenseRegistry)
        {
            return InstallationInfo.Collect(welriTiaBuild, licenseRegistry);
        }
        public static async Task<InstallationInfo> CollectInstallationInfoAsync(Version welriTiaBuild, ILicenseRegistryService licenseRegistry)
        {
            // Task.Run moves the collection, which can query WMI and network adapters through
            // MachineInfo, off the caller's thread.
            return await Task.Run(() =>
            {
                return InstallationInfo.Collect(welriTiaBuild, licenseRegistry);
            }).ConfigureAwait(false);
        }

        public static string GetInstallationKey(InstallationInfo installationInfo)
        {
            // The key is Base64 over the UTF-8 bytes of the encrypted JSON, so it travels as plain
            // text.
            var json = InstallationInfo.Encrypt(installationInfo);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}
