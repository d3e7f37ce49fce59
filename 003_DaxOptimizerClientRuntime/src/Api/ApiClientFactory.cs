#pragma warning disable 1591

namespace Dax.Optimizer.Client.Runtime.Api
{
    using Dax.Optimizer.Client.Core;
    using Dax.Optimizer.Client.Core.Authentication;

    /// <summary>
    /// Builds the runtime API client that every operations group of one runtime client shares.
    /// </summary>
    internal sealed class ApiClientFactory : IApiClientFactory
    {
        public IApiClient CreateClient(IAuthenticationFactory authenticationFactory, IDaxOptimizerClientSettings clientSettings, HttpMessageHandler httpMessageHandler)
            => new ApiClient(authenticationFactory, clientSettings, httpMessageHandler);
    }
}
