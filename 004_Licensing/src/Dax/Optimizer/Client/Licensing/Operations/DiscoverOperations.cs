/*
 * Passes account lookups to the API client's Discover_ methods. An omitted tenantType is forwarded
 * as null. Search text and page number go through unchecked, so any range rule for page is
 * enforced past this layer.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

internal class DiscoverOperations(IApiClient apiClient) : OperationsBase(apiClient), IDiscoverOperations
{
    public async Task<AccountProfile> GetAccountAsync(string username, TenantType? tenantType = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Discover_GetAccountAsync(username, tenantType, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<AccountProfile>> GetOrganizationAccountsAsync(string search, int page, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Discover_GetOrganizationAccountsAsync(search, page, cancellationToken).ConfigureAwait(false);
    }
}
