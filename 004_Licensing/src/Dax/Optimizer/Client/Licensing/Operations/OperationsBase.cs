/*
 * Holds the single API client that each derived operations group forwards its calls to.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using Dax.Optimizer.Client.Licensing.Api;

internal abstract class OperationsBase
{
    public OperationsBase(IApiClient apiClient)
    {
        ApiClient = apiClient;
    }

    public IApiClient ApiClient { get; }
}
