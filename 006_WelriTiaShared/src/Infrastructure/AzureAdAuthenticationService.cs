/*
 * Signs a user in to Azure AD through MsalHelper for the scope held in Scope, and stores the
 * resulting token per scope. Scope must be set to PowerBI or Databricks before
 * CurrentAuthentication is read or written or a sign-in runs, because those paths throw for
 * Unspecified. SafeSignIn and SafeSignInAsync both call SignInAsync and turn any exception into a
 * SignInResult status. The token cache and the sign-in semaphore are static, so every instance
 * shares them.
 */
#region

using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Newtonsoft.Json.Converters;
using WelriTia.Shared.Services;
using WelriTia.Utils;

#endregion

namespace WelriTia.Shared.Infrastructure;

internal class AzureAdAuthenticationService : IAzureAdAuthenticationService
{
    /// <summary>
    /// Caps each interactive sign-in at five minutes, on top of any token the caller passes.
    /// </summary>
    public static readonly TimeSpan MSALSignInTimeout = TimeSpan.FromMinutes(5);
    /// <summary>
    /// A count of one lets only one sign-in run at a time, across all instances.
    /// </summary>
    private static readonly SemaphoreSlim _authenticationSemaphore = new(1, 1);

    /// <summary>
    /// Static and keyed by scope, so two instances with the same Scope see and replace the same
    /// result.
    /// </summary>
    private static readonly Dictionary<AzureAdScope, AuthenticationResult> _cache = new();
    private readonly MsalHelper msalHelper;

    public AzureAdAuthenticationService(IPreferencesProvider preferencesProvider)
    {
        msalHelper = new MsalHelper(preferencesProvider);
    }

    /// <summary>
    /// The getter returns null when the current scope has no result, and setting null removes that
    /// scope's entry rather than storing null.
    /// </summary>
    public AuthenticationResult CurrentAuthentication
    {
        get
        {
            if (Scope == AzureAdScope.Unspecified)
            {
                throw new InvalidOperationException("Scope property not specified.");
            }

            return _cache.TryGetValue(Scope, out var result) ? result : null;
        }
        set
        {
            if (Scope == AzureAdScope.Unspecified)
            {
                throw new InvalidOperationException("Scope property not specified.");
            }

            if (value == null)
            {
                _cache.Remove(Scope);
                return;
            }

            _cache[Scope] = value;
        }
    }

    public string AuthenticationDialogTitle
    {
        get => msalHelper.AuthenticationDialogTitle;
        set => msalHelper.AuthenticationDialogTitle = value;
    }

    public AzureAdScope Scope { get; set; }

    /// <summary>
    /// True only when a result exists and its ExpiresOn is still in the future; it reads
    /// CurrentAuthentication, so it throws while Scope is Unspecified.
    /// </summary>
    public bool IsAuthenticated => CurrentAuthentication != null && CurrentAuthentication.ExpiresOn > DateTimeOffset.UtcNow;

    public string CurrentUsername => CurrentAuthentication?.Account.Username;

    public string CurrentAccessToken => CurrentAuthentication?.AccessToken;

    /// <summary>
    /// Blocks until SignInAsync finishes, then maps the outcome to Success, Cancelled or Failed.
    /// </summary>
    public SignInResult SafeSignIn(string userPrincipalName)
    {
        try
        {
            AsyncHelper.RunSync(() => SignInAsync(userPrincipalName));
            return new SignInResult(SignInStatus.Success, null);
        }
        catch (Exception ex)
        {
            // Only one level of InnerException is unwrapped before the result is classified.
            if (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            // Cancellation, including a user closing the MSAL dialog, keeps any cached token for
            // the scope, while every other failure clears it.
            if (ex is OperationCanceledException or MsalClientException { ErrorCode: "authentication_canceled" })
            {
                return new SignInResult(SignInStatus.Cancelled, null);
            }

            CurrentAuthentication = null;
            return new SignInResult(SignInStatus.Failed, ex);
        }
    }

    /// <summary>
    /// Same classification as SafeSignIn, but awaited, and the caller's token reaches both the
    /// semaphore wait and MSAL.
    /// </summary>
    public async Task<SignInResult> SafeSignInAsync(string userPrincipalName, CancellationToken cancellationToken = default)
    {
        try
        {
            await SignInAsync(userPrincipalName, cancellationToken);
            return new SignInResult(SignInStatus.Success, null);
        }
        catch (Exception ex)
        {
            if (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }

            if (ex is OperationCanceledException or MsalClientException { ErrorCode: "authentication_canceled" })
            {
                return new SignInResult(SignInStatus.Cancelled, null);
            }

            CurrentAuthentication = null;
            return new SignInResult(SignInStatus.Failed, ex);
        }
    }

    private async Task SignInAsync(string userPrincipalName, CancellationToken cancellationToken = default)
    {
        // The wait sits before the try, so a token cancelled while waiting throws without calling
        // Release for a slot it never took.
        await _authenticationSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);

        try
        {
            // The linked source cancels on either the caller's token or the five-minute timeout,
            // whichever comes first.
            using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            cancellationTokenSource.CancelAfter(MSALSignInTimeout);

            string[] scopes;
            // Any other scope, Unspecified included, throws NotSupportedException, which the Safe
            // methods report as Failed.
            switch (Scope)
            {
                case AzureAdScope.PowerBI:
                    scopes = msalHelper.PowerBIScopes;
                    break;
                case AzureAdScope.Databricks:
                    scopes = MsalHelper.DatabricksScopes;
                    break;
                default:
                    throw new NotSupportedException();
            }

            string clientId;

            // Each scope signs in with its own client id, chosen in the same way as the scopes
            // above.
            switch (Scope)
            {
                case AzureAdScope.PowerBI:
                    clientId = "<power-bi-client-id>";
                    break;
                case AzureAdScope.Databricks:
                    clientId = "<databricks-client-id>";
                    break;
                default:
                    throw new NotSupportedException();
            }

            var authenticationResult = await msalHelper.AcquireTokenAsync(userPrincipalName, clientId, scopes, cancellationTokenSource.Token).ConfigureAwait(false);
            // Stored under whatever Scope holds at this point, after the token call has completed.
            CurrentAuthentication = authenticationResult;
        }
        finally
        {
            _authenticationSemaphore.Release();
        }
    }
}
