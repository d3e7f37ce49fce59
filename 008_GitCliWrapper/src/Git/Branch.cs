namespace GitCliWrapper.Git;

/// <summary>
/// A local or remote branch. <see cref="Name"/> is the short name, e.g. "main" or "origin/main".
/// </summary>
public sealed record Branch(string Name)
{
    /// <summary>The full ref name, e.g. "refs/heads/main".</summary>
    public string? CanonicalName { get; init; }
    public bool IsRemote { get; init; }
    /// <summary>True for the branch that is checked out.</summary>
    public bool IsHead { get; init; }
    /// <summary>The commit the branch points at; null for a branch with no commit yet.</summary>
    public string? CommitId { get; init; }
    /// <summary>The short name of the upstream branch, e.g. "origin/main".</summary>
    public string? Upstream { get; init; }
    /// <summary>True when the upstream is configured but no longer exists.</summary>
    public bool UpstreamGone { get; init; }
    public int Ahead { get; init; }
    public int Behind { get; init; }
    /// <summary>The subject line of the commit the branch points at.</summary>
    public string? Subject { get; init; }
}

/// <summary>
/// Outcome of listing the branches.
/// </summary>
public class BranchesResult : GitResult
{
    /// <summary>The checked-out branch, or null when HEAD is detached.</summary>
    public Branch? Head { get; init; }
    public System.Collections.Generic.IReadOnlyList<Branch> LocalBranches { get; init; } = [];
    public System.Collections.Generic.IReadOnlyList<Branch> RemoteBranches { get; init; } = [];
}
