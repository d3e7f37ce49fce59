/*
 * Declares reads of one contract, its job summary and a page of contracts, plus a contract update,
 * matching IApiClient's Contract_ calls.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IContractOperations
    {
        Task<Contract> GetContractAsync(string contractId, CancellationToken cancellationToken = default);
        Task<ContractJobSummary> GetContractJobSummaryAsync(string contractId, CancellationToken cancellationToken = default);
        /// <summary>
        /// A single PageFilter takes the place of IApiClient's maxRows and continuationToken pair.
        /// </summary>
        Task<ContractPage> GetContractsAsync(PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<Contract> UpdateContractAsync(string contractId, UpdateContractRequest request, CancellationToken cancellationToken = default);
    }
}
