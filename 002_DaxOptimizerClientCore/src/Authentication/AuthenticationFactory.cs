/*
 * Picks one authentication strategy from the client settings' authentication type on the first
 * AuthenticateAsync call, then forwards every authenticate and challenge call to it. The strategy
 * is kept for the instance's lifetime, so later settings with another type still reach the first
 * one.
 */
namespace Dax.Optimizer.Client.Core.Authentication;

using System;
using System.Threading;
using System.Threading.Tasks;

internal sealed class AuthenticationFactory : IAuthenticationFactory
{
    private static readonly object _factorySync = new();
    
    private IAuthenticationFactory? _authenticationFactory;

    public async Task AuthenticateAsync(IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        // Double-checked creation: the unlocked test skips the lock once a strategy exists, and
        // the locked retest keeps two racing first callers from both creating one.
        if (_authenticationFactory == null)
        {
            lock (_factorySync)
            {
                if (_authenticationFactory == null)
                {
                    // None or any undefined value throws, and the field stays null, so a later
                    // call tries the selection again.
                    _authenticationFactory = authenticationSettings.ClientSettings.AuthenticationType switch
                    {
                        AuthenticationType.UserOAuth => new UserAuthenticationFactory(),
                        AuthenticationType.ServicePrincipalSecret => new ServicePrincipalAuthenticationFactory(),
                        AuthenticationType.PersonalAccessToken => new PersonalAccessTokenAuthenticationFactory(),
                        _ => throw new InvalidOperationException($"Invalid authentication type '{authenticationSettings.ClientSettings.AuthenticationType}'")
                    };
                }
            }
        }

        await _authenticationFactory.AuthenticateAsync(authenticationSettings, cancellationToken)
            .ConfigureAwait(false);
    }

    public async Task ChallengeAsync(IAuthenticationSettings authenticationSettings)
    {
        if (_authenticationFactory != null)
        {
            await _authenticationFactory.ChallengeAsync(authenticationSettings)
                .ConfigureAwait(false);
        }

        // Cleared after the strategy's own challenge, so the next AuthenticateAsync starts with no
        // token; MSAL-based strategies then throw ArgumentNullException until Environment is set
        // again.
        authenticationSettings.CurrentToken = null;
        authenticationSettings.Environment = null;
    }
}
