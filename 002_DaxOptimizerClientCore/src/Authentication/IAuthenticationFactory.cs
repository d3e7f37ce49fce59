/*
 * Authentication strategy contract: AuthenticateAsync leaves a token in the settings'
 * CurrentToken; ChallengeAsync lets a strategy drop cached credentials.
 */
namespace Dax.Optimizer.Client.Core.Authentication;

using System.Threading;
using System.Threading.Tasks;

internal interface IAuthenticationFactory
{
    Task AuthenticateAsync(IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken);

    Task ChallengeAsync(IAuthenticationSettings authenticationSettings);
}
