/*
 * Declares the organization operation group, which mostly addresses accounts by accountId. It
 * registers, updates and deletes virtual accounts, manages their virtual memberships, and reads
 * their members, memberships, contracts, environments and licenses. Most of the reads accept an
 * optional environmentId.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

/// <summary>
/// The organization operations of the licensing client.
/// </summary>
public interface IOrganizationOperations
{
    Task<VirtualMembership> CreateAccountVirtualMembershipAsync(Guid accountId, CreateAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default);

    Task DeleteAccountVirtualMembershipAsync(Guid accountId, DeleteAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default);

    Task DeleteAccountVirtualAsync(Guid accountId, CancellationToken cancellationToken = default);

    /// <summary>
    /// This is the only read here without an accountId. environmentId defaults to null, which
    /// leaves it unset for the call.
    /// </summary>
    Task<ICollection<Account>> GetAccountsAsync(Guid? environmentId = null, CancellationToken cancellationToken = default);

    Task<ICollection<VirtualMember>> GetAccountVirtualMembersAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default);

    Task<ICollection<VirtualMembership>> GetAccountVirtualMembershipsAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default);

    Task<ICollection<Contract>> GetContractsAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default);

    Task<ICollection<AccountEnvironment>> GetAccountEnvironmentsAsync(Guid accountId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Licenses need both the account ID and the contract ID, unlike the account group's
    /// GetLicensesAsync, which takes the contract alone.
    /// </summary>
    Task<ICollection<License>> GetLicensesAsync(Guid accountId, Guid contractId, Guid? environmentId = null, CancellationToken cancellationToken = default);

    /// <summary>
    /// Registration takes no accountId and returns an Account. The update and delete methods then
    /// address an existing account by its ID.
    /// </summary>
    Task<Account> RegisterAccountVirtualAsync(RegisterAccountVirtualRequest request, CancellationToken cancellationToken = default);

    Task<Account> UpdateAccountVirtualAsync(Guid accountId, UpdateAccountVirtualRequest request, CancellationToken cancellationToken = default);
}
