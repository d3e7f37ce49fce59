/*
 * Forwards recommendation calls for a workspace model to the shared API client, each keyed by
 * workspace id and then workspace model id. A single recommendation is fetched by its fingerprint.
 * Create, update and delete carry a request object instead of a separate recommendation id.
 * Listing splits the optional page filter into MaxRows and ContinuationToken.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control recommendations.
    /// </summary>
    internal class RecommendationOperations :
        OperationsBase,
        IRecommendationOperations
    {
        public RecommendationOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Recommendation> CreateRecommendationAsync(string workspaceId, string workspaceModelId, CreateRecommendationRequest request, CancellationToken cancellationToken = default)
        {
            // The request object is passed through unchanged, and the client's Recommendation is
            // returned as is.
            return await ApiClient.Recommendation_CreateRecommendationAsync(workspaceId, workspaceModelId, request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteRecommendationAsync(string workspaceId, string workspaceModelId, DeleteRecommendationRequest request, CancellationToken cancellationToken = default)
        {
            // Delete takes a request object rather than an id, so whatever identifies the
            // recommendation travels inside that request.
            await ApiClient.Recommendation_DeleteRecommendationAsync(workspaceId, workspaceModelId, request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Recommendation> GetRecommendationAsync(string workspaceId, string workspaceModelId, string fingerprint, CancellationToken cancellationToken = default)
        {
            // The fingerprint is the only per-recommendation key among this class's parameters.
            return await ApiClient.Recommendation_GetRecommendationAsync(workspaceId, workspaceModelId, fingerprint, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<RecommendationPage> GetRecommendationsAsync(string workspaceId, string workspaceModelId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // With a null filter, both paging values are sent as null.
            return await ApiClient.Recommendation_GetRecommendationsAsync(workspaceId, workspaceModelId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Recommendation> UpdateRecommendationAsync(string workspaceId, string workspaceModelId, UpdateRecommendationRequest request, CancellationToken cancellationToken = default)
        {
            // Like delete, update has no recommendation id parameter; the target comes from the
            // request object.
            return await ApiClient.Recommendation_UpdateRecommendationAsync(workspaceId, workspaceModelId, request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
