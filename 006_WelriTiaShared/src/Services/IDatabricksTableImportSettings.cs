/*
 * Holds read-write Databricks connection settings for table import; IsMulticloud has no setter, so
 * implementations derive or fix it instead of accepting it.
 */
using WelriTia.Services;

namespace WelriTia.Shared.Services
{
    internal interface IDatabricksTableImportSettings
    {
        string Host { get; set; }
        string HttpPath { get; set; }
        DatabricksAuthMode Auth { get; set; }
        string UserId { get; set; }
        string Password { get; set; }
        string Schema { get; set; }
        string Database { get; set; }
        string EnableAutomaticProxyDiscovery { get; set; }
        string QueryTags { get; set; }
        string Implementation { get; set; }
        string MetricViewBiCompatibilityMode { get; set; }
        bool IsMulticloud { get; }
    }
}
