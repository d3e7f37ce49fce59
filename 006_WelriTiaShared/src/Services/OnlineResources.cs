/*
 * Gathers the product's links and e-mail addresses as compile-time string constants, so callers
 * use a named value instead of a literal. Most values are complete URLs used as-is. A few are
 * composite format strings whose {0} or {1} must be filled with string.Format first, and
 * DaxOptimizerShort and DaxOptimizerAppShort are bare host names for display. Being const, each
 * value is copied into calling code at compile time, so a change reaches callers only when they
 * are rebuilt.
 */
using System.ComponentModel;
using System.Linq;

namespace WelriTia.Shared.Services;

#pragma warning disable IDE0079 // Remove unnecessary suppression
[Localizable(false)]
#pragma warning restore IDE0079 // Remove unnecessary suppression
internal static class OnlineResources
{
    /// <summary>
    /// A bare address with no mailto scheme, unlike the support entries below.
    /// </summary>
    public const string LicensingEmail = "licensing@vendor.example";

    public const string HelpOnboardingGuideUrl = "https://link.vendor.example/docs-onboarding";
    public const string HelpCommunitySupportUrl = "https://link.vendor.example/github-issues";
    public const string HelpOnlineDocsShort = "https://docs.vendor.example";
    /// <summary>
    /// mailto URI whose {0} becomes the message body; text put there should be percent-encoded so
    /// the URI stays valid.
    /// </summary>
    public const string HelpDedicatedSupportUrl = "mailto:support@vendor.example?body={0}";
    /// <summary>
    /// Same mailto target, but {0} is appended to an already percent-encoded subject prefix.
    /// </summary>
    public const string HelpDedicatedSupportUrlWithUnknownErrorSubject = "mailto:support@vendor.example?subject=Unknown%20error%20-%20{0}";
    /// <summary>
    /// Body template where {0} takes the license key and {1} the session ID, so ABC and 42 give
    /// "License key: ABC" and "Session ID: 42" on separate lines, then a blank line and the
    /// bracketed prompt.
    /// </summary>
    public const string HelpDedicatedSupportUrlBody = "License key: {0}\nSession ID: {1}\n\n<<Your support request here>>";

    public const string OnlineDocumentationUrl = "https://link.vendor.example/docs-home";
    public const string CommunitySupportShortUrl = "https://link.vendor.example/github-home";


    public const string DaxOptimizerUrl = "https://link.vendor.example/DAXO";
    /// <summary>
    /// Bare host name without a scheme, as is DaxOptimizerAppShort, so neither works as a link
    /// target by itself.
    /// </summary>
    public const string DaxOptimizerShort = "daxoptimizer.com";
    public const string DaxOptimizerActivationInstructionsUrl = "https://link.vendor.example/DAXO-activation";
    public const string DaxOptimizerAppUrl = "https://link.vendor.example/dax-optimizer";
    public const string DaxOptimizerAppShort = "app.daxoptimizer.com";
    public const string DaxOptimizerMetricsRelevance = "https://link.vendor.example/DAXO-metrics-relevance";
    public const string DaxOptimizerMetricsWeight = "https://link.vendor.example/DAXO-metrics-weight";
    public const string DaxOptimizerMetricsImpact = "https://link.vendor.example/DAXO-metrics-impact";
    public const string DaxOptimizerMetricsIntCpu = "https://link.vendor.example/DAXO-metrics-int-cpu";
    public const string DaxOptimizerMetricsCpuCost = "https://link.vendor.example/DAXO-metrics-cpu-cost";
    public const string DaxOptimizerMetricsCpuImpact = "https://link.vendor.example/DAXO-metrics-cpu-impact";
    public const string DaxOptimizerMetricsIntRam = "https://link.vendor.example/DAXO-metrics-int-ram";
    public const string DaxOptimizerMetricsRamCost = "https://link.vendor.example/DAXO-metrics-ram-cost";
    public const string DaxOptimizerMetricsRamImpact = "https://link.vendor.example/DAXO-metrics-ram-impact";
    public const string DaxOptimizerMetricsExecutions = "https://link.vendor.example/DAXO-metrics-exec";
    public const string DaxOptimizerMetricsDirRef = "https://link.vendor.example/DAXO-metrics-dir-ref";
    public const string DaxOptimizerMetricsIndRef = "https://link.vendor.example/DAXO-metrics-ind-ref";

    public const string WeekBasedTimeIntelligence = "https://link.vendor.example/week-based-timeintel";

    public const string WelriTiaUrl = "https://link.vendor.example/product-home";
    public const string LicenseTermsUrl = "https://link.vendor.example/product-license";
    public const string PrivacyPolicyUrl = "https://link.vendor.example/product-privacy";
    public const string SignInUrl = "https://link.vendor.example/product-sign-in";
    public const string DownloadsUrl = "https://link.vendor.example/product-downloads";
    public const string SalesEmail = "sales@vendor.example";

    public const string UnsupportedModelingOperationsUrl = "https://link.vendor.example/docs-pbid-limitations";
    public const string ApiBaseUrlInfoUrl = "https://link.vendor.example/pbi-govus";
    public const string AutoDateTimeInfoUrl = "https://link.vendor.example/pbid-auto-datetime";
    public const string UnrestrictedPbiDesktopUrl = "https://link.vendor.example/unrestricted-pbidesktop";
    public const string DaxFormatterUrl = "https://daxformatter.com";
    public const string DaxGuideUrl = "https://dax.guide";
    /// <summary>
    /// {0} is appended as one path segment after a slash, so a value such as SUM yields the site
    /// root followed by /SUM.
    /// </summary>
    public const string DaxGuideUrlWithPlaceholder = "https://dax.guide/{0}";
    public const string MicrosoftDocsDaxUrl = "https://link.vendor.example/DAXRef";
    /// <summary>
    /// {0} is placed before the fixed -function-dax ending, so SUM gives a page ending in
    /// SUM-function-dax; the en-us locale is fixed.
    /// </summary>
    public const string MicrosoftDocsDaxUrlWithPlaceholder = "https://docs.microsoft.com/en-us/dax/{0}-function-dax";
    public const string DirectLakeOverviewUrl = "https://link.vendor.example/directlake-write-support";
    public const string DirectLakeGuidanceUrl = "https://link.vendor.example/directlake-guidance";

    /// <summary>
    /// {0} names the page file, so 123 gives a path ending in kb/123.html.
    /// </summary>
    public const string KnowledgeBaseUrl = "https://docs.vendor.example/kb/{0}.html";
    public const string DataModelingOperationsUrl = "https://link.vendor.example/power-bi-external-tools-operations";
    public const string MarkAsDateTabletUrl = "https://link.vendor.example/sqlbi-mark-as-date-table";

    /// <summary>
    /// The remaining feature links are complete URLs with no placeholders.
    /// </summary>
    public const string GetStartedPageUrl = "https://link.vendor.example/get-started";
    public const string RefreshOverrideTmsl = "https://link.vendor.example/refresh-override-tmsl";
    public const string BuiltInBpaUrl = "https://link.vendor.example/built-in-bpa-rules";
    public const string CustomDataUrl = "https://link.vendor.example/customdataimpersonation";
    public const string CustomActionsUrl = "https://link.vendor.example/custom-actions";
    public const string TmdlSerializationUrl = "https://link.vendor.example/tmdlserialization";

    // Direct from Microsoft
    public const string WebView2RuntimeDownloadUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";
}
