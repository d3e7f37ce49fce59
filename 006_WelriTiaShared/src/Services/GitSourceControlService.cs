/*
 * Keeps a snapshot of git status for the repository that holds the model, and runs git commands
 * against that repository through an IGitCli. SetupAsync finds the repository, points the CLI at
 * its top level, checks for remotes and reads a first status. Mutating calls then end by calling
 * UpdateStatusAsync, which rebuilds the snapshot; RunAsync does this even when its action throws.
 * UpdateStatusAsync replaces the snapshot as a whole. It either splits the status entries into
 * modified, staged and conflicted folder trees, or stores only a failure. The counts,
 * CommitBlocked and the tree properties all read that one field, and StatusChanged tells listeners
 * it was swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GitCliWrapper;
using Git = GitCliWrapper.Git;

namespace WelriTia.Shared.Services;

/// <summary>
/// One status read held as a single value: either a status with its three trees and branch and no
/// Failure, or only a Failure with every other member null.
/// </summary>
internal sealed record GitSnapshot(
    Git.StatusResult? Status,
    GitFolder? Modified,
    GitFolder? Staged,
    GitFolder? Conflicted,
    Git.Branch? CurrentBranch,
    GitStatusFailure? Failure)
{
    /// <summary>
    /// The all-null snapshot, used before setup, after Reset, and as the base that failure
    /// snapshots copy with a Failure set.
    /// </summary>
    public static readonly GitSnapshot Empty = new(null, null, null, null, null, null);
}

/// <summary>
/// TimedOutAfter is set only when the status read was cancelled by the status timeout; for git
/// errors it stays null.
/// </summary>
internal sealed record GitStatusFailure(string Message, TimeSpan? TimedOutAfter);

/// <summary>
/// FilesToStage holds every modified or untracked file. OutsideModelFolder is the part of it
/// outside the model folder. When the status refresh failed, Failure is set and both lists come out
/// empty because Modified is null.
/// </summary>
internal sealed record GitCommitPlan(
    IReadOnlyList<GitFile> FilesToStage,
    IReadOnlyList<GitFile> OutsideModelFolder,
    GitStatusFailure? Failure);

/// <summary>
/// Thrown when a pull or push after an already-made commit fails; Step names which one, and the
/// message is the inner git error's message.
/// </summary>
internal sealed class GitCommitFollowUpException : GitException
{
    public GitCommitFollowUp Step { get; }

    public GitCommitFollowUpException(GitCommitFollowUp step, Exception innerException)
        : base(innerException.Message, innerException)
    {
        Step = step;
    }
}

/// <summary>
/// Git state and operations for the repository that holds the current model, on the git command
/// line (GitCli). Every change made through it reads the status again.
/// </summary>
internal sealed class GitSourceControlService : IGitService
{
    /// <summary>
    /// A status read still running after this is cancelled and recorded as a timeout failure
    /// instead of blocking callers.
    /// </summary>
    private static readonly TimeSpan StatusTimeout = TimeSpan.FromSeconds(30);

    private readonly IGitCli git;
    private readonly IFeatureSwitchService featureSwitches;
    private readonly ITelemetry telemetry;
    /// <summary>
    /// Replaced whole by UpdateStatusAsync, SetupAsync and Reset, never changed in place; every
    /// status-derived property reads through it.
    /// </summary>
    private GitSnapshot snapshot = GitSnapshot.Empty;

    public GitSourceControlService(IGitCli git, IFeatureSwitchService featureSwitches, ITelemetry telemetry)
    {
        this.git = git;
        this.featureSwitches = featureSwitches;
        this.telemetry = telemetry;
        // Read once here; later changes to the switch are only seen through RefreshEnabled.
        Enabled = featureSwitches.GitIntegrationPreview;
    }

    public GitFolder Staged => snapshot.Staged;
    public GitFolder Modified => snapshot.Modified;
    public GitFolder Conflicted => snapshot.Conflicted;
    /// <summary>
    /// The counts walk the tree on each read and count what Bfs yields; with no tree, for example
    /// after a failed status, they are 0.
    /// </summary>
    public int ConflictedCount => Conflicted?.Bfs().Count() ?? 0;
    public int ModifiedCount => Modified?.Bfs().Count() ?? 0;
    public int StagedCount => Staged?.Bfs().Count() ?? 0;
    public Git.GitOperation OperationInProgress => snapshot.Status?.OperationInProgress ?? Git.GitOperation.None;
    /// <summary>
    /// For example, a single conflicted file or a rebase in progress blocks committing even if
    /// other files are staged.
    /// </summary>
    public bool CommitBlocked => ConflictedCount > 0 || OperationInProgress != Git.GitOperation.None;
    public bool HasRemote { get; private set; }
    public bool Enabled { get; private set; }
    public bool IsActive => Repository?.State == Git.RepositoryState.Found;
    public Git.RepositoryResult Repository { get; private set; }
    public string WorkingDirectory { get; private set; }
    public string ModelFolderPrefix => Repository?.Prefix;
    public Git.Branch CurrentBranch => snapshot.CurrentBranch;
    public GitStatusFailure StatusFailure => snapshot.Failure;
    public bool HasStatus => snapshot.Status != null;

    public event EventHandler StatusChanged;
    public event EventHandler EnabledChanged;

    /// <summary>
    /// A path that exists but that git neither tracks nor lists as untracked is ignored.
    /// </summary>
    public bool IsIgnoredGitPath(string gitPath)
    {
        if (!IsActive) return false;
        var path = Path.Combine(Repository.TopLevel, gitPath.Replace('/', Path.DirectorySeparatorChar));
        if (!File.Exists(path) && !Directory.Exists(path)) return false;
        // An untracked entry equal to the path or below it means git sees the path. For example,
        // "docs/" is trimmed to "docs" and matches an untracked "docs/a.md" through "docs/", so it
        // is not ignored.
        if (Modified?.Bfs().Any(f => f.Status.HasFlag(Git.FileStatus.Untracked) && (f.GitPath == gitPath || f.GitPath.StartsWith(gitPath.TrimEnd('/') + "/"))) == true) return false;
        // Otherwise, a path that has no tracked files under it is treated as ignored; this waits
        // synchronously for git's answer.
        return !git.HasTrackedFilesAsync(gitPath).GetAwaiter().GetResult();
    }

    public void RefreshEnabled()
    {
        var enabled = featureSwitches.GitIntegrationPreview;
        if (enabled == Enabled) return;
        Enabled = enabled;
        // Raised only when the switch's value actually changed.
        EnabledChanged?.Invoke(this, EventArgs.Empty);
    }

    public Git.GitOperation ReadOperationInProgress() =>
        Repository?.GitDirectory is { } gitDirectory ? GitCli.OperationInProgressIn(gitDirectory) : Git.GitOperation.None;

    public void Reset()
    {
        Repository = null;
        WorkingDirectory = null;
        HasRemote = false;
        snapshot = GitSnapshot.Empty;
        // Raised so views drop the old trees and counts.
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Finds the repository that holds the model file or folder at path; git then runs at the
    /// repository's top level, so paths are in Git's form.
    /// </summary>
    public async Task SetupAsync(string path)
    {
        // A file path is replaced by its directory; any other path is used as given.
        WorkingDirectory = File.Exists(path) ? Path.GetDirectoryName(path) : path;
        Repository = await git.GetRepositoryAsync(WorkingDirectory).ConfigureAwait(false);
        // Cleared before the IsActive check, so trees from a previous repository never outlive the
        // switch.
        snapshot = GitSnapshot.Empty;
        if (!IsActive)
        {
            HasRemote = false;
            StatusChanged?.Invoke(this, EventArgs.Empty);
            return;
        }

        // All later git commands run from the top level, which is why status paths and GitPath
        // values are relative to it.
        git.WorkingDirectory = Repository.TopLevel;
        HasRemote = (await git.GetRemotesAsync().ConfigureAwait(false)).Count > 0;
        await UpdateStatusAsync(true).ConfigureAwait(false);
    }

    public async Task UpdateStatusAsync(bool raiseEvent)
    {
        // Does nothing, and raises no event, when there is no repository.
        if (!IsActive) return;
        using var timeout = new CancellationTokenSource(StatusTimeout);
        try
        {
            var status = await git.StatusAsync(Repository.GitDirectory, timeout.Token).ConfigureAwait(false);
            // A file both staged and changed again in the working tree appears in both Modified
            // and Staged. Conflicted files appear only in Conflicted.
            snapshot = !status.Success
                ? GitSnapshot.Empty with { Failure = new GitStatusFailure(status.ErrorMessage, null) }
                : new GitSnapshot(status,
                    Tree(status.Files.Where(f => !f.Status.HasFlag(Git.FileStatus.Conflicted) && (f.Status & (Git.FileStatus.WorkingTreeFileModified | Git.FileStatus.Untracked)) != 0)),
                    Tree(status.Files.Where(f => !f.Status.HasFlag(Git.FileStatus.Conflicted) && f.Status.HasFlag(Git.FileStatus.Staged))),
                    Tree(status.Files.Where(f => f.Status.HasFlag(Git.FileStatus.Conflicted))),
                    status.Branch, null);
        }
        catch (OperationCanceledException) when (timeout.IsCancellationRequested)
        {
            // Only a cancellation whose own timeout token fired is turned into a failure snapshot;
            // any other cancellation propagates.
            snapshot = GitSnapshot.Empty with { Failure = new GitStatusFailure("git status did not answer in time.", StatusTimeout) };
        }
        catch (GitException ex)
        {
            // Git errors are reported to telemetry and kept as StatusFailure instead of thrown, so
            // callers of mutating methods still complete.
            telemetry.TrackException(ex, "GitSourceControlService:UpdateStatusAsync");
            snapshot = GitSnapshot.Empty with { Failure = new GitStatusFailure(ex.Message, null) };
        }

        // Raised after a success and after either handled failure alike.
        if (raiseEvent) StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The entries as a folder tree under the repository's top level.
    /// </summary>
    private GitFolder Tree(IEnumerable<Git.StatusEntry> entries)
    {
        var topLevel = Repository.TopLevel;
        var root = new GitFolder(Path.GetFileName(topLevel), topLevel, "");
        // Keyed by git path, with the root under "", so each folder is created once however many
        // entries share it.
        var folders = new Dictionary<string, GitFolder> { [""] = root };
        foreach (var entry in entries)
        {
            // For "a/b/c.txt", the loop creates or reuses folders "a" and "a/b", and the file is
            // then added under "a/b"; a path with no "/" goes straight under the root.
            var parts = entry.Path.Split('/');
            var parent = root;
            for (var i = 0; i < parts.Length - 1; i++)
            {
                var gitPath = string.Join("/", parts.Take(i + 1));
                if (!folders.TryGetValue(gitPath, out var folder))
                {
                    folders[gitPath] = folder = new GitFolder(parts[i], Path.Combine(topLevel, gitPath.Replace('/', Path.DirectorySeparatorChar)), gitPath);
                    parent.Add(folder);
                }
                parent = folder;
            }
            parent.Add(new GitFile(parts[parts.Length - 1], Path.Combine(topLevel, entry.Path.Replace('/', Path.DirectorySeparatorChar)), entry.Path, entry.OriginalPath, entry.Status));
        }
        return root;
    }

    /// <summary>
    /// Repeats the full setup on the last working directory, including the remote check.
    /// </summary>
    public Task RetryAsync() => SetupAsync(WorkingDirectory);

    public async Task SetCurrentBranchAsync(Git.Branch branch, bool raiseEvent, CancellationToken cancellationToken = default)
    {
        // If the checkout throws, the status is not refreshed.
        await git.CheckoutAsync(branch.Name, cancellationToken).ConfigureAwait(false);
        await UpdateStatusAsync(raiseEvent).ConfigureAwait(false);
    }

    /// <summary>
    /// Everything modified or untracked is staged; files outside the model's folder are listed so
    /// the user can confirm them.
    /// </summary>
    public async Task<GitCommitPlan> PlanCommitAllAsync()
    {
        // Refreshed without an event, so the plan reflects the working tree at this moment.
        await UpdateStatusAsync(false).ConfigureAwait(false);
        var files = Modified?.Bfs().ToList() ?? new List<GitFile>();
        return new GitCommitPlan(files, GitSelection.OutsideFolder(files, ModelFolderPrefix), StatusFailure);
    }

    public async Task CommitAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default)
    {
        // With nothing to stage, the commit takes whatever is already in the index.
        if (filesToStage.Count > 0)
            await git.AddAsync(filesToStage.Select(f => f.GitPath), cancellationToken).ConfigureAwait(false);
        await git.CommitAsync(commitMessage, cancellationToken).ConfigureAwait(false);
        await UpdateStatusAsync(raiseEvent).ConfigureAwait(false);
    }

    public async Task CommitAndPushAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default)
    {
        // The commit's own refresh raises no event; only the last step honours raiseEvent.
        await CommitAsync(commitMessage, filesToStage, false, cancellationToken).ConfigureAwait(false);
        await FollowUpAsync(GitCommitFollowUp.Push, () => git.PushAsync(cancellationToken), raiseEvent).ConfigureAwait(false);
    }

    public async Task CommitAndSyncAsync(string commitMessage, IReadOnlyList<GitFile> filesToStage, bool raiseEvent, CancellationToken cancellationToken = default)
    {
        await CommitAsync(commitMessage, filesToStage, false, cancellationToken).ConfigureAwait(false);
        // Pull runs before push so the push includes what was pulled; a failed pull stops before
        // pushing.
        await FollowUpAsync(GitCommitFollowUp.Pull, () => git.PullAsync(cancellationToken), false).ConfigureAwait(false);
        await FollowUpAsync(GitCommitFollowUp.Push, () => git.PushAsync(cancellationToken), raiseEvent).ConfigureAwait(false);
    }

    /// <summary>
    /// A step after a commit that has been made: its failure tells which step failed.
    /// </summary>
    private async Task FollowUpAsync(GitCommitFollowUp step, Func<Task> action, bool raiseEvent)
    {
        try
        {
            await action().ConfigureAwait(false);
        }
        catch (GitException ex)
        {
            // On failure the status is refreshed with an event whatever raiseEvent says, because
            // the commit already happened, and the error is wrapped with the step that failed.
            await UpdateStatusAsync(true).ConfigureAwait(false);
            throw new GitCommitFollowUpException(step, ex);
        }
        await UpdateStatusAsync(raiseEvent).ConfigureAwait(false);
    }

    /// <summary>
    /// Push, pull and fetch always raise StatusChanged afterwards, even when they throw.
    /// </summary>
    public Task PushAsync(CancellationToken cancellationToken = default) => RunAsync(() => git.PushAsync(cancellationToken), true);
    public Task PullAsync(CancellationToken cancellationToken = default) => RunAsync(() => git.PullAsync(cancellationToken), true);
    public Task FetchAsync(CancellationToken cancellationToken = default) => RunAsync(() => git.FetchAsync(cancellationToken), true);

    public Task SyncAsync(CancellationToken cancellationToken = default) => RunAsync(async () =>
    {
        await git.PullAsync(cancellationToken).ConfigureAwait(false);
        // Runs only if the pull succeeded; the status is refreshed either way.
        await git.PushAsync(cancellationToken).ConfigureAwait(false);
    }, true);

    public Task AbortOperationAsync(Git.GitOperation operation, CancellationToken cancellationToken = default) =>
        RunAsync(() => git.AbortAsync(operation, cancellationToken), true);

    public Task StageAsync(IEnumerable<GitObject> selection, bool raiseEvent) =>
        RunAsync(() => git.AddAsync(GitSelection.Files(selection).Select(f => f.GitPath)), raiseEvent);

    public Task UnstageAsync(IEnumerable<GitObject> selection, bool raiseEvent) =>
        RunAsync(() => git.ResetAsync(GitSelection.Files(selection).Select(f => f.GitPath)), raiseEvent);

    /// <summary>
    /// Staged changes are unstaged first, then the tracked files are restored from the index.
    /// </summary>
    public Task UndoChangesAsync(IEnumerable<GitObject> selection, bool raiseEvent) => RunAsync(async () =>
    {
        var restore = GitSelection.PlanUndo(selection, ModelFolderPrefix).Restore;
        var staged = restore.Where(f => f.Status.HasFlag(Git.FileStatus.Staged)).Select(f => f.GitPath).ToList();
        // Staged paths are unstaged first, so the index no longer holds their staged change when
        // the working files are restored from it.
        if (staged.Count > 0) await git.ResetAsync(staged).ConfigureAwait(false);
        if (restore.Count > 0) await git.CheckoutAsync(restore.Select(f => f.GitPath)).ConfigureAwait(false);
    }, raiseEvent);

    public Task IgnoreAsync(IEnumerable<GitObject> selection, bool raiseEvent) => RunAsync(() =>
    {
        GitIgnoreFile.Append(Path.Combine(Repository.TopLevel, GitIgnoreFile.FileName),
            selection.Select(o => GitIgnoreFile.PathPattern(o.GitPath, o is GitFolder)));
        return Task.CompletedTask;
    }, raiseEvent);

    public Task IgnoreExtensionAsync(string extension, bool raiseEvent) => RunAsync(() =>
    {
        GitIgnoreFile.Append(Path.Combine(Repository.TopLevel, GitIgnoreFile.FileName), new[] { GitIgnoreFile.ExtensionPattern(extension) });
        return Task.CompletedTask;
    }, raiseEvent);

    public Task DeleteUntrackedAsync(IReadOnlyList<GitFile> files, bool raiseEvent) => RunAsync(() =>
    {
        // Only untracked files are deleted; tracked files in the list are passed over without
        // error.
        foreach (var file in files.Where(f => f.Status.HasFlag(Git.FileStatus.Untracked)))
            File.Delete(file.Path);
        return Task.CompletedTask;
    }, raiseEvent);

    /// <summary>
    /// Only untracked files can be ignored: git keeps tracking a file that is ignored later.
    /// </summary>
    public bool CanIgnore(IEnumerable<GitObject> selection)
    {
        var files = GitSelection.Files(selection);
        // An empty selection cannot be ignored.
        return files.Count > 0 && files.All(f => f.Status.HasFlag(Git.FileStatus.Untracked));
    }

    public async Task<IList<Git.Branch>> GetLocalBranchesAsync() =>
        (await git.GetBranchesAsync().ConfigureAwait(false)).LocalBranches.ToList();

    private async Task RunAsync(Func<Task> action, bool raiseEvent)
    {
        try
        {
            await action().ConfigureAwait(false);
        }
        finally
        {
            // Runs in finally so the snapshot is rebuilt even when the action throws; the
            // exception still propagates afterwards.
            await UpdateStatusAsync(raiseEvent).ConfigureAwait(false);
        }
    }
}
