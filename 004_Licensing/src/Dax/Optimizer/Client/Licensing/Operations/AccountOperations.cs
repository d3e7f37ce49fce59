/*
 * Forwards each account call to the matching Account_ method of the API client inherited from
 * OperationsBase. Arguments and the cancellation token pass straight through, and the client's
 * result comes back unchanged. Nothing here validates, caches or retries, so any exception or null
 * comes straight from the client. Every await uses ConfigureAwait(false), so continuations do not
 * resume on the caller's synchronization context.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

internal class AccountOperations(IApiClient apiClient) : OperationsBase(apiClient), IAccountOperations
{
    /// <summary>
    /// Awaits the delete and returns no value.
    /// </summary>
    public async Task DeleteVirtualMembershipAsync(DeleteVirtualMembershipRequest request, CancellationToken cancellationToken = default)
    {
        await ApiClient.Account_DeleteVirtualMembershipAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<Account> GetAccountAsync(CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetAccountAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Looks up one contract by id. GetLicensesAsync and GetLicenseAsync take the same contract id
    /// to scope licenses to that contract.
    /// </summary>
    public async Task<Contract> GetContractAsync(Guid contractId, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetContractAsync(contractId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<Contract>> GetContractsAsync(CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetContractsAsync(cancellationToken).ConfigureAwait(false);
    }

    public async Task<AccountEnvironment> GetAccountEnvironmentAsync(Guid environmentId, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetAccountEnvironmentAsync(environmentId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<AccountEnvironment>> GetAccountEnvironmentsAsync(CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetAccountEnvironmentsAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Both ids are forwarded because the license is addressed within its contract.
    /// </summary>
    public async Task<License> GetLicenseAsync(Guid contractId, Guid licenseId, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetLicenseAsync(contractId, licenseId, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<License>> GetLicensesAsync(Guid contractId, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_GetLicensesAsync(contractId, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Takes nothing but the token, unlike the Organization group's virtual registration, which
    /// needs a request.
    /// </summary>
    public async Task<Account> RegisterAccountAsync(CancellationToken cancellationToken = default)
    {
        return await ApiClient.Account_RegisterAccountAsync(cancellationToken).ConfigureAwait(false);
    }
}
