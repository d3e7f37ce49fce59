/*
 * Builds Fabric API clients on top of an Azure credential obtained by interactive broker sign-in,
 * and issues SQL endpoint tokens from that same credential. Sign-in stores the credential and its
 * authentication record in static fields shared by every caller. The convenience overloads chain
 * down to the credential-based overload, which reuses or creates one client per credential.
 * Sign-in runs only when no credential exists yet or when reauthentication is forced.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using Azure.Identity;
using Azure.Identity.Broker;
using WelriTia.Shared.Infrastructure.Fabric;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure;

internal static class FabricClientHelper
{
    private static readonly string[] SqlEndpointScopes = ["https://database.windows.net//user_impersonation"];
    private static readonly string[] PowerBiScopes = ["https://analysis.windows.net/powerbi/api/.default"];
    /// <summary>
    /// Set only by PerformInteractiveSignIn and null until the first sign-in finishes.
    /// </summary>
    private static AuthenticationRecord _currentAuthenticationRecord;
    private static TokenCredential _currentTokenCredential;
    /// <summary>
    /// Keys are compared by reference, so each credential instance gets its own client, and an
    /// entry goes away once its credential is collected.
    /// </summary>
    private static readonly ConditionalWeakTable<TokenCredential, ExtendedFabricClient> CachedClients = new();

    public static ExtendedFabricClient GetClientAsync(TokenCredential tokenCredential, IPreferencesProvider preferences)
    {
        // A cache hit ignores preferences, so a changed endpoint URL does not affect a client
        // already built for this credential.
        if (CachedClients.TryGetValue(tokenCredential, out var existingClient)) return existingClient;

        var baseUrl = new Uri(preferences.Current.FabricEndpointBaseUrl);

        var client = new ExtendedFabricClient(tokenCredential, PowerBiScopes, baseUrl, false);
        CachedClients.AddOrUpdate(tokenCredential, client);

        return client;
    }

    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string loginHint,
        bool forceReauthenticate, IntPtr windowHandle, CancellationToken cancellationToken = default)
    {
        // A forced reauthentication replaces the shared credential, so later lookups key on the
        // new instance and build a fresh client for it.
        if (_currentTokenCredential == null || forceReauthenticate)
            // Perform interactive sign-in to get a new token credential
            await PerformInteractiveSignIn(windowHandle, loginHint, cancellationToken).ConfigureAwait(false);

        return GetClientAsync(_currentTokenCredential, preferences);
    }
    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string loginHint,
        bool forceReauthenticate, CancellationToken cancellationToken = default)
    {
        // The active form's handle is passed in so the broker prompt has a parent window.
        return await GetClientAsync(preferences, loginHint, forceReauthenticate, FormHelper.GetActiveFormHandle(),
            cancellationToken).ConfigureAwait(false);
    }

    public static async Task<ExtendedFabricClient> GetClientAsync(IPreferencesProvider preferences, string loginHint = null, CancellationToken cancellationToken = default)
    {
        return await GetClientAsync(preferences, loginHint, false, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Gets the username stored in the current authentication record, or null if not signed in.
    /// </summary>
    public static string GetCurrentUser()
    {
        return _currentAuthenticationRecord?.Username;
    }

    /// <summary>
    /// Acquires an access token for the Fabric SQL analytics endpoint.
    /// </summary>
    public static async Task<AccessToken> GetSqlEndpointTokenAsync(string loginHint = null, CancellationToken cancellationToken = default)
    {
        // Unlike the client overloads, this signs in only when no credential exists and cannot
        // force reauthentication.
        if (_currentTokenCredential == null) await PerformInteractiveSignIn(FormHelper.GetActiveFormHandle(), loginHint, cancellationToken).ConfigureAwait(false);

        return await _currentTokenCredential.GetTokenAsync(new TokenRequestContext(SqlEndpointScopes), cancellationToken).ConfigureAwait(false);
    }

    public static ExtendedFabricClient GetCachedClient()
    {
        // Returns null rather than prompting when there has been no sign-in or no client has been
        // built for the current credential.
        if (_currentTokenCredential != null && CachedClients.TryGetValue(_currentTokenCredential, out var existingClient)) return existingClient;

        return null;
    }

    public static async Task PerformInteractiveSignIn(IntPtr windowHandle, string loginHint = null,
        CancellationToken cancellationToken = default)
    {
        var browserCredentialOpts = new InteractiveBrowserCredentialBrokerOptions(windowHandle)
        {
            ClientId = "00000000-0000-0000-0000-000000000000" // Power BI Desktop client ID
        };
        // When the hint is null, LoginHint is left at its default.
        if (loginHint != null) browserCredentialOpts.LoginHint = loginHint;

        var browserCredential = new InteractiveBrowserCredential(browserCredentialOpts);
        _currentAuthenticationRecord = await browserCredential.AuthenticateAsync(new TokenRequestContext(), cancellationToken).ConfigureAwait(false);
        // Both fields are set only after AuthenticateAsync completes. If sign-in fails or is
        // cancelled, the exception propagates and the previous credential and record stay in
        // place.
        _currentTokenCredential = browserCredential;
    }
}
