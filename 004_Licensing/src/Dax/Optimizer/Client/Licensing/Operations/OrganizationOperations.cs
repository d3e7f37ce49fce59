/*
 * Forwards organization-level calls to the API client's Organization_ methods, most of which act
 * on an account chosen by id. These calls register, update and delete virtual accounts, manage
 * their virtual memberships, and list accounts, members, memberships, contracts, environments and
 * licenses. Each method passes its arguments and token straight through and returns the client's
 * result, using ConfigureAwait(false) on every await. Optional environmentId parameters default to
 * null and are forwarded as null, which leaves any filtering to the client.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

internal class OrganizationOperations(IApiClient apiClient) : OperationsBase(apiClient), IOrganizationOperations
{
    /// <summary>
    /// The account id and the request travel as separate arguments: the id addresses the account,
    /// and the request describes the membership.
    /// </summary>
    public async Task<VirtualMembership> CreateAccountVirtualMembershipAsync(Guid accountId, CreateAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_CreateAccountVirtualMembershipAsync(accountId, request, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Completes without a value. Both the account id and the request naming the membership to
    /// remove are forwarded.
    /// </summary>
    public async Task DeleteAccountVirtualMembershipAsync(Guid accountId, DeleteAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default)
    {
        await ApiClient.Organization_DeleteAccountVirtualMembershipAsync(accountId, request, cancellationToken).ConfigureAwait(false);
    }

    public async Task DeleteAccountVirtualAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        await ApiClient.Organization_DeleteAccountVirtualAsync(accountId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// When environmentId is omitted, null is sent and the call names no environment.
    /// </summary>
    public async Task<ICollection<Account>> GetAccountsAsync(Guid? environmentId = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetAccountsAsync(environmentId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<VirtualMember>> GetAccountVirtualMembersAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetAccountVirtualMembersAsync(accountId, environmentId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<VirtualMembership>> GetAccountVirtualMembershipsAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetAccountVirtualMembershipsAsync(accountId, environmentId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<Contract>> GetContractsAsync(Guid accountId, Guid? environmentId = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetContractsAsync(accountId, environmentId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<AccountEnvironment>> GetAccountEnvironmentsAsync(Guid accountId, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetAccountEnvironmentsAsync(accountId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Needs both an account id and a contract id, one more than
    /// AccountOperations.GetLicensesAsync, which takes only the contract id.
    /// </summary>
    public async Task<ICollection<License>> GetLicensesAsync(Guid accountId, Guid contractId, Guid? environmentId = null, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_GetLicensesAsync(accountId, contractId, environmentId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Creates a virtual account from a request alone, with no account id, and returns an Account.
    /// UpdateAccountVirtualAsync and DeleteAccountVirtualAsync then address accounts by id.
    /// </summary>
    public async Task<Account> RegisterAccountVirtualAsync(RegisterAccountVirtualRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_RegisterAccountVirtualAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<Account> UpdateAccountVirtualAsync(Guid accountId, UpdateAccountVirtualRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Organization_UpdateAccountVirtualAsync(accountId, request, cancellationToken).ConfigureAwait(false);
    }
}
