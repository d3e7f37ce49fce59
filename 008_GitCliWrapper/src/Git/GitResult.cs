namespace GitCliWrapper.Git;

/// <summary>
/// Base of every result: successful unless built through <see cref="FromError{T}"/> or a failure factory.
/// </summary>
public class GitResult
{
    public bool Success { get; protected set; } = true;

    /// <summary>
    /// git's own error text when <see cref="Success"/> is false.
    /// </summary>
    public string? ErrorMessage { get; protected set; }

    public static T FromError<T>(string errorMessage) where T : GitResult, new()
        => new T { Success = false, ErrorMessage = errorMessage };
}

/// <summary>
/// Outcome of "git init".
/// </summary>
public class InitResult : GitResult
{
    /// <summary>
    /// True when the folder already held a repository and git re-initialized it.
    /// </summary>
    public bool Reinitialized { get; init; }
}
