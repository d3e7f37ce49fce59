/*
 * Passes license queries straight to the shared API client: the caller's licenses, one contract's
 * licenses, and the usage of one license within a contract. No argument checks or changes to the
 * results happen here.
 */
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control licenses and contracts.
    /// </summary>
    internal class LicenseOperations :
        OperationsBase,
        ILicenseOperations
    {
        public LicenseOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<ICollection<License>> GetLicensesAsync(CancellationToken cancellationToken = default)
        {
            return await ApiClient.License_GetLicensesAsync(cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ICollection<License>> GetContractLicensesAsync(string contractId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.License_GetContractLicensesAsync(contractId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<LicenseUsage> GetLicenseUsageAsync(string contractId, string licenseId, CancellationToken cancellationToken = default)
        {
            // Both ids are forwarded in contract, then license, order.
            return await ApiClient.License_GetLicenseUsageAsync(contractId, licenseId, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
