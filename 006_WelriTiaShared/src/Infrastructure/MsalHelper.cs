using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Extensibility;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure;


/// <summary>
/// Exception is optional; Success is true only for SignInStatus.Success.
/// </summary>
internal record SignInResult(SignInStatus Status, Exception Exception = null)
{
    public bool Success => Status == SignInStatus.Success;
}

internal class MsalHelper
{
    #region Constants

    private const string SystemBrowserRedirectUri = "http://localhost";
    private const string MicrosoftAccountOnlyQueryParameter = "msafed=0";

    /// <summary>
    /// Well known client ID of PowerBI Desktop.
    /// </summary>
    internal const string PowerBIDesktopClientId = "<powerbi-desktop-client-id>";
    /// <summary>
    /// Registration of WelriTia.NET in Azure AD. No client secret present in this file.
    /// </summary>
    internal const string WelriTiaClientId = "<application-client-id>";
    internal static readonly string[] DatabricksScopes = new string[] {
        "<databricks-resource-id>/user_impersonation",
        "offline_access"
    };
    private const string PowerBIDesktopRedirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient";
    private const string AzureADAuthorityUri = "https://login.microsoftonline.com/common";

    public const string AuthenticationCanceledErrorCode = "authentication_canceled";

    #endregion

    #region Fields

    private readonly SynchronizationContext _context;
    private readonly IPreferencesProvider _preferences;

    #endregion

    #region Properties

    /// <summary>
    /// Read on every access, so it follows the current preferences. Cached clients keep the
    /// redirect URI chosen when they were built.
    /// </summary>
    private bool UseEmbeddedBrowser => _preferences.Current.MsalUseEmbeddedBrowser;

    #endregion

    #region Construction

    public MsalHelper(IPreferencesProvider preferencesProvider)
    {
        _preferences = preferencesProvider;
        // Captures the context current at construction, which may be null off a UI thread. The
        // embedded dialog is later built with this context.
        _context = SynchronizationContext.Current;
    }

    #endregion

