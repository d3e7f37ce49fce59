/*
 * Declares the contracts of the licensing client: a server-facing service for activation,
 * deactivation, tax info, license checks, check-ins, trials and redemption codes; a store for the
 * activation, license key, user and installation date; a clock; and the activation flow, which
 * exposes its state, last error and a state-change event. LicenseService implements the server
 * contract by issuing HTTP GET requests.
 */
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Management;
using System.Net.Http;
using Microsoft.Win32;
using System.Security.Principal;

namespace WelriTia.Licensing.Client
{
    public interface ILicenseService
    {
        Task Deactivate(string installationKey);
        /// <summary>
        /// In LicenseService, a null or empty userMail is left out of the request URL rather than
        /// sent as an empty value.
        /// </summary>
        Task<ActivationResponse> Activate(string licenseKey, string installationKey, string userMail = null);
        Task<TaxInfoResponse> TaxInfo(string licenseKey, string userMail, string state, string zipCode, string country);
        Task<CheckLicenseResponse> CheckLicense(string licenseKey);
        Task<CheckInResponse> CheckIn(string licenseKey, string installationKey, string userMail = null);
        Task<TrialActivationResponse> RequestTrial(string installationKey, string userMail, string customData = null);
        Task<RedemptionCodeResponse> GetRedemptionCode(string licenseKey, string userMail, ThirdPartyService service);
    }

    public interface ILicenseRegistryService
    {
        string Activation { get; set; }
        string LicenseKey { get; set; }
        string User { get; set; }
        long InstallationDate { get; set; }
    }
    /// <summary>
    /// Both shown implementations return UTC: DateService returns the current UTC time and
    /// OffsetDateService returns it shifted by its offset.
    /// </summary>
    public interface IDateService { DateTime Now { get; } }
    public interface IActivationFlow
    {
        ActivationInfo ActivationInfo { get; }
        LicensingException LastError { get; }
        ActivationState State { get; }
        string LicenseKey { get; set; }
        string UserMail { get; set; }
        string CustomData { get; set; }
        bool IsTaxInfoNeeded { get; set; }
        event EventHandler ActivationStateChanged;
        Task ManualActivationAsync(string activationKey);
        Task<InstallationInfo> GetInstallationInfoAsync();
        Task<string> GetInstallationKeyAsync();
        Task<string> GetManualActivationUrlAsync();
        Task<ActivationState> RunAsync();
        Task RequestTrialAsync();
        Task Reset();
    }

    /// <summary>
    /// The member name itself is sent as the thirdPartyService query value, so renaming it changes
    /// what the server receives.
    /// </summary>
    public enum ThirdPartyService
    {
        DaxOptimizer
    }
}
