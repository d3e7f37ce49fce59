using System;
using System.Linq;
using System.Net.Http;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace WelriTia.Shared.Infrastructure
{
    class AadWindowsCustomWebUi
    {
        public AadWindowsCustomWebUi()
        {

        }
    }

    /// <summary>
    /// OAuth constants for user authentication, including client IDs.
    /// </summary>
    static class AuthenticationConstants
    {
        // Public Client ID for Power BI Desktop which is a verified Microsoft app that can be used for user impersonation
        internal const string PowerBIDesktopClientId = "<POWER_BI_DESKTOP_CLIENT_ID>";

        // Public Client ID for WelriTia application, registered at https://aad.portal.azure.com
        internal const string WelriTiaClientId = "<APPLICATION_CLIENT_ID>";

        // Azure Analysis Services (AAS) scope
        internal const string AasScope = "https://*.asazure.windows.net/.default";

        // Default Power BI scope
        internal const string DefaultPowerBiScope = "https://analysis.windows.net/powerbi/api/.default";

        // Database scope for SQL endpoints (Microsoft Fabric)
        internal static readonly string[] SqlEndpointScopes = { "https://database.windows.net//user_impersonation" };

        // Databricks OAuth 2.0 scopes
        internal static readonly string[] DatabricksScopes = { "2ff814a6-3304-4ab8-85cb-cd0e6f879c1d/user_impersonation", "offline_access" };

        /// <summary>
        /// Get Power BI Scopes according to <paramref name="pbiEndpointBaseUrl"/>.
        /// </summary>
        /// <param name="pbiEndpointBaseUrl">The Power BI REST API endpoint.</param>
        /// <returns>Power BI Scopes according to <paramref name="pbiEndpointBaseUrl"/>.</returns>
        internal static string[] GetPowerBiScopes(string pbiEndpointBaseUrl)
        {
            return pbiEndpointBaseUrl switch
            {
                "https://api.powerbi.com" => new[] { DefaultPowerBiScope },
                "https://api.powerbigov.us" => new[] { "https://analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.high.powerbigov.us" => new[] { "https://high.analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.mil.powerbigov.us" => new[] { "https://mil.analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.powerbi.de" => new[] { "https://analysis.cloudapi.de/powerbi/api/.default" },
                "https://api.powerbi.cn" => new[] { "https://analysis.chinacloudapi.cn/powerbi/api/.default" },
                _ => throw new ArgumentOutOfRangeException(nameof(pbiEndpointBaseUrl), $"'{pbiEndpointBaseUrl}' is not a valid Power BI REST API endpoint.")
            };
        }

        /// <summary>
        /// Gets the appropriate scope for the given server type.
        /// </summary>
        /// <param name="server">The server URL or identifier.</param>
        /// <returns>The appropriate OAuth scope.</returns>
        internal static string GetScopeForServer(string server)
        {
            // A null or empty server falls back to the commercial Power BI scope.
            if (string.IsNullOrEmpty(server))
            {
                return DefaultPowerBiScope;
            }

            // Check for Azure Analysis Services
            if (server.Contains("asazure.windows.net", StringComparison.OrdinalIgnoreCase))
            {
                // Azure Analysis Services is tested first, so an AAS server name never reaches the
                // Power BI checks.
                return AasScope;
            }

            // Check for Power BI cloud endpoints
            try
            {
                string[] pbiUrls = new[] { 
                    "api.powerbi.com", 
                    "api.powerbigov.us", 
                    "api.high.powerbigov.us", 
                    "api.mil.powerbigov.us", 
                    "api.powerbi.de", 
                    "api.powerbi.cn" 
                };
                
                foreach (string pbiUrl in pbiUrls)
                {
                    // This is a case-insensitive substring test, so the host can appear anywhere
                    // in the server string.
                    if (server.Contains(pbiUrl, StringComparison.OrdinalIgnoreCase))
                    {
                        // Every case in GetPowerBiScopes returns a single scope, so [0] is the
                        // whole result.
                        return GetPowerBiScopes("https://" + pbiUrl)[0];
                    }
                }
            }
            catch { /* Fall through to default */ }

            // Default to Power BI scope
            return DefaultPowerBiScope;
        }
    }
}
