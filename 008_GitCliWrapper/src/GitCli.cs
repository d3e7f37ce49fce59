using CliWrap;
using CliWrap.Buffered;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GitCliWrapper;

public class GitCli : IGitCli
{
    private readonly IGitCliPreferences preferences;

    public string? WorkingDirectory { get; set; }

    /// <summary>
    /// Returns a GitCli object with a parameterless constructor to locate the git executable
    /// </summary>
    public GitCli() : this(new GitCliPreferences()) { }

    /// <summary>
    /// A preferences container is required. An implementation is delivered with this library.
    /// </summary>
    /// <param name="preferences"></param>
    public GitCli(IGitCliPreferences preferences)
    {
        this.preferences = preferences;
        WorkingDirectory = Environment.CurrentDirectory;
    }

    /// <summary>
    /// Query git for the repository containing <paramref name="path"/>, and report whether it's usable.
    /// </summary>
    public async Task<Git.RepositoryResult> GetRepositoryAsync(
        string path, CancellationToken cancellationToken = default)
    {
        BufferedCommandResult result;
        try
        {
            // Three lines: root, prefix, GIT_DIR
            result = await RunAsync(new[] { "rev-parse", "--show-toplevel", "--show-prefix", "--absolute-git-dir" },
                cancellationToken, path).ConfigureAwait(false);
        }
        catch (GitNotFoundException)
        {
            // A missing executable becomes a result state rather than an exception, so callers can
            // tell "no git" apart from "no repository".
            return GitCliWrapper.Git.RepositoryResult.Failed(GitCliWrapper.Git.RepositoryState.GitNotFound);
        }

        if (result.ExitCode == 0)
        {
            // git may end lines with "\r\n" on Windows, so each line loses a trailing '\r'. Fewer
            // than three lines means the output cannot be trusted and is reported as an error with
            // git's own text.
            string[] lines = result.StandardOutput.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            return lines.Length >= 3
                ? GitCliWrapper.Git.RepositoryResult.Found(ToOsPath(lines[0]), lines[1], ToOsPath(lines[2]))
                : GitCliWrapper.Git.RepositoryResult.Failed(GitCliWrapper.Git.RepositoryState.Error, ErrorMessageOf(result));
        }

        // git found no usable repository. A ".git" marker in *path* or above means git failed for another reason.
        return GitCliHelper.HasGitAncestor(path)
            ? GitCliWrapper.Git.RepositoryResult.Failed(GitCliWrapper.Git.RepositoryState.Error, ErrorMessageOf(result))
            : GitCliWrapper.Git.RepositoryResult.Failed(GitCliWrapper.Git.RepositoryState.NotARepository);
    }

    /// <summary>
    /// Get all remotes in the current repository.
    /// </summary>
    public async Task<IList<string>> GetRemotesAsync(CancellationToken cancellationToken = default)
    {
        BufferedCommandResult result = await RunAsync(["remote"], cancellationToken).ConfigureAwait(false);
        return result.ExitCode == 0 ? StringHelper.SplitLines(result.StandardOutput.Trim()) : Array.Empty<string>();
    }

    /// <summary>
    /// Get the head-branch, local branches and remote-branches.
    /// </summary>
    public async Task<Git.BranchesResult> GetBranchesAsync(CancellationToken cancellationToken = default)
    {
        // --format=...: Use custom format. The leading %(HEAD) is a single star or a space.
        // %(refname) will deliver "refs/heads/mybranchname" or "refs/remotes/origin/mybranchname".
        // %(upstream:short) will deliver "origin/mybranchname".
        // Note: For detached branches, HEAD-character, refname, objectname will deliver the information.
        // For remote branches, it will yield an empty string for upstream:track.
        BufferedCommandResult result = await RunAsync(new[] {
                "for-each-ref",
                "--format=%(HEAD)%00%(refname)%00%(objectname:short)%00%(upstream:short)%00%(upstream:track,nobracket)%00%(contents:subject)",
                "refs/heads", // Only local branches
                "refs/remotes" // and remote branches. refs/tags are not needed.
            },
            cancellationToken).ConfigureAwait(false);
        return result.ExitCode != 0
            ? GitCliWrapper.Git.GitResult.FromError<Git.BranchesResult>(ErrorMessageOf(result))
            : GitOutputParser.ParseBranches(result.StandardOutput);
    }
    
