/*
 * Wraps MSAL for the strategies. It builds public and confidential client applications from the
 * settings' environment, acquires tokens silently, interactively or for the application itself,
 * and empties a client's account cache. Each method that reads the environment throws
 * ArgumentNullException when it is unset; ids, URIs and scopes are read with null-forgiving
 * operators, so nulls pass to MSAL unchecked. Interactive sign-in runs on the client settings'
 * synchronization context.
 */
namespace Dax.Optimizer.Client.Core.Helpers;

using Dax.Optimizer.Client.Core.Authentication;
using Microsoft.Identity.Client;
using Microsoft.Identity.Client.Desktop;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal static class MsalHelper
{
    /// <summary>
    /// Builds the interactive client against a B2C authority, adds Windows embedded browser support
    /// only when the system browser is disabled, and attaches the encrypted file cache hooks to the
    /// user cache so sign-ins persist across runs.
    /// </summary>
    public static IPublicClientApplication CreatePublicClientApplication(IAuthenticationSettings authenticationSettings)
    {
        ArgumentNullException.ThrowIfNull(authenticationSettings.Environment, nameof(authenticationSettings.Environment));

        var clientId = authenticationSettings.Environment.ClientId!;
        var authority = authenticationSettings.Environment.AuthorityUri!;
        var redirectUri = authenticationSettings.Environment.RedirectUri!;

        var builder = PublicClientApplicationBuilder.Create(clientId)
            .WithB2CAuthority(authority)
            .WithRedirectUri(redirectUri);

        if (!authenticationSettings.ClientSettings.UseSystemBrowserForAuthentication)
        {
            builder.WithWindowsEmbeddedBrowserSupport();
        }

        var publicClient = builder.Build();

        MsalTokenCacheHelper.RegisterCache(publicClient.UserTokenCache);

        return publicClient;
    }

    /// <summary>
    /// Only ServicePrincipalSecret is accepted; any other type throws before a client is built.
    /// MSAL validates the authority, and no file cache hooks are attached to this client.
    /// </summary>
    public static IConfidentialClientApplication CreateConfidentialClientApplication(IAuthenticationSettings authenticationSettings)
    {
        ArgumentNullException.ThrowIfNull(authenticationSettings.Environment, nameof(authenticationSettings.Environment));

        var clientId = authenticationSettings.Environment.ClientId!;
        var authority = authenticationSettings.Environment.AuthorityUri!;
        var clientSecret = authenticationSettings.ClientSettings.ClientSecret!;
        var redirectUri = authenticationSettings.Environment.RedirectUri!;

        var builder = ConfidentialClientApplicationBuilder.Create(clientId);
        if (authenticationSettings.ClientSettings.AuthenticationType == AuthenticationType.ServicePrincipalSecret)
        {
            builder.WithClientSecret(clientSecret);
        }
        else
        {
            throw new InvalidOperationException($"Invalid authentication type '{authenticationSettings.ClientSettings.AuthenticationType}'");
        }

        var confidentialClient = builder
            .WithAuthority(authority, validateAuthority: true)
            .WithRedirectUri(redirectUri)
            .Build();

        return confidentialClient;
    }

    public static async Task<AuthenticationResult> AcquireTokenForClient(IConfidentialClientApplication confidentialClient, IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(authenticationSettings.Environment, nameof(authenticationSettings.Environment));

        // App-only scopes come straight from the environment; no user account is involved in this
        // acquisition.
        var scopes = authenticationSettings.Environment.Scopes!;

        return await confidentialClient.AcquireTokenForClient(scopes)
            .ExecuteAsync(cancellationToken)
            .ConfigureAwait(false);
    }

    public static async Task<AuthenticationResult> AcquireTokenSilentAsync(IClientApplicationBase clientApplication, IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(authenticationSettings.Environment, nameof(authenticationSettings.Environment));

        var scopes = authenticationSettings.Environment.Scopes!;
        // With no current token, the first cached account is used, or null when the cache is
        // empty; otherwise the account matching the home id recorded in the token is used. A null
        // account makes silent acquisition throw MsalUiRequiredException, which the user strategy
        // turns into interactive sign-in.
        IAccount? account;
        if (authenticationSettings.CurrentToken == null)
        {
            var accounts = await clientApplication.GetAccountsAsync()
                .ConfigureAwait(false);
            
            account = accounts.FirstOrDefault();
        }
        else
        {
            var userIdentifier = authenticationSettings.CurrentToken.Identifier!;
            account = await clientApplication.GetAccountAsync(userIdentifier)
                .ConfigureAwait(false);
        }
        
        return await clientApplication.AcquireTokenSilent(scopes, account)
            .ExecuteAsync(cancellationToken)
            .ConfigureAwait(false);
    }

    public static async Task<AuthenticationResult> AcquireTokenInteractiveAsync(IPublicClientApplication publicClient, IAuthenticationSettings authenticationSettings, string? claims, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(authenticationSettings.Environment, nameof(authenticationSettings.Environment));

        var scopes = authenticationSettings.Environment.Scopes!;
        // SelectAccount makes the identity provider show its account picker instead of signing an
        // account in automatically.
        var prompt = Prompt.SelectAccount;

        // When authenticating in a WPF HOST the TaskScheduler.Current during ConfigureAwait(false)
        // will actually have a AuthenticationContinuationHelper.SynchronizationContextTaskScheduler proxy
        // as the context which doesn't guarantee execution on the main UI thread requried by MSAL.
        // Setting back the original synchronization context ensures that the AcquireTokenInteractive does
        // indeed execute on the UI thread when a system browser isn't availble
        var result = await ProcessHelper.RunOnSynchronizationContextAsync(authenticationSettings.ClientSettings.SynchronizationContext, async () =>
        {
            // The system browser is the default; MSAL builders return themselves, so the calls
            // below override it with the embedded view only when the settings disable the system
            // browser.
            var acquireTokenBuilder = publicClient.AcquireTokenInteractive(scopes)
                .WithUseEmbeddedWebView(false)
                .WithPrompt(prompt)
                .WithClaims(claims);

            if (!authenticationSettings.ClientSettings.UseSystemBrowserForAuthentication)
            {
                // The embedded view is parented to this process's main window.
                var processMainWindowHandle = ProcessHelper.GetCurrentProcessMainWindowHandle();
                acquireTokenBuilder
                    .WithUseEmbeddedWebView(true)
                    .WithParentActivityOrWindow(processMainWindowHandle);
            }

            return await acquireTokenBuilder
                .ExecuteAsync(cancellationToken)
                .ConfigureAwait(false);
        })
            .ConfigureAwait(false);

        return result;
    }

    public static async Task ClearTokenCacheAsync(IClientApplicationBase clientApplication)
    {
        // Removes accounts one at a time and re-reads the list after each removal until none
        // remain; with the file cache hooks attached, each removal that changes the cache is also
        // written to disk.
        var accounts = await clientApplication.GetAccountsAsync()
            .ConfigureAwait(false);
        
        while (accounts.Any())
        {
            await clientApplication.RemoveAsync(accounts.First())
                .ConfigureAwait(false);
            
            accounts = await clientApplication.GetAccountsAsync()
                .ConfigureAwait(false);
        }
    }
}
