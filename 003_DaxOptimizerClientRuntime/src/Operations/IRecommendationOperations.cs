/*
 * Declares recommendation calls scoped to a workspace and workspace model, with both identifiers
 * leading each signature as in IApiClient's Recommendation_ calls.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IRecommendationOperations
    {
        Task<Recommendation> CreateRecommendationAsync(string workspaceId, string workspaceModelId, CreateRecommendationRequest request, CancellationToken cancellationToken = default);
        /// <summary>
        /// Delete names its target through the request body rather than an identifier argument, and
        /// update does likewise.
        /// </summary>
        Task DeleteRecommendationAsync(string workspaceId, string workspaceModelId, DeleteRecommendationRequest request, CancellationToken cancellationToken = default);
        /// <summary>
        /// Single reads key the recommendation by a fingerprint string rather than an identifier.
        /// </summary>
        Task<Recommendation> GetRecommendationAsync(string workspaceId, string workspaceModelId, string fingerprint, CancellationToken cancellationToken = default);
        Task<RecommendationPage> GetRecommendationsAsync(string workspaceId, string workspaceModelId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<Recommendation> UpdateRecommendationAsync(string workspaceId, string workspaceModelId, UpdateRecommendationRequest request, CancellationToken cancellationToken = default);
    }
}