    /// <summary>Converts a git-native (forward-slash) path to the platform's path syntax.</summary>
    private static string ToOsPath(string gitPath) => gitPath.Replace('/', Path.DirectorySeparatorChar);

    /// <summary>
    /// Get a short summary for the current working repository.
    /// </summary>
    public async Task<Git.StatusResult> StatusAsync(string? gitDirectory, CancellationToken cancellationToken = default)
    {
        // --no-optional-locks: at no time will status acquire the index lock.
        // --porcelain=2 machine readable, stable output.
        // --branch shows additional header information prefixed with "# ".
        // --untracked-files=all list all untracked files, not only top-level folders.
        // --z terminate records with NUL, paths are not quoted
        BufferedCommandResult result = await RunAsync(new[] {
                "--no-optional-locks",
                "status",
                "--branch", "--untracked-files=all", "--porcelain=2", "-z"
            },
            cancellationToken).ConfigureAwait(false);
        if (result.ExitCode != 0)
        {
            return GitCliWrapper.Git.GitResult.FromError<Git.StatusResult>(ErrorMessageOf(result));
        }

        Git.StatusResult status = GitCliWrapper.Git.StatusResult.ParseGitStatus(result.StandardOutput);
        // With no git directory given, the marker files cannot be checked, so None is reported.
        status.OperationInProgress = gitDirectory is null
            ? GitCliWrapper.Git.GitOperation.None
            : OperationInProgressIn(gitDirectory);
        return status;
    }

    /// <summary>
    /// Find operations in progress based on marker files in <paramref name="gitDirectory"/>.
    /// </summary>
    public static Git.GitOperation OperationInProgressIn(string gitDirectory)
    {
        string rebaseApply = Path.Combine(gitDirectory, "rebase-apply");
        // A "rebase-apply" folder holding "applying" belongs to "git am", not a rebase, so it is
        // excluded. Rebase is checked before MERGE_HEAD, so a rebase that stopped on a merge
        // commit still reports Rebase.
        if (Directory.Exists(Path.Combine(gitDirectory, "rebase-merge"))
            || Directory.Exists(rebaseApply) && !File.Exists(Path.Combine(rebaseApply, "applying")))
        {
            return GitCliWrapper.Git.GitOperation.Rebase;
        }

        if (File.Exists(Path.Combine(gitDirectory, "MERGE_HEAD")))
        {
            return GitCliWrapper.Git.GitOperation.Merge;
        }

        if (File.Exists(Path.Combine(gitDirectory, "CHERRY_PICK_HEAD")))
        {
            return GitCliWrapper.Git.GitOperation.CherryPick;
        }

        return File.Exists(Path.Combine(gitDirectory, "REVERT_HEAD")) ? GitCliWrapper.Git.GitOperation.Revert : GitCliWrapper.Git.GitOperation.None;
    }

    /// <summary>
    /// Find out if the current repository is tracking at least a single file in this folder.
    /// </summary>
    public async Task<bool> HasTrackedFilesAsync(string folder, CancellationToken cancellationToken = default)
    {
        // --literal-pathspecs: Treat folder as is, otherwise syntax [ab]c* is interpreted as set-syntax as-is.
        // ls-files: List all tracked objects.
        // -z: Terminate records with '\0'
        // --: what follows is a path, not an option.
        BufferedCommandResult result = await RunAsync(new[] { "--literal-pathspecs", "ls-files", "-z", "--", folder }, cancellationToken).ConfigureAwait(false);
        ThrowIfFailed(result);
        // With "-z" any tracked path yields output, so a nonzero length means at least one tracked
        // file. Failure throws instead of answering false.
        return result.StandardOutput.Length > 0;
    }

    /// <summary>
    /// Run "git checkout" to switch to <paramref name="branch"/>.
    /// </summary>
    public async Task CheckoutAsync(string branch, CancellationToken cancellationToken = default)
    {
        // The trailing "--" makes git read the argument as a branch even when a file of the same
        // name exists.
        ThrowIfFailed(await RunAsync(["checkout", branch, "--"], cancellationToken).ConfigureAwait(false));
    }

