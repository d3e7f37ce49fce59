/*
 * Declares the git operations the wrapper offers. Queries return typed results such as
 * BranchesResult, StatusResult and InitResult, which carry GitResult's success flag and git's
 * error text. Commands return a plain Task. Every method is asynchronous and takes an optional
 * cancellation token that defaults to none. WorkingDirectory is settable, while
 * GetRepositoryAsync, StatusAsync and HasTrackedFilesAsync also take a path or folder of their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace GitCliWrapper;

/// <summary>
/// The git operations that <see cref="GitCli"/> runs through the git command line.
/// </summary>
public interface IGitCli
{
    string? WorkingDirectory { get; set; }
    Task<Git.RepositoryResult> GetRepositoryAsync(string path, CancellationToken cancellationToken = default);
    Task<IList<string>> GetRemotesAsync(CancellationToken cancellationToken = default);
    Task<Git.BranchesResult> GetBranchesAsync(CancellationToken cancellationToken = default);
    Task<Git.StatusResult> StatusAsync(string? gitDirectory, CancellationToken cancellationToken = default);
    Task<bool> HasTrackedFilesAsync(string folder, CancellationToken cancellationToken = default);
    Task CheckoutAsync(string branch, CancellationToken cancellationToken = default);
    Task CommitAsync(string commitMessage, CancellationToken cancellationToken = default);
    Task PushAsync(CancellationToken cancellationToken = default);
    Task PullAsync(CancellationToken cancellationToken = default);
    Task AbortAsync(Git.GitOperation operation, CancellationToken cancellationToken = default);
    Task FetchAsync(CancellationToken cancellationToken = default);
    Task AddAsync(IEnumerable<string> files, CancellationToken cancellationToken = default);
    Task ResetAsync(IEnumerable<string> files, CancellationToken cancellationToken = default);
    /// <summary>
    /// Passing a single string picks the branch overload above, because a string is not an
    /// IEnumerable&lt;string&gt;. To check out files, wrap even one path in a collection.
    /// </summary>
    Task CheckoutAsync(IEnumerable<string> files, CancellationToken cancellationToken = default);
    Task<Git.InitResult> InitAsync(CancellationToken cancellationToken = default);
    event EventHandler<GitEventArgs>? BeforeGit;
    event EventHandler<GitEventArgs>? AfterGit;
}
