using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Base class for operations that use the API client.
    /// </summary>
    internal abstract class OperationsBase
    {
        /// <summary>
        /// Initializes the operations base.
        /// </summary>
        /// <param name="apiClient">Dax optimizer API client.</param>
        public OperationsBase(IApiClient apiClient)
        {
            // Stored once and never replaced, so all derived operations share the client given at
            // construction.
            ApiClient = apiClient;
        }

        /// <summary>
        /// Dax optimizer API client.
        /// </summary>
        public IApiClient ApiClient { get; }
    }
}