    internal string[] PowerBIScopes
    {
        get
        {
            // Matched by exact, case-sensitive string, so a trailing slash, other casing or null
            // falls through to the exception.
            return _preferences.Current.PbiEndpointBaseUrl switch
            {
                "https://api.powerbi.com" => new string[] { "https://analysis.windows.net/powerbi/api/.default" },
                "https://api.powerbigov.us" => new string[] { "https://analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.high.powerbigov.us" => new string[] { "https://high.analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.mil.powerbigov.us" => new string[] { "https://mil.analysis.usgovcloudapi.net/powerbi/api/.default" },
                "https://api.powerbi.de" => new string[] { "https://analysis.cloudapi.de/powerbi/api/.default" },
                "https://api.powerbi.cn" => new string[] { "https://analysis.chinacloudapi.cn/powerbi/api/.default" },
                _ => throw new ArgumentOutOfRangeException("PbiEndpointBaseUrl", Strings.NotValidPowerBIRestAPIEndpoint),
            };
        }
    }

    /// <summary>
    /// Gets or sets the title in the embedded authentication dialog.
    /// </summary>
    public string AuthenticationDialogTitle { get; set; }

    /// <summary>
    /// Determines if an authentication-failure was caused by a user cancelling the authentication.
    /// </summary>
    public static bool IsAuthenticationCanceled(Exception ex)
    {
        // Cancellation is recognised directly or wrapped one level deep; deeper nesting or a null
        // exception gives false.
        var msalEx = ex as MsalClientException ?? ex?.InnerException as MsalClientException;
        return msalEx?.ErrorCode == AuthenticationCanceledErrorCode;
    }

    /// <summary>
    /// Static, so every instance shares one client per client ID, compared case-insensitively. The
    /// redirect URI is fixed when the client is first built, so a later change to the
    /// embedded-browser preference does not reach a client already cached.
    /// </summary>
    private static Dictionary<string, IPublicClientApplication> _cachedClients = new Dictionary<string, IPublicClientApplication>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Gets or creates the MSAL PublicClientApplication for the specified clientId.
    /// </summary>
    public IPublicClientApplication GetPublicClientApplication(string clientId)
    {
        if (_cachedClients.TryGetValue(clientId, out var client))
        {
            return client;
        }

        // By specifying the http://localhost redirect URI, the default browser will open for authentication instead of the embedded browser.
        // This allows for multi-factor authentication and single sign on to work.
        var redirectUri = UseEmbeddedBrowser ? PowerBIDesktopRedirectUri : SystemBrowserRedirectUri;
        var authority = AzureADAuthorityUri;

        // The second argument turns on authority validation for the common endpoint.
        client = PublicClientApplicationBuilder.Create(clientId)
            .WithAuthority(authority, true)
            .WithRedirectUri(redirectUri)
            .Build();

        _cachedClients[clientId] = client;
        return client;
    }

    private ICustomWebUi GetCustomWebUi()
    {
        return AnalysisServicesExtensions.GetCustomWebUI(_context, AuthenticationDialogTitle);
    }

    public async Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
    {
        var customWebUi = GetCustomWebUi();
        return await customWebUi.AcquireAuthorizationCodeAsync(authorizationUri, redirectUri, cancellationToken);
    }

    public async Task<AuthenticationResult> AcquireTokenInteractiveAsync(string userPrincipalName, string claims, string clientId, string[] scopes, CancellationToken cancellationToken)
    {
        // Both the interactive and silent requests add this same query parameter.
        var extraQueryParameters = MicrosoftAccountOnlyQueryParameter;
        // Creates an instance of AcquireTokenInteractiveParameterBuilder class
        AcquireTokenInteractiveParameterBuilder parameterBuilder = GetPublicClientApplication(clientId)
            .AcquireTokenInteractive(scopes)
            .WithExtraQueryParameters(extraQueryParameters);

        // WithClaims(claims) must be called after WithExtraQueryParameters(extraQueryParameters)
        // as we want the account_hint not to be overridden by the claims-challenge parameters
        parameterBuilder = parameterBuilder
            .WithPrompt(Prompt.SelectAccount)
            .WithClaims(claims);

        if (!string.IsNullOrEmpty(userPrincipalName))
        {
            // Add login hint based on the user signed into PowerBI Desktop.
            // This forces MSAL to use the current desktop user's credentials.
            // This allows single sign through devices joined to Azure Active Directory (AAD)
            parameterBuilder = parameterBuilder
                .WithLoginHint(userPrincipalName);
        }

        // The embedded UI relies on the client having been built with the nativeclient redirect
        // URI; otherwise the system browser opens and returns to localhost.
        if (UseEmbeddedBrowser)
        {
            var customWebUi = GetCustomWebUi();
            parameterBuilder = parameterBuilder.WithCustomWebUi(customWebUi);
        }

        // Executes the request to AAD
        AuthenticationResult result = await parameterBuilder
                .ExecuteAsync(cancellationToken)
                .ConfigureAwait(false);

        return result;
    }

    public async Task<AuthenticationResult> AcquireTokenSilentAsync(string userPrincipalName, string clientId, CancellationToken cancellationToken)
    {
        return await AcquireTokenSilentAsync(userPrincipalName, clientId, PowerBIScopes, cancellationToken).ConfigureAwait(false);
    }

    private async Task<AuthenticationResult> AcquireTokenSilentAsync(string userPrincipalName, string clientId, string[] scopes, CancellationToken cancellationToken)
    {
        var extraQueryParameters = MicrosoftAccountOnlyQueryParameter;

        // Attempt to login silently
        AcquireTokenSilentParameterBuilder parameterBuilder = GetPublicClientApplication(clientId)
            .AcquireTokenSilent(scopes, userPrincipalName)
            .WithExtraQueryParameters(extraQueryParameters);

        // Executes the request to AAD
        AuthenticationResult result = await parameterBuilder
                .ExecuteAsync(cancellationToken)
                .ConfigureAwait(false);

        return result;
    }

    public async Task<AuthenticationResult> AcquireTokenAsync(string userPrincipalName, string clientId, string[] scopes, CancellationToken cancellationToken)
    {
        // With no user name there is no cached account to look up, so sign-in goes straight to the
        // prompt with no hint and no claims.
        if (string.IsNullOrEmpty(userPrincipalName))
        {
            return await AcquireTokenInteractiveAsync(null, null, clientId, scopes, cancellationToken).ConfigureAwait(false);
        }

        try
        {
            // Silent sign-in asks for the requested scopes and looks up the cached account by
            // userPrincipalName.
            return await AcquireTokenSilentAsync(userPrincipalName, clientId, scopes, cancellationToken).ConfigureAwait(false);
        }
        catch (MsalUiRequiredException ex)
        {
            // Passing the claims from the exception lets the interactive prompt answer the same
            // challenge that blocked silent sign-in. Exceptions of other types, including
            // cancellation, reach the caller.
            return await AcquireTokenInteractiveAsync(userPrincipalName, ex.Claims, clientId, scopes, cancellationToken).ConfigureAwait(false);
        }
        catch (MsalServiceException ex)
        {
            // for example conditional access location requirements, timeout, expiration, revocation, see: https://docs.microsoft.com/en-us/azure/active-directory/develop/v2-error-codes
            return await AcquireTokenInteractiveAsync(userPrincipalName, ex.Claims, clientId, scopes, cancellationToken).ConfigureAwait(false);
        }
    }
}
