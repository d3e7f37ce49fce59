/*
 * Forwards model calls for a contract to the shared API client, one method per endpoint, returning
 * each result unchanged. Every method takes the contract id first. Get, update, delete and job
 * summary also take the model id, while create takes only a request body. Listing unpacks the
 * optional page filter into MaxRows and ContinuationToken.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control models.
    /// </summary>
    internal class ModelOperations :
        OperationsBase,
        IModelOperations
    {
        public ModelOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Model> CreateModelAsync(string contractId, CreateModelRequest request, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Model_CreateModelAsync(contractId, request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
        {
            // Completes without a value; an exception from the client call propagates to the
            // caller through the await.
            await ApiClient.Model_DeleteModelAsync(contractId, modelId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Model> GetModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Model_GetModelAsync(contractId, modelId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ModelJobSummary> GetModelJobSummaryAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
        {
            // Returns the job summary for one model, keyed by contract id and model id.
            return await ApiClient.Model_GetModelJobSummaryAsync(contractId, modelId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ModelPage> GetModelsAsync(string contractId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // With a null filter, both paging values are sent as null.
            return await ApiClient.Model_GetModelsAsync(contractId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Model> UpdateModelAsync(string contractId, string modelId, UpdateModelRequest request, CancellationToken cancellationToken = default)
        {
            // Arguments go in contract, model, request order, matching the client method's
            // signature.
            return await ApiClient.Model_UpdateModelAsync(contractId, modelId, request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