    /// <summary>
    /// Run "git commit" passing the supplied message.
    /// </summary>
    /// <param name="commitMessage">The commit message</param>
    public async Task CommitAsync(string commitMessage, CancellationToken cancellationToken = default)
    {
        ThrowIfFailed(await RunAsync(["commit", "-m", commitMessage], cancellationToken).ConfigureAwait(false));
    } 

    /// <summary>
    /// Run the "git push" command on the current repository.
    /// </summary>
    public async Task PushAsync(CancellationToken cancellationToken = default)
    {
        ThrowIfFailed(await RunAsync(new[] { "push", "--porcelain" }, cancellationToken).ConfigureAwait(false));
    }

    /// <summary>
    /// Run the "git pull" command on the current repository.
    /// </summary>
    /// <remarks>
    /// When there's no explicit preference for "--rebase" or "--no-rebase" git bails with a warning.
    /// Set the preference with "git config --global pull.rebase [value]"
    /// </remarks>
    public async Task PullAsync(CancellationToken cancellationToken = default)
    {
        // Reading pull.rebase first keeps pull from stopping with its warning when no preference
        // is set. A nonzero exit from "config --get" means the key is absent, and "-c
        // pull.rebase=false" then applies to this one invocation only.
        string[] consistentBehavior =
            (await RunAsync(new[] { "config", "--get", "pull.rebase" }, cancellationToken).ConfigureAwait(false)).ExitCode == 0
            ? ["pull"] // Either "--rebase" or "--no-rebase" was set in the config file.
            : ["-c", "pull.rebase=false", "pull"]; // Short hand notation for "--no-rebase"
        ThrowIfFailed(await RunAsync(consistentBehavior, cancellationToken).ConfigureAwait(false));
    }

    /// <summary>
    /// Abort a merge / rebase / cherry-pick / revert operation.
    /// </summary>
    public async Task AbortAsync(Git.GitOperation operation, CancellationToken cancellationToken = default)
    {
        string command = operation switch
        {
            GitCliWrapper.Git.GitOperation.Merge => "merge",
            GitCliWrapper.Git.GitOperation.Rebase => "rebase",
            GitCliWrapper.Git.GitOperation.CherryPick => "cherry-pick",
            GitCliWrapper.Git.GitOperation.Revert => "revert",
            _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
        };
        ThrowIfFailed(await RunAsync([command, "--abort"], cancellationToken).ConfigureAwait(false));
    }

    /// <summary>
    /// Runs "git fetch" in WorkingDirectory and throws GitException on a nonzero exit.
    /// </summary>
    public async Task FetchAsync(CancellationToken cancellationToken = default)
    {
        ThrowIfFailed(await RunAsync(["fetch"], cancellationToken).ConfigureAwait(false));
    }

    /// <summary>
    /// Stage <paramref name="files"/> for the next commit.
    /// "--force" also picks up files the worktree deliberately ignores.
    /// </summary>
    public Task AddAsync(IEnumerable<string> files, CancellationToken cancellationToken = default) =>
        RunOnPathsAsync(["add", "--force"], files, cancellationToken);

    /// <summary>
    /// Unstage <paramref name="files"/> via "git reset".
    /// </summary>
    public Task ResetAsync(IEnumerable<string> files, CancellationToken cancellationToken = default) =>
        RunOnPathsAsync(["reset"], files, cancellationToken);

    /// <summary>
    /// Restore <paramref name="files"/> in the worktree via "git checkout".
    /// </summary>
    public Task CheckoutAsync(IEnumerable<string> files, CancellationToken cancellationToken = default) =>
        RunOnPathsAsync(["checkout"], files, cancellationToken);

