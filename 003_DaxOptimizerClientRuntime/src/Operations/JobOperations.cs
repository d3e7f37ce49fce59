/*
 * Forwards job calls to the shared API client, except for the job file download. That method
 * builds its own GET request and route and asks the client for a response stream. Identifiers go
 * into the route in workspace, model, vpax, job order, each escaped with Uri.EscapeDataString.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Net.Http.Headers;
using System.Text;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control jobs.
    /// </summary>
    internal class JobOperations :
        OperationsBase,
        IJobOperations
    {
        public JobOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Job> CreateJobAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
        {

            return await ApiClient.Job_CreateJobAsync(workspaceId, workspaceModelId, vpaxId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Job> GetJobAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Job_GetJobAsync(workspaceId, workspaceModelId, vpaxId, jobId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Stream> GetJobFileAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, bool exportVpax = false, CancellationToken cancellationToken = default)
        {
            // RequestUri stays null because the path is handed to the client separately. The using
            // declaration disposes the request when the method returns, after the awaited call has
            // completed.
            using var apiRequest = new HttpRequestMessage();
            
            apiRequest.RequestUri = null;
            apiRequest.Method = HttpMethod.Get;

            // Asks for binary content rather than JSON.
            apiRequest.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/octet-stream"));

            var path = new StringBuilder();
            // Each placeholder is replaced with the escaped id, so an id such as "a/b" becomes
            // "a%2Fb" and stays within a single route segment.
            path.Append("/v1/job/{workspaceId}/{workspaceModelId}/{vpaxId}/{jobId}/file")
                .Replace("{workspaceId}", Uri.EscapeDataString(workspaceId))
                .Replace("{workspaceModelId}", Uri.EscapeDataString(workspaceModelId))
                .Replace("{vpaxId}", Uri.EscapeDataString(vpaxId))
                .Replace("{jobId}", Uri.EscapeDataString(jobId));

            // Appended after the replacements, so the query string is never touched by them; with
            // exportVpax true, the path ends in "/file?fileType=vpax".
            if (exportVpax)
            {
                path.Append("?fileType=vpax");
            }

            // The flag goes to the client as an argument as well as appearing in the query string.
            return await ApiClient.GetResponseStream(apiRequest, path.ToString(), exportVpax, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<JobPage> GetJobsAsync(string workspaceId, string workspaceModelId, string vpaxId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Job_GetJobsAsync(workspaceId, workspaceModelId, vpaxId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
