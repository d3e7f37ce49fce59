/*
 * Declares create, read, update and delete of models plus a per-model job summary and paging, with
 * every call scoped by a contractId that comes first, as in IApiClient's Model_ calls.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IModelOperations
    {
        Task<Model> CreateModelAsync(string contractId, CreateModelRequest request, CancellationToken cancellationToken = default);
        Task DeleteModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default);
        Task<Model> GetModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default);
        Task<ModelJobSummary> GetModelJobSummaryAsync(string contractId, string modelId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Paging uses one PageFilter, left at default when omitted, instead of IApiClient's
        /// maxRows and continuationToken.
        /// </summary>
        Task<ModelPage> GetModelsAsync(string contractId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<Model> UpdateModelAsync(string contractId, string modelId, UpdateModelRequest request, CancellationToken cancellationToken = default);
    }
}
