/*
 * Declares the account calls: creating, listing and deleting personal access tokens and reading
 * the account, each shaped like its Account_ counterpart on IApiClient.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IAccountOperations
    {
        Task<PersonalAccessToken> CreatePersonalAccessTokenAsync(CreatePersonalAccessTokenRequest request, CancellationToken cancellationToken = default);
        Task DeletePersonalAccessTokenAsync(DeletePersonalAccessTokenRequest request, CancellationToken cancellationToken = default);
        Task<Account> GetAccountAsync(CancellationToken cancellationToken = default);
        Task<ICollection<PersonalAccessToken>> GetPersonalAccessTokensAsync(CancellationToken cancellationToken = default);
        /// <summary>
        /// Takes one PageFilter, left at default when omitted, where IApiClient's matching call
        /// takes maxRows and a continuationToken.
        /// </summary>
        Task<VirtualMembershipPage> GetAccountMembershipsAsync(PageFilter pageFilter = default, CancellationToken cancellationToken = default);
    }
}
