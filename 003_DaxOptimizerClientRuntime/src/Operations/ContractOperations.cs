/*
 * Thin pass-through from contract calls to the shared API client: each method awaits the matching
 * client method and returns its result unchanged. The contract id and any request object are
 * handed over exactly as given, with no checks here.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control licenses and contracts.
    /// </summary>
    internal class ContractOperations :
        OperationsBase,
        IContractOperations
    {
        public ContractOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Contract> GetContractAsync(string contractId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Contract_GetContractAsync(contractId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ContractJobSummary> GetContractJobSummaryAsync(string contractId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Contract_GetContractJobSummaryAsync(contractId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ContractPage> GetContractsAsync(PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // With a null filter, both MaxRows and ContinuationToken are sent as null; otherwise
            // the two filter values pass through unchanged.
            return await ApiClient.Contract_GetContractsAsync(pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Contract> UpdateContractAsync(string contractId, UpdateContractRequest request, CancellationToken cancellationToken = default)
        {
            // The returned Contract is the client's response, not the request object that was
            // passed in.
            return await ApiClient.Contract_UpdateContractAsync(contractId, request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
