namespace GitCliWrapper.Git;

/// <summary>
/// Detection outcome for a folder. The setters are private, so instances only come from Found or
/// Failed.
/// </summary>
public class RepositoryResult : GitResult
{
    /// <summary>
    /// The state of the repository detection.
    /// </summary>
    public RepositoryState State { get; private set; }

    /// <summary>
    /// The top-level directory of the repository.
    /// </summary>
    public string? TopLevel { get; private set; }

    /// <summary>
    /// The relative path from the top-level to the current directory.
    /// </summary>
    public string? Prefix { get; private set; }

    /// <summary>
    /// The path to the .git directory.
    /// </summary>
    public string? GitDirectory { get; private set; }

    /// <summary>
    /// Builds a successful detection. All three paths are required and are stored exactly as given,
    /// with no normalisation or existence check.
    /// </summary>
    public static RepositoryResult Found(string topLevel, string prefix, string gitDirectory)
    {
        // Success and ErrorMessage are not set here, so they keep whatever defaults GitResult
        // gives them.
        return new RepositoryResult
        {
            State = RepositoryState.Found,
            TopLevel = topLevel,
            Prefix = prefix,
            GitDirectory = gitDirectory
        };
    }

    /// <summary>
    /// Builds a failed detection with Success set to false. TopLevel, Prefix and GitDirectory stay
    /// null, so callers should check State or Success before reading the paths. The state passed in
    /// is stored as given, so it should be one of the failure states rather than Found.
    /// </summary>
    public static RepositoryResult Failed(RepositoryState state, string? errorMessage = null)
    {
        return new RepositoryResult
        {
            State = state,
            Success = false,
            ErrorMessage = errorMessage
        };
    }
}

/// <summary>
/// The type of conflict encountered when performing git operations.
/// Maps to Git's native conflict status codes (UU, AA, DD, AU, UA, UD, DU).
/// </summary>
public enum ConflictKind
{
    /// <summary>
    /// Both incoming and current branch deleted the file.
    /// Maps to git status: `DD`.
    /// </summary>
    BothDeleted,

    /// <summary>
    /// The current branch added the file and the incoming branch deleted it.
    /// Maps to git status: `AU`.
    /// </summary>
    AddedByUs,

    /// <summary>
    /// The incoming branch deleted the file and current branch modified it.
    /// Maps to git status: `UD`.
    /// </summary>
    DeletedByThem,

    /// <summary>
    /// The incoming branch added the file and current branch deleted it.
    /// Maps to git status: `UA`.
    /// </summary>
    AddedByThem,

    /// <summary>
    /// The current branch deleted the file and incoming branch modified it.
    /// Maps to git status: `DU`.
    /// </summary>
    DeletedByUs,

    /// <summary>
    /// Both incoming branch and current branch added the file.
    /// Maps to git status: `AA`.
    /// </summary>
    BothAdded,

    /// <summary>
    /// Both incoming branch and current branch modified the file at the same time.
    /// Maps to git status: `UU`.
    /// </summary>
    BothModified
}

/// <summary>
/// The current state of a repository.
/// </summary>
public enum RepositoryState
{
    /// <summary>
    /// The directory exists but is not in a git repository.
    /// </summary>
    NotARepository,

    /// <summary>
    /// A valid git repository was found.
    /// </summary>
    Found,

    /// <summary>
    /// Git executable was not found or not accessible.
    /// </summary>
    GitNotFound,

    /// <summary>
    /// The state could not be determined due to an error.
    /// </summary>
    Error
}

/// <summary>
/// The operation currently in progress in the repository, if any.
/// </summary>
public enum GitOperation
{
    /// <summary>
    /// No merge, rebase, cherry-pick or revert is in progress.
    /// </summary>
    None,
    Merge,
    Rebase,
    CherryPick,
    Revert
}
