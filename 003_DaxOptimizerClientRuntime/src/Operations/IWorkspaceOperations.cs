/*
 * Declares workspace management: creating, updating, deleting and paging workspaces, managing
 * their shares, and reading, updating and paging the workspace models inside them. Each call
 * matches a Workspace_ method on IApiClient, and every one but create and the workspace list is
 * scoped by a leading workspaceId.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Threading;
using System.Threading.Tasks;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    public interface IWorkspaceOperations
    {
        Task<Workspace> CreateWorkspaceAsync(CreateWorkspaceRequest request, CancellationToken cancellationToken = default);
        Task<WorkspaceShare> CreateWorkspaceShareAsync(string workspaceId, CreateWorkspaceShareRequest request, CancellationToken cancellationToken = default);
        Task DeleteWorkspaceAsync(string workspaceId, CancellationToken cancellationToken = default);
        /// <summary>
        /// Shares are removed by their own workspaceShareId under the owning workspace.
        /// </summary>
        Task DeleteWorkspaceShareAsync(string workspaceId, string workspaceShareId, CancellationToken cancellationToken = default);
        Task<WorkspaceModel> GetWorkspaceModelAsync(string workspaceId, string workspaceModelId, CancellationToken cancellationToken = default);
        /// <summary>
        /// The paging calls here each take one PageFilter, left at default when omitted, in place
        /// of IApiClient's maxRows and continuationToken.
        /// </summary>
        Task<WorkspaceModelPage> GetWorkspaceModelsAsync(string workspaceId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<WorkspacePage> GetWorkspacesAsync(PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<WorkspaceSharePage> GetWorkspaceSharesAsync(string workspaceId, PageFilter pageFilter = default, CancellationToken cancellationToken = default);
        Task<Workspace> UpdateWorkspaceAsync(string workspaceId, UpdateWorkspaceRequest request, CancellationToken cancellationToken = default);
        Task<WorkspaceModel> UpdateWorkspaceModelAsync(string workspaceId, string workspaceModelId, UpdateWorkspaceModelRequest request, CancellationToken cancellationToken = default);
    }
}
