/*
 * Interactive user strategy: builds one MSAL public client with the persistent token cache on
 * first use and, when no valid token is held, tries a silent acquisition from cached accounts,
 * falling back to interactive sign-in when MSAL rejects it. A challenge empties the client's
 * account cache.
 */
namespace Dax.Optimizer.Client.Core.Authentication;

using Dax.Optimizer.Client.Core.Helpers;
using Microsoft.Identity.Client;
using System.Threading;
using System.Threading.Tasks;

internal class UserAuthenticationFactory : IAuthenticationFactory
{
    private static readonly object _publicClientSync = new();

    /// <summary>
    /// Created once from the first settings passed; the file-backed cache hooks are attached when
    /// it is built.
    /// </summary>
    private IPublicClientApplication? _publicClient;

    public async Task AuthenticateAsync(IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        if (_publicClient == null)
        {
            lock (_publicClientSync)
            {
                if (_publicClient == null)
                {
                    _publicClient = MsalHelper.CreatePublicClientApplication(authenticationSettings);
                }
            }
        }

        if (authenticationSettings.CurrentToken == null || authenticationSettings.CurrentToken.IsExpired)
        {
            var authenticationResult = await AuthenticateImplAsync(_publicClient, authenticationSettings, cancellationToken)
                .ConfigureAwait(false);

            authenticationSettings.CurrentToken = new AuthenticationToken(authenticationResult);
        }
    }

    public async Task ChallengeAsync(IAuthenticationSettings authenticationSettings)
    {
        if (_publicClient != null)
        {
            await MsalHelper.ClearTokenCacheAsync(_publicClient)
                .ConfigureAwait(false);
        }
    }

    private static async Task<AuthenticationResult> AuthenticateImplAsync(IPublicClientApplication publicClient, IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        // MsalUiRequiredException is caught first because it derives from MsalServiceException;
        // both start an interactive sign-in and pass the exception's claims so a claims challenge
        // is answered. Client exceptions, and any failure of the interactive call, reach the
        // caller.
        try
        {
            return await MsalHelper.AcquireTokenSilentAsync(publicClient, authenticationSettings, cancellationToken).ConfigureAwait(false);
        }
        catch (MsalUiRequiredException ex)
        {
            return await MsalHelper.AcquireTokenInteractiveAsync(publicClient, authenticationSettings, ex.Claims, cancellationToken).ConfigureAwait(false);
        }
        catch (MsalServiceException ex)
        {
            return await MsalHelper.AcquireTokenInteractiveAsync(publicClient, authenticationSettings, ex.Claims, cancellationToken).ConfigureAwait(false);
        }
        catch (MsalClientException)
        {
            throw;
        }
    }
}
