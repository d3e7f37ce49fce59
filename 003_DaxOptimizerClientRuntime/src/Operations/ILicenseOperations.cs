/*
 * Declares license reads: the full list with no filter, the licenses of one contract, and one
 * license's usage within a contract, as IApiClient's License_ calls do.
 */
using Dax.Optimizer.Client.Runtime.Api;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface ILicenseOperations
    {
        Task<ICollection<License>> GetLicensesAsync(CancellationToken cancellationToken = default);
        Task<ICollection<License>> GetContractLicensesAsync(string contractId, CancellationToken cancellationToken = default);
        Task<LicenseUsage> GetLicenseUsageAsync(string contractId, string licenseId, CancellationToken cancellationToken = default);
    }
}
