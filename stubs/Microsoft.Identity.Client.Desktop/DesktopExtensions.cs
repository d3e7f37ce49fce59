// Stand-in for Microsoft.Identity.Client.Desktop (DesktopExtensions): sign-in services are not
// rebuilt. The served Microsoft.Identity.Client for .NET Framework already brings its own embedded
// WinForms browser, so enabling "Windows embedded browser support" leaves the builder as it is.
namespace Microsoft.Identity.Client.Desktop
{
    public static class DesktopExtensions
    {
        /// <summary>Keeps the builder on the embedded browser that MSAL's .NET Framework build provides.</summary>
        public static PublicClientApplicationBuilder WithWindowsEmbeddedBrowserSupport(this PublicClientApplicationBuilder builder)
        {
            return builder;
        }
    }
}
