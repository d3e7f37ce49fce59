/*
 * Forwards workspace calls to the shared API client, covering workspaces themselves, the models
 * inside a workspace and the shares of a workspace. Every method except create and the top-level
 * listing takes the workspace id first, and methods on a single model or share add that id after
 * it. Listing methods split the optional page filter into MaxRows and ContinuationToken, sending
 * null for both when no filter is given. All results are returned unchanged.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control workspaces, their models and their shares.
    /// </summary>
    internal class WorkspaceOperations :
        OperationsBase,
        IWorkspaceOperations
    {
        public WorkspaceOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Workspace> CreateWorkspaceAsync(CreateWorkspaceRequest request, CancellationToken cancellationToken = default)
        {
            // This method and GetWorkspacesAsync are the only ones here that take no workspace id.
            return await ApiClient.Workspace_CreateWorkspaceAsync(request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspaceShare> CreateWorkspaceShareAsync(string workspaceId, CreateWorkspaceShareRequest request, CancellationToken cancellationToken = default)
        {
            // The share is created under the given workspace, and the request carries its details
            // unchanged.
            return await ApiClient.Workspace_CreateWorkspaceShareAsync(workspaceId, request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteWorkspaceAsync(string workspaceId, CancellationToken cancellationToken = default)
        {
            // Deleting a workspace and deleting one of its shares are separate calls; this one
            // takes only the workspace id.
            await ApiClient.Workspace_DeleteWorkspaceAsync(workspaceId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteWorkspaceShareAsync(string workspaceId, string workspaceShareId, CancellationToken cancellationToken = default)
        {
            // Removes a single share, identified by workspace id and then share id.
            await ApiClient.Workspace_DeleteWorkspaceShareAsync(workspaceId, workspaceShareId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspaceModel> GetWorkspaceModelAsync(string workspaceId, string workspaceModelId, CancellationToken cancellationToken = default)
        {
            // Keyed by workspace id and workspace model id, unlike ModelOperations, which keys
            // models by contract id and model id.
            return await ApiClient.Workspace_GetWorkspaceModelAsync(workspaceId, workspaceModelId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspaceModelPage> GetWorkspaceModelsAsync(string workspaceId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // Lists the models of one workspace; with a null filter, both paging values are sent
            // as null.
            return await ApiClient.Workspace_GetWorkspaceModelsAsync(workspaceId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspacePage> GetWorkspacesAsync(PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // Top-level listing with no workspace id; paging is handled the same way as in the
            // other listings.
            return await ApiClient.Workspace_GetWorkspacesAsync(pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspaceSharePage> GetWorkspaceSharesAsync(string workspaceId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // Lists the shares of one workspace; with a null filter, both paging values are sent
            // as null.
            return await ApiClient.Workspace_GetWorkspaceSharesAsync(workspaceId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Workspace> UpdateWorkspaceAsync(string workspaceId, UpdateWorkspaceRequest request, CancellationToken cancellationToken = default)
        {
            // The request object goes to the client unchanged, and the updated Workspace is
            // returned as received.
            return await ApiClient.Workspace_UpdateWorkspaceAsync(workspaceId, request, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<WorkspaceModel> UpdateWorkspaceModelAsync(string workspaceId, string workspaceModelId, UpdateWorkspaceModelRequest request, CancellationToken cancellationToken = default)
        {
            // Updates a model as it appears inside the workspace, addressed by workspace id and
            // workspace model id, with the request passed last.
            return await ApiClient.Workspace_UpdateWorkspaceModelAsync(workspaceId, workspaceModelId, request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
