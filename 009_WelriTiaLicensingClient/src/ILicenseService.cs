/*
 * Asynchronous calls to a licensing service: activate or deactivate an installation, check a
 * license key, and request a trial, with user mail and custom data optional where defaulted.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace WelriTia.Licensing.Client
{
    public interface ILicenseService
    {
        Task Deactivate(string installationKey);
        Task<ActivationResponse> Activate(string licenseKey, string installationKey, string userMail = null);
        Task<CheckLicenseResponse> CheckLicense(string licenseKey);
        Task<TrialActivationResponse> RequestTrial(string installationKey, string userMail, string customData = null);
    }
}
