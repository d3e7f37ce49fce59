/*
 * Puts an inner GitSourceControlService behind IGitService and drives it from the model manager:
 * each ModelLoaded event runs SetupAsync with the manager's ModelBaseDirectory, and each
 * ModelUnloaded event calls Reset. SetupAsync turns a null or empty directory into a reset instead
 * of a setup. Every other property, method and event passes straight through to the inner service,
 * so repository state, status counts and events live there and nowhere in this class.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GitCliWrapper;
using WelriTia.Shared.Services;
using Git = GitCliWrapper.Git;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// The program's source control: 006's git service for the repository that holds the loaded
    /// model. It follows the model manager: a model loaded from disk sets the repository up from the
    /// model's folder, closing the model resets it.
    /// </summary>
    internal sealed class GitService : IGitService
    {
        /// <summary>
        /// Holds all repository and status state. It is built once in the constructor and never
        /// replaced, so setup and reset only change what it holds.
        /// </summary>
        private readonly GitSourceControlService inner;
        private readonly IModelManagerService modelManager;

        public GitService(IGitCli git, IFeatureSwitchService featureSwitches, ITelemetry telemetry, IModelManagerService modelManager)
        {
            // The inner service is created before the model manager handlers are attached, so a
            // load or unload event raised later always finds it in place.
            inner = new GitSourceControlService(git, featureSwitches, telemetry);
            this.modelManager = modelManager;
            // The directory is read when the event fires, not when the handler is attached. The
            // async lambda returns to the event raiser at its first await, so the raiser goes on
            // before setup finishes, and status read right after a load can still describe the
            // earlier state.
            modelManager.ModelLoaded += async (s, e) => await SetupAsync(modelManager.ModelBaseDirectory);
            // Reset is synchronous, so the repository state is cleared before the unload event
            // returns.
            modelManager.ModelUnloaded += (s, e) => Reset();
        }

        /// <summary>A model that is not on disk (a new model, or one on a server) has no repository.</summary>
        public Task SetupAsync(string path)
        {
            // A null or empty path resets the inner service rather than handing it on. An earlier
            // model's repository is dropped, and the inner service is never set up with an empty
            // folder.
            if (string.IsNullOrEmpty(path))
            {
                inner.Reset();
                // There is no work to wait for here, so an already completed task goes back.
                return Task.CompletedTask;
            }
            // The inner task is returned as it is, so its faults and its completion reach the
            // caller unchanged.
            return inner.SetupAsync(path);
        }

        public void Reset() => inner.Reset();

        public GitFolder Staged => inner.Staged;
        public GitFolder Modified => inner.Modified;
        public GitFolder Conflicted => inner.Conflicted;
        public int ConflictedCount => inner.ConflictedCount;
        public Git.GitOperation OperationInProgress => inner.OperationInProgress;
        public bool CommitBlocked => inner.CommitBlocked;
        public int ModifiedCount => inner.ModifiedCount;
        public int StagedCount => inner.StagedCount;
        public bool HasRemote => inner.HasRemote;
        public bool Enabled => inner.Enabled;
        public bool IsIgnoredGitPath(string gitPath) => inner.IsIgnoredGitPath(gitPath);
        public void RefreshEnabled() => inner.RefreshEnabled();
        public bool IsActive => inner.IsActive;
        public Git.RepositoryResult Repository => inner.Repository;
        public string WorkingDirectory => inner.WorkingDirectory;
        public string ModelFolderPrefix => inner.ModelFolderPrefix;
        public Git.Branch CurrentBranch => inner.CurrentBranch;
        public GitStatusFailure StatusFailure => inner.StatusFailure;
        public bool HasStatus => inner.HasStatus;
        public Git.GitOperation ReadOperationInProgress() => inner.ReadOperationInProgress();
        /// <summary>
        /// The add and remove accessors attach handlers to the inner service's events directly.
        /// This class keeps no handler list, so removing a handler here removes it there too.
        /// </summary>
        public event EventHandler StatusChanged { add => inner.StatusChanged += value; remove => inner.StatusChanged -= value; }
        public event EventHandler EnabledChanged { add => inner.EnabledChanged += value; remove => inner.EnabledChanged -= value; }
        /// <summary>
        /// raiseEvent is handed on unchanged, so whether StatusChanged fires is decided by the
        /// inner service.
        /// </summary>
        public Task UpdateStatusAsync(bool raiseEvent) => inner.UpdateStatusAsync(raiseEvent);
        public Task RetryAsync() => inner.RetryAsync();
        /// <summary>
        /// A token left out defaults to CancellationToken.None, so such a call cannot be cancelled
        /// through this argument. The same holds for the other token parameters below.
        /// </summary>
        public Task SetCurrentBranchAsync(Git.Branch branch, bool raiseEvent, CancellationToken cancellationToken = default) => inner.SetCurrentBranchAsync(branch, raiseEvent, cancellationToken);
        public Task<GitCommitPlan> PlanCommitAllAsync() => inner.PlanCommitAllAsync();
        public Task CommitAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default) => inner.CommitAsync(commitMessage, filesToStage, raiseEvent, cancellationToken);
        public Task CommitAndPushAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default) => inner.CommitAndPushAsync(commitMessage, filesToStage, raiseEvent, cancellationToken);
        public Task CommitAndSyncAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, System.Threading.CancellationToken cancellationToken = default) => inner.CommitAndSyncAsync(commitMessage, filesToStage, raiseEvent, cancellationToken);
        public Task PushAsync(System.Threading.CancellationToken cancellationToken = default) => inner.PushAsync(cancellationToken);
        public Task PullAsync(System.Threading.CancellationToken cancellationToken = default) => inner.PullAsync(cancellationToken);
        public Task SyncAsync(System.Threading.CancellationToken cancellationToken = default) => inner.SyncAsync(cancellationToken);
        public Task FetchAsync(CancellationToken cancellationToken = default) => inner.FetchAsync(cancellationToken);
        public Task AbortOperationAsync(Git.GitOperation operation, System.Threading.CancellationToken cancellationToken = default) => inner.AbortOperationAsync(operation, cancellationToken);
        public Task StageAsync(IEnumerable<GitObject> selection, bool raiseEvent) => inner.StageAsync(selection, raiseEvent);
        public Task UnstageAsync(IEnumerable<GitObject> selection, bool raiseEvent) => inner.UnstageAsync(selection, raiseEvent);
        public Task UndoChangesAsync(IEnumerable<GitObject> selection, bool raiseEvent) => inner.UndoChangesAsync(selection, raiseEvent);
        public Task IgnoreAsync(IEnumerable<GitObject> selection, bool raiseEvent) => inner.IgnoreAsync(selection, raiseEvent);
        public Task IgnoreExtensionAsync(string extension, bool raiseEvent) => inner.IgnoreExtensionAsync(extension, raiseEvent);
        public Task DeleteUntrackedAsync(IReadOnlyList<GitFile> files, bool raiseEvent) => inner.DeleteUntrackedAsync(files, raiseEvent);
        public bool CanIgnore(IEnumerable<GitObject> selection) => inner.CanIgnore(selection);
        public Task<IList<Git.Branch>> GetLocalBranchesAsync() => inner.GetLocalBranchesAsync();
    }
}
