/*
 * Persists the activation key, license key, user and first-seen installation date as values under
 * one per-user registry key. Each accessor opens the key, creating it if it is absent, on every
 * call, so nothing is cached here. Assigning null deletes the value, and passing false to
 * DeleteValue means a missing value does not throw.
 */
using Microsoft.Win32;

namespace WelriTia.Licensing.Client
{
    public class LicenseRegistryService : ILicenseRegistryService
    {
        private const string REGISTRY_KEY_TEST = @"SOFTWARE\Torvefen\WelriTia 3 DEBUG";
        private const string REGISTRY_KEY_PROD = @"SOFTWARE\Torvefen\WelriTia 3";
        /// <summary>
        /// Chooses the debug path when LicenseService.UseTestApi is true. The choice is evaluated
        /// once, when the type is initialised.
        /// </summary>
        private static readonly string REGISTRY_KEY = LicenseService.UseTestApi ? @"SOFTWARE\Torvefen\WelriTia 3 DEBUG" : @"SOFTWARE\Torvefen\WelriTia 3";
        private const string ACTIVATION_NAME = "Activation";
        private const string LICENSEKEY_NAME = "LicenseKey";
        private const string USER_NAME = "User";
        private const string INSTALLATIONDATE_NAME = "InstallationDate";

        public string Activation
        {
            get
            {
                return Registry.CurrentUser.CreateSubKey(REGISTRY_KEY).GetValue(ACTIVATION_NAME)?.ToString();
            }
            set
            {
                var key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
                if (value == null) key.DeleteValue(ACTIVATION_NAME, false);
                else key.SetValue(ACTIVATION_NAME, value, RegistryValueKind.String);
            }
        }

        public string LicenseKey
        {
            get
            {
                return Registry.CurrentUser.CreateSubKey(REGISTRY_KEY).GetValue(LICENSEKEY_NAME)?.ToString();
            }
            set
            {
                var key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
                if (value == null) key.DeleteValue(LICENSEKEY_NAME, false);
                else key.SetValue(LICENSEKEY_NAME, value, RegistryValueKind.String);
            }
        }

        public string User
        {
            get
            {
                return Registry.CurrentUser.CreateSubKey(REGISTRY_KEY).GetValue(USER_NAME)?.ToString();
            }
            set
            {
                var key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
                if (value == null) key.DeleteValue(USER_NAME, false);
                else key.SetValue(USER_NAME, value, RegistryValueKind.String);
            }
        }

        /// <summary>
        /// The first read with no stored value saves the current time as a DateTime.ToBinary QWORD.
        /// Every later read returns that same instant, and InstallationInfo.WelriTiaInstalledDate
        /// turns it back into a DateTime with FromBinary.
        /// </summary>
        public long InstallationDate
        {
            get
            {
                var dt = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY).GetValue(INSTALLATIONDATE_NAME);
                if (dt == null)
                {
                    dt = Dating.Now.ToBinary();
                    InstallationDate = (long)dt;
                }
                return (long)dt;
            }
            set
            {
                Registry.CurrentUser.CreateSubKey(REGISTRY_KEY).SetValue(INSTALLATIONDATE_NAME, value, RegistryValueKind.QWord);
            }
        }
    }
}
