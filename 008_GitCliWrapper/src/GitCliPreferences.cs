using System;
using System.IO;

namespace GitCliWrapper;

/// <summary>
/// An implementation of the 'IGitCliPreferences' interface that uses a configured path and otherwise locates git
/// </summary>
public class GitCliPreferences : IGitCliPreferences
{
    private readonly Func<string?>? configuredPath;
    private string? locatedPath;

    public GitCliPreferences(Func<string?>? configuredPath = null)
    {
        this.configuredPath = configuredPath;
    }

    /// <summary>
    /// Canonical form of a preferences value: trimmed, unquoted, <c>null</c> if nothing is left.
    /// </summary>
    public static string? Normalize(string? configuredPath)
    {
        // Surrounding whitespace is trimmed before quotes, so a value like " \"C:\\git.exe\" "
        // normalizes to C:\git.exe. Whitespace inside the quotes stays.
        return string.IsNullOrWhiteSpace(configuredPath) ? null : configuredPath.Trim().Trim('"');
    }

    /// <summary>
    /// <c>true</c> when a preferences value is present but not an existing file — <see cref="GitExecutablePath"/> falls back to PATH.
    /// </summary>
    public static bool IsIgnored(string? configuredPath)
    {
        string? normalized = Normalize(configuredPath);
        return normalized is not null && !File.Exists(normalized);
    }

    public string? GitExecutablePath
    {
        get
        {
            string? configured = Normalize(configuredPath?.Invoke());
            // A configured path that names no existing file is ignored silently, and the search
            // below is used instead.
            if (configured is not null && File.Exists(configured))
            {
                return configured;
            }

            // Locate again when nothing is cached or the cached executable has gone.
            if (locatedPath is null || !File.Exists(locatedPath))
            {
                locatedPath = GitCliHelper.LocateGit();
            }
            return locatedPath;
        }
    }
}
