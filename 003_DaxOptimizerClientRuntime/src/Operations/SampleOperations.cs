/*
 * Wraps sample workspace ids in request objects and sends them through the shared API client;
 * listing needs no arguments. Enable and disable both return the resulting Workspace from the
 * client.
 */
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations for the sample workspaces.
    /// </summary>
    internal class SampleOperations : OperationsBase, ISampleOperations
    {
        public SampleOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Workspace> DisableSampleWorkspaceAsync(string sampleWorkspaceId, CancellationToken cancellationToken = default)
        {
            // The id goes into a request body rather than being passed as a separate argument; it
            // is not checked here, so a null id is placed in the request as is.
            var request = new DisableSampleWorkspaceRequest
            {
                Id = sampleWorkspaceId,
            };

            return await ApiClient.Sample_DisableSampleWorkspaceAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Workspace> EnableSampleWorkspaceAsync(string sampleWorkspaceId, CancellationToken cancellationToken = default)
        {
            // Same shape as disable, but built with the enable request type.
            var request = new EnableSampleWorkspaceRequest
            {
                Id = sampleWorkspaceId,
            };

            return await ApiClient.Sample_EnableSampleWorkspaceAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<ICollection<SampleWorkspace>> GetSampleWorkspacesAsync(CancellationToken cancellationToken = default)
        {
            return await ApiClient.Sample_GetSampleWorkspacesAsync(cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
