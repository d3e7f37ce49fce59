/*
 * Describes a Git integration over a repository working directory. It exposes status as three
 * GitFolder groups (staged, modified, conflicted) with their counts, along with the current
 * branch, whether a remote exists, any operation in progress and a status failure. Changes to
 * status and to enablement are announced through the StatusChanged and EnabledChanged events.
 * Repository work is asynchronous: setup from a path, status refresh, branch switching, three
 * commit variants, push, pull, sync, fetch and aborting an operation. Selection-based methods
 * stage, unstage, undo or ignore GitObject items, and CanIgnore takes the same selection type as
 * IgnoreAsync.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using GitCliWrapper;
using Git = GitCliWrapper.Git;
using WelriTia.PropertyGridUI;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal interface IGitService
    {
        GitFolder Staged { get; }
        GitFolder Modified { get; }
        GitFolder Conflicted { get; }

        int ConflictedCount { get; }
        Git.GitOperation OperationInProgress { get; }

        public bool CommitBlocked { get; }
        int ModifiedCount { get; }
        int StagedCount { get; }
        bool HasRemote { get; }
        bool Enabled { get; }

        bool IsIgnoredGitPath(string gitPath);

        void RefreshEnabled();
        bool IsActive { get; }
        Git.RepositoryResult Repository { get; }
        string WorkingDirectory { get; }
        string ModelFolderPrefix { get; }
        Git.Branch CurrentBranch { get; }
        GitStatusFailure StatusFailure { get; }
        bool HasStatus { get; }
        Git.GitOperation ReadOperationInProgress();
        event EventHandler StatusChanged;
        event EventHandler EnabledChanged;
        void Reset();
        Task SetupAsync(string path);
        Task UpdateStatusAsync(bool raiseEvent);
        Task RetryAsync();
        Task SetCurrentBranchAsync(Git.Branch branch, bool raiseEvent, CancellationToken cancellationToken = default);
        Task<GitCommitPlan> PlanCommitAllAsync();
        /// <summary>
        /// The three commit variants share one signature: a message, the files to stage, a
        /// raiseEvent flag and an optional cancellation token that defaults to none.
        /// </summary>
        Task CommitAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default);
        Task CommitAndPushAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default);
        Task CommitAndSyncAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, System.Threading.CancellationToken cancellationToken = default);
        Task PushAsync(System.Threading.CancellationToken cancellationToken = default);
        Task PullAsync(System.Threading.CancellationToken cancellationToken = default);
        Task SyncAsync(System.Threading.CancellationToken cancellationToken = default);
        Task FetchAsync(CancellationToken cancellationToken = default);
        Task AbortOperationAsync(Git.GitOperation operation, System.Threading.CancellationToken cancellationToken = default);
        Task StageAsync(IEnumerable<GitObject> selection, bool raiseEvent);
        Task UnstageAsync(IEnumerable<GitObject> selection, bool raiseEvent);
        Task UndoChangesAsync(IEnumerable<GitObject> selection, bool raiseEvent);
        Task IgnoreAsync(IEnumerable<GitObject> selection, bool raiseEvent);
        Task IgnoreExtensionAsync(string extension, bool raiseEvent);
        /// <summary>
        /// Unlike the selection methods above, this takes only GitFile items, passed as a read-only
        /// list.
        /// </summary>
        Task DeleteUntrackedAsync(IReadOnlyList<GitFile> files, bool raiseEvent);
        bool CanIgnore(IEnumerable<GitObject> selection);
        Task<IList<Git.Branch>> GetLocalBranchesAsync();
    }
}
