/*
 * Declares VPAX create, read, update, delete, paging and file download, each scoped by workspace
 * and workspace model identifiers, following IApiClient's Vpax_ calls.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IVpaxOperations
    {
        /// <summary>
        /// Takes a CreateVpaxRequest where IApiClient's Vpax_CreateVpaxAsync takes the raw body
        /// Stream.
        /// </summary>
        Task<Vpax> CreateVpaxAsync(string workspaceId, string workspaceModelId, CreateVpaxRequest request, CancellationToken cancellationToken = default);
        Task DeleteVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);
        Task<Vpax> GetVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a Stream where IApiClient's matching call returns a FileResponse.
        /// </summary>
        Task<Stream> GetVpaxFileAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Paging goes through one PageFilter, left at default when omitted.
        /// </summary>
        Task<VpaxPage> GetVpaxsAsync(string workspaceId, string workspaceModelId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<Vpax> UpdateVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, UpdateVpaxRequest request, CancellationToken cancellationToken = default);
    }
}
