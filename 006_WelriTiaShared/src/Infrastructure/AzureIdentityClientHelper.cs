using System;
using System.Data.OleDb;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using Azure.Identity;
using Azure.Identity.Broker;
using Microsoft.Data.SqlClient;
using Microsoft.Fabric.Api;
using Microsoft.Identity.Client;
using Microsoft.PowerBI.Api;
using Snowflake.Data.Client;
using WelriTia.Shared.Infrastructure.Fabric;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure;

/// <summary>
/// Helper for creating Power BI and Fabric REST clients using Azure Identity authentication.
/// Uses InteractiveBrowserCredential with WAM (Web Account Manager) on Windows,
/// which provides Enterprise SSO support and opens the user's default browser.
/// </summary>
internal static class AzureIdentityClientHelper
{
    /// <summary>
    /// Snowflake reports a browser login left unanswered with this code, and
    /// IsAuthenticationCanceled counts it as a user cancellation.
    /// </summary>
    private const int SnowflakeBrowserResponseTimeoutErrorCode = 270057; // BROWSER_RESPONSE_TIMEOUT

    /// <summary>
    /// Set only after AuthenticateAsync succeeds, just before _currentTokenCredential. A failed or
    /// cancelled sign-in leaves the previous record and credential in place.
    /// </summary>
    private static AuthenticationRecord _currentAuthenticationRecord = null;
    /// <summary>
    /// Shared by the SQL, Power BI and Fabric paths. Whichever sign-in runs first supplies the
    /// credential, and later calls skip interactive sign-in and request their own scopes from it
    /// unless reauthentication is forced.
    /// </summary>
    private static TokenCredential _currentTokenCredential = null;

    /// <summary>
    /// Databricks keeps its own record and credential, with its own client id and scopes, so a
    /// Databricks sign-in never replaces the Fabric/Power BI one, nor the reverse.
    /// </summary>
    private static AuthenticationRecord? _databricksAuthenticationRecord = null;
    private static TokenCredential _databricksTokenCredential = null;

    /// <summary>
    /// Both sign-in methods raise this before the try and InteractiveSignInCompleted in finally.
    /// Once the sign-in starts, each Starting is followed by one Completed, even on failure or
    /// cancellation.
    /// </summary>
    public static event Action? InteractiveSignInStarting;
    public static event Action? InteractiveSignInCompleted;

    /// <summary>
    /// Caches ExtendedFabricClient instances per TokenCredential so that repeated sign-ins with
    /// the same credential don't re-create the client (avoiding object disposal warnings).
    /// </summary>
    private static readonly ConditionalWeakTable<TokenCredential, ExtendedFabricClient> CachedClients = new();

    /// <summary>
    /// Gets a cached or newly created ExtendedFabricClient for the given token credential.
    /// </summary>
    public static ExtendedFabricClient GetClientAsync(TokenCredential tokenCredential, IPreferencesProvider preferences)
    {
        // ConditionalWeakTable matches keys by reference. A fresh sign-in creates a new credential
        // and so a new client, and entries disappear once their credential is collected.
        if (CachedClients.TryGetValue(tokenCredential, out var cached))
            return cached;

        // Endpoints are read from preferences only when the client is first built. A cached client
        // keeps these URLs even if preferences change later.
        var baseUrl = new Uri(preferences.Current.FabricEndpointBaseUrl);

        var scopes = AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl);

        cached = new(tokenCredential, scopes, baseUrl);
        // AddOrUpdate overwrites instead of throwing if another caller stored a client for the
        // same credential in the meantime.
        CachedClients.AddOrUpdate(tokenCredential, cached);