    /// <summary>Runs <paramref name="command"/> over <paramref name="paths"/>, fed NUL-separated on stdin; no paths, no process.</summary>
    private async Task RunOnPathsAsync(string[] command, IEnumerable<string> paths, CancellationToken cancellationToken)
    {
        List<string> list = paths.ToList();
        // An empty list returns without starting git, so an empty selection never acts on the
        // whole tree.
        if (list.Count == 0)
        {
            return; // "git add"/"git reset" would fall back to ".", surprising.
        }

        // Paths travel NUL-separated on stdin rather than as arguments, which avoids command-line
        // length limits and lets names with spaces or newlines pass unchanged.
        // "--literal-pathspecs" stops names such as "[ab]c*" being read as patterns.
        ThrowIfFailed(await ExecuteAsync(
                ["--literal-pathspecs", .. command, "--pathspec-from-file=-", "--pathspec-file-nul"],
                workingDirectory: null, cancellationToken, standardInput: string.Join("\0", list))
            .ConfigureAwait(false));
    }

    /// <summary>
    /// Initializes a new repository at <c>WorkingDirectory</c>.
    /// Repeated calls reinitialize an existing repository.
    /// </summary>
    public async Task<Git.InitResult> InitAsync(CancellationToken cancellationToken = default)
    {
        BufferedCommandResult result = await RunAsync(["init"], cancellationToken).ConfigureAwait(false);
        return result.ExitCode != 0
            ? GitCliWrapper.Git.GitResult.FromError<Git.InitResult>(ErrorMessageOf(result))
            : new Git.InitResult { Reinitialized = result.StandardOutput.StartsWith("Reinit") };
    }

    /// <summary>
    /// Error output of <paramref name="result"/>: both streams trimmed and joined, or a fallback citing the exit code.
    /// </summary>
    internal static string ErrorMessageOf(BufferedCommandResult result)
    {
        // Some git commands print failure text on stdout, so both streams are kept. Empty streams
        // are dropped, and when both are empty the message falls back to the exit code.
        string message = string.Join(Environment.NewLine,
            new[] { result.StandardOutput.Trim(), result.StandardError.Trim() }.Where(s => s.Length > 0));
        return message.Length > 0 ? message : $"git exited with code {result.ExitCode}";
    }

    private static void ThrowIfFailed(BufferedCommandResult result)
    {
        if (result.ExitCode != 0)
        {
            throw new GitException(ErrorMessageOf(result));
        }
    }

    /// <summary>
    /// For test purposes, the tests need to be able to run arbitrary commands.
    /// The result has not been evaluated by exit code, which is why it's not public.
    /// </summary>
    internal Task<BufferedCommandResult> Git(params string[] arguments) => ExecuteAsync(arguments, null, default);

    private Task<BufferedCommandResult> RunAsync(string[] arguments, CancellationToken cancellationToken, string? workingDirectory = null)
        => ExecuteAsync(arguments, workingDirectory, cancellationToken);

    private async Task<BufferedCommandResult> ExecuteAsync(string[] arguments, string? workingDirectory, CancellationToken cancellationToken, string? standardInput = null)
    {
        // The path is resolved before BeforeGit is raised, so a missing git throws
        // GitNotFoundException without any event firing.
        string executable = ResolveGitExecutable();
        GitEventArgs eventArgs = new GitEventArgs(arguments);
        BeforeGit?.Invoke(this, eventArgs);
        try
        {
            return await Cli.Wrap(executable)
                .WithWorkingDirectory(workingDirectory ?? WorkingDirectory!)
                .WithArguments(arguments)
                .WithStandardInputPipe(standardInput is null ? PipeSource.Null : PipeSource.FromString(standardInput, new UTF8Encoding(false)))
                .WithValidation(CommandResultValidation.None)
                .ExecuteBufferedAsync(Encoding.UTF8, cancellationToken)
                .ConfigureAwait(false);
        }
        finally
        {
            // AfterGit runs in finally, so it pairs with BeforeGit even when the process fails or
            // is cancelled.
            AfterGit?.Invoke(this, eventArgs);
        }
    }

    private string ResolveGitExecutable() =>
        string.IsNullOrEmpty(preferences.GitExecutablePath) ? throw new GitNotFoundException() : preferences.GitExecutablePath;

    public event EventHandler<GitEventArgs>? BeforeGit;
    public event EventHandler<GitEventArgs>? AfterGit;
}
