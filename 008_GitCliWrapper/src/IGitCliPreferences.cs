namespace GitCliWrapper;

/// <summary>
/// Preferences that <see cref="GitCli"/> reads before each git run.
/// </summary>
public interface IGitCliPreferences
{
    /// <summary>
    /// The git executable to run, or null (or empty) when none is known.
    /// </summary>
    string? GitExecutablePath { get; }
}