        return cached;
    }

    /// <summary>
    /// Creates a Fabric REST client with interactive sign-in.
    /// Use this for Fabric REST API operations.
    /// </summary>
    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string? loginHint, bool forceReauthenticate, IntPtr windowHandle, CancellationToken cancellationToken = default)
    {
        // forceReauthenticate always prompts and replaces the shared credential, so SQL and Power
        // BI token requests also switch to the new account.
        if (_currentTokenCredential == null || forceReauthenticate)
        {
            var powerBiScopes = AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl);
            // The sign-in requests Power BI scopes, and the resulting credential then backs the
            // Fabric client.
            await PerformInteractiveSignIn(windowHandle, powerBiScopes, loginHint, cancellationToken)
                .ConfigureAwait(false);
        }

        // Reached only with a credential set. A failed or cancelled sign-in throws before this
        // line.
        return GetClientAsync(_currentTokenCredential, preferences);
    }

    /// <summary>
    /// Creates a Fabric REST client with interactive sign-in.
    /// Use this for Fabric REST API operations like listing semantic models, workspaces, etc.
    /// </summary>
    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string? loginHint, bool forceReauthenticate, CancellationToken cancellationToken = default)
    {
        // Uses the active form as the parent window. PerformInteractiveSignIn queries the handle
        // again before prompting.
        return await GetClientAsync(preferences, loginHint, forceReauthenticate, FormHelper.GetActiveFormHandle(), cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Creates a Fabric REST client with interactive sign-in.
    /// Use this for Fabric REST API operations like listing semantic models, workspaces, etc.
    /// </summary>
    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        return await GetClientAsync(preferences, loginHint, false, cancellationToken)
            .ConfigureAwait(false);
    }

    // Informational helper: returns the last signed-in username (or null/empty if not logged-in).
    public static string? GetCurrentUser()
    {
        return _currentAuthenticationRecord?.Username;
    }

    /// <summary>
    /// Checks if an exception represents an authentication cancellation by the user.
    /// </summary>
    /// <param name="ex">The exception to check.</param>
    /// <returns>True if the exception indicates the user cancelled authentication.</returns>
    public static bool IsAuthenticationCanceled(Exception? ex)
    {
        // null also ends the InnerException recursion below, with false.
        if (ex == null) return false;

        // Direct OperationCanceledException (from CancellationTokenSource)
        if (ex is OperationCanceledException)
            return true;

        // Azure.Identity.AuthenticationFailedException with cancel indication
        if (ex is AuthenticationFailedException authEx)
        {
            if (authEx.InnerException is OperationCanceledException)
                return true;
            // Matched on message text, so this depends on the wording of the Azure Identity error.
            if (authEx.Message.Contains("user canceled", StringComparison.OrdinalIgnoreCase))
                return true;
        }

        // MSAL authentication_canceled error
        if (ex is MsalClientException { ErrorCode: "authentication_canceled" })
            return true;

        // SQL Server authentication cancellation in errors list
        if (ex is SqlException sqlEx)
        {
            // A single error in the collection that mentions authentication_canceled marks the
            // whole exception as cancelled.
            foreach (SqlError error in sqlEx.Errors)
            {
                if (error.Message.Contains("authentication_canceled", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
        }

        // OLE DB authentication cancellation in errors list (for Databricks)
        if (ex is OleDbException oleDbEx)
        {
            foreach (OleDbError error in oleDbEx.Errors)
            {
                // Same rule for OLE DB: any error whose message contains this code counts as a
                // cancellation.
                if (error.Message.Contains("0x4C7", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
        }

        // Snowflake connector error code for browser response timeout
        if (ex is SnowflakeDbException sfEx && sfEx.ErrorCode == SnowflakeBrowserResponseTimeoutErrorCode)
        {
            return true;
        }

        // Check inner exceptions
        if (ex.InnerException != null)
            return IsAuthenticationCanceled(ex.InnerException);

        // Reached only when no known cancellation shape matched anywhere along the
        // first-InnerException chain.
        return false;
    }

    /// <summary>
    /// Gets an access token for the SQL endpoint (https://database.windows.net/.default).
    /// Use this for SQL Server / Azure SQL Database connections via ADO.NET or OLE DB.
    /// </summary>
    /// <param name="loginHint">Optional username hint for browser pre-filling.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    public static async Task<AccessToken> GetSqlEndpointTokenAsync(string? loginHint = null, CancellationToken cancellationToken = default)
    {
        // Only the presence of a credential is checked, not its scopes. A credential from a Power
        // BI sign-in is reused here to request the SQL scope.
        if (_currentTokenCredential == null)
        {
            // Sign-in consents the SQL scope up front. The token itself is still fetched below
            // through GetTokenAsync.
            await PerformInteractiveSignIn(FormHelper.GetActiveFormHandle(), AuthenticationConstants.SqlEndpointScopes, loginHint, cancellationToken).ConfigureAwait(false);
        }

        var tokenRequestContext = new TokenRequestContext(AuthenticationConstants.SqlEndpointScopes);
        // Not null here, because the branch above either set the credential or threw.
        return await _currentTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets an access token for Power BI API access.
    /// Use this for Power BI REST API operations (dataset operations, DAX queries, etc.).
    /// </summary>
    /// <param name="preferences">Preferences provider to determine the correct endpoint.</param>
    /// <param name="loginHint">Optional username hint for browser pre-filling.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    public static async Task<AccessToken> GetPowerBiTokenAsync(IPreferencesProvider preferences, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        // This overload never reauthenticates. Use the one taking forceReauthenticate to replace
        // the cached credential.
        if (_currentTokenCredential == null)
        {
            await PerformInteractiveSignIn(FormHelper.GetActiveFormHandle(), AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl), loginHint, cancellationToken).ConfigureAwait(false);
        }

        // Scopes are recomputed from preferences, so the token matches the endpoint preference at
        // the time of this call.
        var scopes = AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl);
        var tokenRequestContext = new TokenRequestContext(scopes);
        return await _currentTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets an access token for Power BI API access.
    /// </summary>
    public static async Task<AccessToken> GetPowerBiTokenAsync(IPreferencesProvider preferences, nint windowHandle, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        if (_currentTokenCredential == null)
        {
            await PerformInteractiveSignIn(windowHandle, AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl), loginHint, cancellationToken).ConfigureAwait(false);
        }

        var scopes = AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl);
        var tokenRequestContext = new TokenRequestContext(scopes);
        return await _currentTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets an access token for Power BI API access.
    /// </summary>
    public static async Task<AccessToken> GetPowerBiTokenAsync(IPreferencesProvider preferences, nint windowHandle, string? loginHint, bool forceReauthenticate, CancellationToken cancellationToken = default)
    {
        // Forcing replaces the credential shared with SQL tokens and the Fabric client as well.
        if (_currentTokenCredential == null || forceReauthenticate)
        {
            await PerformInteractiveSignIn(windowHandle, AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl), loginHint, cancellationToken).ConfigureAwait(false);
        }

        var scopes = AuthenticationConstants.GetPowerBiScopes(preferences.Current.PbiEndpointBaseUrl);
        var tokenRequestContext = new TokenRequestContext(scopes);
        return await _currentTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets the current Databricks user from the authentication record.
    /// </summary>
    public static string? GetDatabricksUser()
    {
        return _databricksAuthenticationRecord?.Username;
    }

    /// <summary>
    /// Checks if we have a valid Databricks authentication session.
    /// </summary>
    public static bool IsDatabricksAuthenticated => _databricksTokenCredential is not null;

    /// <summary>
    /// Gets an access token for Azure Databricks API access.
    /// Use this for Databricks Unity Catalog operations (catalog browsing, SQL warehouses).
    /// </summary>
    /// <param name="loginHint">Optional username hint for browser pre-filling.</param>
    /// <param name="cancellationToken">Optional cancellation token.</param>
    public static async Task<AccessToken> GetDatabricksTokenAsync(string? loginHint = null, CancellationToken cancellationToken = default)
    {
        // Only the Databricks credential counts here. A Fabric or Power BI sign-in does not
        // satisfy it.
        if (_databricksTokenCredential == null)
        {
            await PerformDatabricksInteractiveSignIn(FormHelper.GetActiveFormHandle(), loginHint, cancellationToken).ConfigureAwait(false);
        }

        var tokenRequestContext = new TokenRequestContext(AuthenticationConstants.DatabricksScopes);
        return await _databricksTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets an access token for Azure Databricks API access.
    /// </summary>
    public static async Task<AccessToken> GetDatabricksTokenAsync(nint windowHandle, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        if (_databricksTokenCredential == null)
        {
            await PerformDatabricksInteractiveSignIn(windowHandle, loginHint, cancellationToken).ConfigureAwait(false);
        }

        var tokenRequestContext = new TokenRequestContext(AuthenticationConstants.DatabricksScopes);
        return await _databricksTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Gets an access token for Azure Databricks API access.
    /// </summary>
    public static async Task<AccessToken> GetDatabricksTokenAsync(nint windowHandle, string? loginHint, bool forceReauthenticate, CancellationToken cancellationToken = default)
    {
        // forceReauthenticate replaces only the Databricks credential.
        if (_databricksTokenCredential == null || forceReauthenticate)
        {
            await PerformDatabricksInteractiveSignIn(windowHandle, loginHint, cancellationToken).ConfigureAwait(false);
        }

        var tokenRequestContext = new TokenRequestContext(AuthenticationConstants.DatabricksScopes);
        return await _databricksTokenCredential!
            .GetTokenAsync(tokenRequestContext, cancellationToken)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Returns the currently cached ExtendedFabricClient for the most recently signed-in user,
    /// or null if no sign-in has occurred or the client was not cached.
    /// </summary>
    public static ExtendedFabricClient? GetCachedClient()
    {
        // Null before any sign-in, and also when only tokens have been requested since the last
        // sign-in so that no client was built for the current credential.
        if (_currentTokenCredential != null && CachedClients.TryGetValue(_currentTokenCredential, out var client))
            return client;
        return null;
    }

    /// <summary>
    /// Performs interactive sign-in for Fabric API with specified scopes.
    /// Opens the user's default browser for authentication.
    /// </summary>
    public static async Task PerformInteractiveSignIn(IntPtr windowHandle, string[] scopes, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        // Raised outside the try: a handler that throws stops the sign-in without
        // InteractiveSignInCompleted being raised.
        InteractiveSignInStarting?.Invoke();
        try
        {
            // Re-query the active form handle just before creating the credential.
            windowHandle = FormHelper.GetActiveFormHandle();

            // WAM attaches its sign-in prompt to this window handle.
            var browserOptions = new InteractiveBrowserCredentialBrokerOptions(windowHandle)
            {
                ClientId = "YOUR_AZURE_CLIENT_ID"
            };

            // A null hint leaves the account field unfilled. An empty string is still passed
            // through.
            if (loginHint != null)
            {
                browserOptions.LoginHint = loginHint;
            }

            var browserCredential = new InteractiveBrowserCredential(browserOptions);

            // AuthenticateAsync runs the interactive login and returns the signed-in account. It
            // throws on cancellation or failure, leaving both fields unchanged.
            _currentAuthenticationRecord = await browserCredential.AuthenticateAsync(new TokenRequestContext(scopes), cancellationToken).ConfigureAwait(false);
            // Published only after authentication completed, so callers never see a credential
            // whose sign-in failed.
            _currentTokenCredential = browserCredential;
        }
        finally
        {
            // Runs on success, failure and cancellation alike.
            InteractiveSignInCompleted?.Invoke();
        }
    }

    /// <summary>
    /// Performs interactive sign-in for Databricks API with Databricks scopes.
    /// Opens the user's default browser for authentication.
    /// </summary>
    public static async Task PerformDatabricksInteractiveSignIn(IntPtr windowHandle, string? loginHint = null, CancellationToken cancellationToken = default)
    {
        InteractiveSignInStarting?.Invoke();
        try
        {
            // Re-query the active form handle just before creating the credential.
            windowHandle = FormHelper.GetActiveFormHandle();

            var browserOptions = new InteractiveBrowserCredentialBrokerOptions(windowHandle)
            {
                ClientId = "YOUR_DATABRICKS_CLIENT_ID"
            };

            if (loginHint != null)
            {
                browserOptions.LoginHint = loginHint;
            }

            var browserCredential = new InteractiveBrowserCredential(browserOptions);

            // Use Databricks scopes instead of Fabric scopes
            _databricksAuthenticationRecord = await browserCredential.AuthenticateAsync(new TokenRequestContext(AuthenticationConstants.DatabricksScopes), cancellationToken).ConfigureAwait(false);
            // Published only after AuthenticateAsync returned, for the same reason as the Fabric
            // sign-in.
            _databricksTokenCredential = browserCredential;
        }
        finally
        {
            InteractiveSignInCompleted?.Invoke();
        }
    }
}
