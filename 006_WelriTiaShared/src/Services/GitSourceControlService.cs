using System;
using System.Collections.Generic;
using GitCliWrapper;
using Git = GitCliWrapper.Git;

namespace WelriTia.Shared.Services;

internal sealed record GitSnapshot(
    Git.StatusResult? Status,
    GitFolder? Modified,
    GitFolder? Staged,
    GitFolder? Conflicted,
    Git.Branch? CurrentBranch,
    GitStatusFailure? Failure)
{
    /// <summary>
    /// All fields null, including Failure, so this shared instance carries no status and no error.
    /// </summary>
    public static readonly GitSnapshot Empty = new(null, null, null, null, null, null);
}

/// <summary>
/// TimedOutAfter is null when the failure was not caused by a timeout.
/// </summary>
internal sealed record GitStatusFailure(string Message, TimeSpan? TimedOutAfter);

internal sealed record GitCommitPlan(
    IReadOnlyList<GitFile> FilesToStage,
    IReadOnlyList<GitFile> OutsideModelFolder,
    GitStatusFailure? Failure);

internal sealed class GitCommitFollowUpException : GitException
{
    /// <summary>
    /// The follow-up step that failed after the commit itself was made.
    /// </summary>
    public GitCommitFollowUp Step { get; }

    public GitCommitFollowUpException(GitCommitFollowUp step, Exception innerException)
        : base(innerException.Message, innerException)
    {
        Step = step;
    }
}
