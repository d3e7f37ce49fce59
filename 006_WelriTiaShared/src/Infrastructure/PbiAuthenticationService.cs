/*
 * Holds the single Power BI sign-in state for the process and acquires it through MSAL.
 * SignInAsync lets only one sign-in run at a time, limits each attempt to five minutes and stores
 * the result behind CurrentAccessToken and CurrentUsername. The Safe variants wrap it and turn
 * exceptions into a SignInResult instead of throwing.
 */
using Microsoft.Identity.Client;
using System;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Utils;

namespace WelriTia.Shared.Infrastructure
{
    internal static class PbiAuthenticationService
    {
        public static readonly TimeSpan MSALSignInTimeout = TimeSpan.FromMinutes(5);
        /// <summary>
        /// With one slot, a second sign-in waits until the first finishes, then runs and overwrites
        /// the stored result.
        /// </summary>
        private static readonly SemaphoreSlim _authenticationSemaphore = new(1, 1);

        public static AuthenticationResult CurrentAuthentication { get; private set; }
        public static string CurrentUsername => CurrentAuthentication?.Account.Username;
        public static string CurrentAccessToken => CurrentAuthentication?.AccessToken;

        public static async Task SignInAsync(string userPrincipalName, CancellationToken cancellationToken = default)
        {
            await _authenticationSemaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                // Either the caller's token or the timeout cancels the linked token, whichever
                // comes first.
                cts.CancelAfter(MSALSignInTimeout);
                // Assigned only when acquisition succeeds; a thrown exception leaves the previous
                // authentication in place.
                CurrentAuthentication = await MsalHelper.AcquireTokenAsync(userPrincipalName, cts.Token).ConfigureAwait(false);
            }
            finally
            {
                _authenticationSemaphore.Release();
            }
        }

        public static SignInResult SafeSignIn(string userPrincipalName)
        {
            try
            {
                // No cancellation token is passed, so only the five-minute timeout can stop this
                // sign-in.
                AsyncHelper.RunSync(() => SignInAsync(userPrincipalName));
                return new SignInResult(SignInStatus.Success, null);
            }
            catch (Exception ex)
            {
                // An MSAL client error coded authentication_canceled becomes Cancelled with no
                // exception; every other exception, including cancellation of the semaphore wait,
                // becomes Failed and carries the exception.
                return ex is MsalClientException msalEx && msalEx.ErrorCode == "authentication_canceled"
                    ? new SignInResult(SignInStatus.Cancelled, null)
                    : new SignInResult(SignInStatus.Failed, ex);
            }
        }

        public async static Task<SignInResult> SafeSignInAsync(string userPrincipalName, CancellationToken cancellationToken = default)
        {
            try
            {
                await SignInAsync(userPrincipalName, cancellationToken);
                return new SignInResult(SignInStatus.Success, null);
            }
            catch (Exception ex)
            {
                return ex is MsalClientException msalEx && msalEx.ErrorCode == "authentication_canceled"
                    ? new SignInResult(SignInStatus.Cancelled, null)
                    : new SignInResult(SignInStatus.Failed, ex);
            }
        }
    }
}
