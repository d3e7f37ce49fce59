/*
 * Declares listing sample workspaces and toggling one on or off, with each toggle returning the
 * affected Workspace.
 */
using Dax.Optimizer.Client.Runtime.Api;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface ISampleOperations
    {
        /// <summary>
        /// Takes a bare sampleWorkspaceId where IApiClient takes a request object.
        /// </summary>
        Task<Workspace> DisableSampleWorkspaceAsync(string sampleWorkspaceId, CancellationToken cancellationToken = default);
        Task<Workspace> EnableSampleWorkspaceAsync(string sampleWorkspaceId, CancellationToken cancellationToken = default);
        Task<ICollection<SampleWorkspace>> GetSampleWorkspacesAsync( CancellationToken cancellationToken = default);
    }
}
