/*
 * Builds an HTTP Basic authorization header from the configured client id and secret, only when no
 * token is held, and keeps it until the token is cleared; no network call is made, and challenges
 * do nothing.
 */
namespace Dax.Optimizer.Client.Core.Authentication;

using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

internal class PersonalAccessTokenAuthenticationFactory : IAuthenticationFactory
{
    public async Task AuthenticateAsync(IAuthenticationSettings authenticationSettings, CancellationToken cancellationToken)
    {
        if (authenticationSettings.CurrentToken == null)
        {
            // Escaping keeps a colon in the id from splitting the pair, e.g. "a:b" becomes
            // "a%3Ab"; a null id becomes empty, and a null secret also interpolates as empty.
            var username = Uri.EscapeDataString(authenticationSettings.ClientSettings.ClientId ?? string.Empty);
            var password = authenticationSettings.ClientSettings.ClientSecret;
            var credentials = $"{username}:{password}";
            var credentialsBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(credentials));
            var authorization = "Basic " + credentialsBase64;

            authenticationSettings.CurrentToken = new AuthenticationToken(authorization);
        }

        await Task.CompletedTask.ConfigureAwait(false);
    }

    public async Task ChallengeAsync(IAuthenticationSettings authenticationSettings)
    {
        await Task.CompletedTask.ConfigureAwait(false);
    }
}
