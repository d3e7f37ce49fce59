#pragma warning disable 1591

namespace Dax.Optimizer.Client.Licensing.Api
{
    using Dax.Optimizer.Client.Core;
    using Dax.Optimizer.Client.Core.Authentication;

    /// <summary>
    /// Builds the licensing API client that every operations group of one licensing client shares.
    /// </summary>
    internal sealed class ApiClientFactory : IApiClientFactory
    {
        public IApiClient CreateClient(IAuthenticationFactory authenticationFactory, IDaxOptimizerClientSettings clientSettings, HttpMessageHandler httpMessageHandler)
            => new ApiClient(authenticationFactory, clientSettings, httpMessageHandler);
    }
}
