/*
 * Forwards environment-level calls to the API client's Environment_ methods and returns each
 * result as received. These calls create accounts, contracts and licenses, list environments and
 * validate redemption codes. Request objects are handed on by reference with no local checks.
 */
namespace Dax.Optimizer.Client.Licensing.Operations;

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Licensing.Api;
using Environment = Dax.Optimizer.Client.Licensing.Api.Environment;

internal class EnvironmentOperations(IApiClient apiClient) : OperationsBase(apiClient), IEnvironmentOperations
{
    public async Task<AccountEnvironment> CreateAccountAsync(CreateAccountRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Environment_CreateAccountAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<Contract> CreateContractAsync(CreateContractRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Environment_CreateContractAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<License> CreateLicenseAsync(CreateLicenseRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Environment_CreateLicenseAsync(request, cancellationToken).ConfigureAwait(false);
    }

    public async Task<ICollection<Environment>> GetEnvironmentsAsync(CancellationToken cancellationToken = default)
    {
        return await ApiClient.Environment_GetEnvironmentsAsync(cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// The validation outcome comes back from the client as a RedemptionCodeValidation, and nothing
    /// is checked locally.
    /// </summary>
    public async Task<RedemptionCodeValidation> ValidateRedemptionCodeAsync(ValidateRedemptionCodeRequest request, CancellationToken cancellationToken = default)
    {
        return await ApiClient.Environment_ValidateRedemptionCodeAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
