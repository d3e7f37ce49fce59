using System.ComponentModel;

namespace WelriTia.UI.Services;

/// <summary>
/// Static class containing constants for URLs to various online resources
/// </summary>
[Localizable(false)]
internal static class OnlineResources
{
    /// <summary>
    /// Email address for licensing requests
    /// </summary>
    public const string LicensingEmail = "licensing@vendor.example";

    /// <summary>
    /// URL for the Help / Support > Onboarding Guide
    /// </summary>
    public const string HelpOnboardingGuideUrl = "https://docs.vendor.example/onboarding/index.html";

    /// <summary>
    /// URL for the Help / Support > Community Support
    /// </summary>
    public const string HelpCommunitySupportUrl = "https://github.com/ExampleVendor/ExampleProduct/issues";

    /// <summary>
    /// URL for the Help / Support > Online Documentation
    /// </summary>
    public const string HelpOnlineDocsUrl = "https://docs.vendor.example/product/index.html";

    /// <summary>
    /// URL for the Help / Support > Dedicated Support (mailto link)
    /// </summary>
    public const string HelpDedicatedSupportUrl = "mailto:support@vendor.example?body={0}";

    /// <summary>
    /// Composite format string for the body of the dedicated support mailto link: {0} takes the
    /// license key and {1} the session ID. The result has to be URL-encoded before it fills the {0}
    /// in HelpDedicatedSupportUrl, because the line breaks and angle brackets are not valid in a
    /// URI as they stand.
    /// </summary>
    public const string HelpDedicatedSupportUrlBody = "License key: {0}\nSession ID: {1}\n\n<<Your support request here>>";

    /// <summary>
    /// URL for the Online Documentation link used in various parts of the application
    /// </summary>
    public const string OnlineDocumentationUrl = "https://docs.vendor.example";

    /// <summary>
    /// Shortened URL for the community support page on GitHub
    /// </summary>
    /// <remarks>
    /// Note that this URL is shortened for presentation purposes and not URL-encoded. Do not use
    /// this to open an actual link.
    /// </remarks>
    public const string CommunitySupportShortUrl = "https://github.com/ExampleVendor";

    /// <summary>
    /// Shortened URL for the onboarding guide.
    /// </summary>
    /// <remarks>
    /// Note that this URL is shortened for presentation purposes and not URL-encoded. Do not use
    /// this to open an actual link.
    /// </remarks>
    public const string OnboardingGuideShortUrl = "https://docs.vendor.example/onboarding";

    /// <summary>
    /// Link that opens the partner query-optimisation service.
    /// </summary>
    public const string DaxOptimizerUrl = "https://link.vendor.example/DAXO";
    /// <summary>
    /// Host name shown as display text only, with no scheme, so it cannot be opened as a link on
    /// its own.
    /// </summary>
    public const string DaxOptimizerShort = "daxoptimizer.com";
    /// <summary>
    /// Link to the instructions for activating the query-optimisation service.
    /// </summary>
    public const string DaxOptimizerActivationInstructionsUrl = "https://link.vendor.example/DAXO-activation";
}
