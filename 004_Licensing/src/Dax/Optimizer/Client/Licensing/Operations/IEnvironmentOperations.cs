/*
 * Declares the environment operation group: creating accounts, contracts and licenses from request
 * objects, listing environments and validating a redemption code. The Environment alias makes the
 * name mean the API model type rather than System.Environment, which the System import would
 * otherwise also bring in.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;
using Environment = Dax.Optimizer.Client.Licensing.Api.Environment;

/// <summary>
/// The environment operations of the licensing client.
/// </summary>
public interface IEnvironmentOperations
{
    Task<AccountEnvironment> CreateAccountAsync(CreateAccountRequest request, CancellationToken cancellationToken = default);

    Task<Contract> CreateContractAsync(CreateContractRequest request, CancellationToken cancellationToken = default);

    Task<License> CreateLicenseAsync(CreateLicenseRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Because of the alias above, this returns API Environment models.
    /// </summary>
    Task<ICollection<Environment>> GetEnvironmentsAsync(CancellationToken cancellationToken = default);

    Task<RedemptionCodeValidation> ValidateRedemptionCodeAsync(ValidateRedemptionCodeRequest request, CancellationToken cancellationToken = default);
}
