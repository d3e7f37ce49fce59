/*
 * Declares the discover operation group: looking up one account profile by username, optionally
 * narrowed by tenant type, and listing organization account profiles by a search string and page
 * number.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

/// <summary>
/// The discover operations of the licensing client.
/// </summary>
public interface IDiscoverOperations
{
    Task<AccountProfile> GetAccountAsync(string username, TenantType? tenantType = null, CancellationToken cancellationToken = default);

    Task<ICollection<AccountProfile>> GetOrganizationAccountsAsync(string search, int page, CancellationToken cancellationToken = default);
}
