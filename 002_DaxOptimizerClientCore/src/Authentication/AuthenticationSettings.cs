/*
 * Mutable per-client state: fixed client settings, plus the environment and token that the
 * authentication strategies read and replace.
 */
namespace Dax.Optimizer.Client.Core.Authentication
{
    internal class AuthenticationSettings(IDaxOptimizerClientSettings clientSettings) : IAuthenticationSettings
    {
        public IDaxOptimizerClientSettings ClientSettings { get; } = clientSettings;

        public IDaxOptimizerEnvironment? Environment { get; set; }

        public IAuthenticationToken? CurrentToken { get; set; }
    }
}
