/*
 * Implements the server contract as HTTP GET calls: each public method builds a URL from
 * ApiBaseUrl, an endpoint path and escaped query parameters, sends it through the shared
 * RequestHelper and returns the deserialized JSON reply. Any failure on the way, whether building
 * the URL, the HTTP status, a timeout or parsing, is rethrown as a LicensingException carrying a
 * fixed prefix plus the original message, except in Deactivate, which discards any error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace WelriTia.Licensing.Client
{
    public class LicenseService : ILicenseService
    {
        internal static string ApiBaseUrlTest { get; set; } = "https://licensing-api-test.example";
        internal static string ApiBaseUrlProd { get; set; } = "https://licensing-api.example";
        /// <summary>
        /// Read once when the type initializes; only the exact value "1" selects the test server.
        /// </summary>
        internal static bool UseTestApi { get; } = Environment.GetEnvironmentVariable("TE3_UseTestAPI") == "1";
        /// <summary>
        /// Chosen once: the environment variable TE3_LicensingApiUrl when set (e.g. a local server),
        /// else from UseTestApi; later changes to ApiBaseUrlTest or ApiBaseUrlProd do not update it
        /// unless it is set again.
        /// </summary>
        public static string ApiBaseUrl { get; internal set; } = Environment.GetEnvironmentVariable("TE3_LicensingApiUrl") ?? (UseTestApi ? ApiBaseUrlTest : ApiBaseUrlProd);
        /// <summary>
        /// Each call adds a fresh GUID as requestId, so two identical check-ins still produce
        /// distinct URLs. Values go through Uri.EscapeDataString, which turns a key "AB 12" into
        /// "AB%2012" and throws ArgumentNullException for a null key or installation key.
        /// </summary>
        public static string GetCheckInUrl(string licenseKey, string installationKey, string userMail = null)
        {
            var url = ApiBaseUrl + $"/CheckIn?licenseKey={Uri.EscapeDataString(licenseKey)}&requestId={Guid.NewGuid()}" +
                $"&installationKey={Uri.EscapeDataString(installationKey)}";

            if (!string.IsNullOrEmpty(userMail))
                url += "&userMail=" + Uri.EscapeDataString(userMail);

            return url;
        }
        /// <summary>
        /// Same query shape as the check-in URL, differing only in the endpoint path; the optional
        /// userMail is added only when non-empty.
        /// </summary>
        public static string GetActivateLicenseUrl(string licenseKey, string installationKey, string userMail = null)
        {
            var url = ApiBaseUrl + $"/ActivateLicense?licenseKey={Uri.EscapeDataString(licenseKey)}&requestId={Guid.NewGuid()}" +
                $"&installationKey={Uri.EscapeDataString(installationKey)}";

            if (!string.IsNullOrEmpty(userMail))
                url += "&userMail=" + Uri.EscapeDataString(userMail);

            return url;
        }

        /// <summary>
        /// state and zipCode are optional and skipped when null or empty, but userMail and country
        /// are always escaped, so a null for either throws.
        /// </summary>
        public static string GetUpdateTaxInfoUrl(string licenseKey, string userMail, string state, string zipCode, string country)
        {
            var url = ApiBaseUrl + $"/UpdateTaxInfo?licenseKey={Uri.EscapeDataString(licenseKey)}&userMail={Uri.EscapeDataString(userMail)}";

            if(!String.IsNullOrEmpty(state))
                url += "&state=" + Uri.EscapeDataString(state);
            
            if (!String.IsNullOrEmpty(zipCode))
            url += "&zipCode=" + Uri.EscapeDataString(zipCode);
            
            url += "&country=" + Uri.EscapeDataString(country);

            return url;
        }

        public static string GetDeactivateUrl(string installationKey)
        {
            return ApiBaseUrl + "/Deactivate?installationKey=" + Uri.EscapeDataString(installationKey);
        }

        /// <summary>
        /// customData is appended only when non-empty; installationKey and userMail are always
        /// escaped and so must not be null.
        /// </summary>
        private static string GetRequestTrialUrl(string installationKey, string userMail, string customData = null)
        {
            var url = ApiBaseUrl + $"/RequestTrial?installationKey={Uri.EscapeDataString(installationKey)}&userMail={Uri.EscapeDataString(userMail)}";
            if(!string.IsNullOrEmpty(customData)) url += "&customData=" + Uri.EscapeDataString(customData);
            return url;
        }

        private static string GetCheckLicenseUrl(string licenseKey)
        {
            return ApiBaseUrl + "/CheckLicense?licenseKey=" + Uri.EscapeDataString(licenseKey);
        }
        /// <summary>
        /// The enum is interpolated by its member name, unescaped, rather than by its number.
        /// </summary>
        private static string GetGetRedemptionCodeUrl(string licenseKey, string userMail, ThirdPartyService thirdPartyService)
        {
            return ApiBaseUrl + $"/GetRedemptionCode?licenseKey={Uri.EscapeDataString(licenseKey)}"
                + $"&userMail={Uri.EscapeDataString(userMail)}&thirdPartyService={thirdPartyService}";
        }

        /// <summary>
        /// The URL is built inside the try, so a null argument also surfaces as LicensingException;
        /// only the message of the caught exception is kept, not the exception itself.
        /// </summary>
        public async Task<CheckLicenseResponse> CheckLicense(string licenseKey)
        {
            try
            {
                return await RequestHelper.Instance.Request<CheckLicenseResponse>(GetCheckLicenseUrl(licenseKey)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while obtaining license details from server: " + ex.Message);
            }
        }
        public async Task<RedemptionCodeResponse> GetRedemptionCode(string licenseKey, string userMail, ThirdPartyService service)
        {
            try
            {
                return await RequestHelper.Instance.Request<RedemptionCodeResponse>(GetGetRedemptionCodeUrl(licenseKey, userMail, service)).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while obtaining redemption code from server: " + ex.Message);
            }
        }

        /// <summary>
        /// Only a failing HTTP status, a timeout, a network error or unparsable JSON throws; a
        /// reply whose Status is Error is returned as is for the caller to inspect.
        /// </summary>
        public async Task<ActivationResponse> Activate(string licenseKey, string installationKey, string userMail = null)
        {
            try
            {
                var url = GetActivateLicenseUrl(licenseKey, installationKey, userMail);
                return await RequestHelper.Instance.Request<ActivationResponse>(url).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while obtaining activation details from server: " + ex.Message);
            }
        }

        public async Task<TaxInfoResponse> TaxInfo(string licenseKey, string userMail, string state, string zipCode, string country)
        {
            try
            {
                var url = GetUpdateTaxInfoUrl(licenseKey, userMail, state, zipCode, country);
                return await RequestHelper.Instance.Request<TaxInfoResponse>(url).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while obtaining tax info from server: " + ex.Message);
            }
        }

        public async Task<CheckInResponse> CheckIn(string licenseKey, string installationKey, string userMail = null)
        {
            try
            {
                var url = GetCheckInUrl(licenseKey, installationKey, userMail);
                return await RequestHelper.Instance.Request<CheckInResponse>(url).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while performing check-in: " + ex.Message);
            }
        }
        public async Task<TrialActivationResponse> RequestTrial(string installationKey, string userMail, string customData = null)
        {
            try
            {
                // This await has no ConfigureAwait(false), so the continuation resumes on the
                // caller's synchronization context when there is one.
                return await RequestHelper.Instance.Request<TrialActivationResponse>(GetRequestTrialUrl(installationKey, userMail, customData));
            }
            catch (Exception ex)
            {
                throw new LicensingException("Error occurred while requesting trial license from server: " + ex.Message);
            }
        }

        /// <summary>
        /// The reply is parsed and then dropped, so the caller gets no indication of whether the
        /// server accepted the deactivation.
        /// </summary>
        public async Task Deactivate(string installationKey)
        {
            try
            {
                var url = GetDeactivateUrl(installationKey);
                await RequestHelper.Instance.Request<ActivationResponse>(url).ConfigureAwait(false);
            }
            catch
            {
                // Fail gracefully, doesn't matter whether or not deactivation succeeds
            }
        }
    }
}
