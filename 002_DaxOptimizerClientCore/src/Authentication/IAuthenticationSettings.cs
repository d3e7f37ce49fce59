/*
 * Shared state the strategies read and update: fixed client settings, plus a replaceable
 * environment and current token.
 */
namespace Dax.Optimizer.Client.Core.Authentication
{
    internal interface IAuthenticationSettings
    {
        IDaxOptimizerClientSettings ClientSettings { get; }

        IDaxOptimizerEnvironment? Environment { get; set; }

        IAuthenticationToken? CurrentToken { get; set; }
    }
}
