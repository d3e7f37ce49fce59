/*
 * Service-principal strategy: builds one MSAL confidential client from the settings on first use
 * and, when no token is held or it is expired, acquires an app-only token with the client secret
 * and stores it in CurrentToken. A challenge removes every account from that client's cache, if
 * the client exists.
 */
namespace Dax.Optimizer.Client.Core.Authentication;

using Dax.Optimizer.Client.Core.Helpers;
using Microsoft.Identity.Client;
using System.Threading;
using System.Threading.Tasks;

internal class ServicePrincipalAuthenticationFactory : IAuthenticationFactory
{
    private static readonly object _confidentialClientSync = new();
    
    /// <summary>
    /// Built from the first settings passed and reused afterwards, even when later settings carry
    /// another environment or secret.
    /// </summary>
    private IConfidentialClientApplication? _confidentialClient;

    public async Task AuthenticateAsync(IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        if (_confidentialClient == null)
        {
            lock (_confidentialClientSync)
            {
                if (_confidentialClient == null)
                {
                    _confidentialClient = MsalHelper.CreateConfidentialClientApplication(authenticationSettings);
                }
            }
        }

        // A valid token returns here, so no MSAL call happens until the token expires or is
        // cleared.
        if (authenticationSettings.CurrentToken == null || authenticationSettings.CurrentToken.IsExpired)
        {
            var authenticationResult = await AuthenticateImplAsync(_confidentialClient, authenticationSettings, cancellationToken)
                .ConfigureAwait(false);

            authenticationSettings.CurrentToken = new AuthenticationToken(authenticationResult);
        }
    }

    public async Task ChallengeAsync(IAuthenticationSettings authenticationSettings)
    {
        if (_confidentialClient != null)
        {
            await MsalHelper.ClearTokenCacheAsync(_confidentialClient)
                .ConfigureAwait(false);
        }
    }

    private static async Task<AuthenticationResult> AuthenticateImplAsync(IConfidentialClientApplication confidentialClient, IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        return await MsalHelper.AcquireTokenForClient(confidentialClient, authenticationSettings, cancellationToken).ConfigureAwait(false);
    }
}
