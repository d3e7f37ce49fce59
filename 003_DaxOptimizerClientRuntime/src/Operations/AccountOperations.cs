/*
 * Forwards account and personal access token calls to the shared API client, one method per
 * endpoint, with no checks or transformation of its own. Each result is awaited and returned
 * unchanged. The optional page filter on the membership listing is unpacked into its MaxRows and
 * ContinuationToken values.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations for account data and API keys.
    /// </summary>
    internal sealed class AccountOperations :
        OperationsBase,
        IAccountOperations
    {
        /// <summary>
        /// The client is kept by the base class and reached through the ApiClient property.
        /// </summary>
        public AccountOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<PersonalAccessToken> CreatePersonalAccessTokenAsync(CreatePersonalAccessTokenRequest request, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Account_CreatePersonalAccessTokenAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeletePersonalAccessTokenAsync(DeletePersonalAccessTokenRequest request, CancellationToken cancellationToken = default)
        {
            // Completes without a value; an exception from the client call propagates to the
            // caller through the await.
            await ApiClient.Account_DeletePersonalAccessTokenAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Account> GetAccountAsync(CancellationToken cancellationToken = default)
        {
            return await ApiClient.Account_GetAccountAsync(cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ICollection<PersonalAccessToken>> GetPersonalAccessTokensAsync(CancellationToken cancellationToken = default)
        {
            return await ApiClient.Account_GetPersonalAccessTokensAsync(cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<VirtualMembershipPage> GetAccountMembershipsAsync(
            PageFilter? pageFilter = null,
            CancellationToken cancellationToken = default)
        {
            // The public name speaks of account memberships, but the call goes to the client's
            // virtual memberships method. With a null filter, both MaxRows and ContinuationToken
            // are passed as null.
            return await ApiClient.Account_GetVirtualMembershipsAsync(
                    pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
