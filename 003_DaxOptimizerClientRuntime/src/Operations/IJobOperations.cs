/*
 * Declares creating, reading and paging jobs and fetching a job's file, each job addressed by
 * workspace, workspace model and VPAX identifiers, in that order.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IJobOperations
    {
        Task<Job> CreateJobAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);
        Task<Job> GetJobAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns a plain Stream and takes a bool exportVpax, where IApiClient's
        /// Job_GetJobFileAsync returns a FileResponse and takes a string fileType.
        /// </summary>
        Task<Stream> GetJobFileAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, bool exportVpax = false, CancellationToken cancellationToken = default);
        Task<JobPage> GetJobsAsync(string workspaceId, string workspaceModelId, string vpaxId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
    }
}
