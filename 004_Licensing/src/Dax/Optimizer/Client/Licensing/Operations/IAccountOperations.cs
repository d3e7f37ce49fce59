/*
 * Declares the account operation group: reads of the caller's account, contracts, environments and
 * licenses, plus account registration and removal of a virtual membership. Licenses are addressed
 * under a contract, so license reads take the contract ID first.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;

/// <summary>
/// The account operations of the licensing client.
/// </summary>
public interface IAccountOperations
{
    Task DeleteVirtualMembershipAsync(DeleteVirtualMembershipRequest request, CancellationToken cancellationToken = default);

    Task<Account> GetAccountAsync(CancellationToken cancellationToken = default);

    Task<Contract> GetContractAsync(Guid contractId, CancellationToken cancellationToken = default);

    Task<ICollection<Contract>> GetContractsAsync(CancellationToken cancellationToken = default);

    Task<AccountEnvironment> GetAccountEnvironmentAsync(Guid environmentId, CancellationToken cancellationToken = default);

    Task<ICollection<AccountEnvironment>> GetAccountEnvironmentsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// A license is identified by its contract ID together with its own ID. GetLicensesAsync lists
    /// the licenses of one contract.
    /// </summary>
    Task<License> GetLicenseAsync(Guid contractId, Guid licenseId, CancellationToken cancellationToken = default);

    Task<ICollection<License>> GetLicensesAsync(Guid contractId, CancellationToken cancellationToken = default);

    Task<Account> RegisterAccountAsync(CancellationToken cancellationToken = default);
}
