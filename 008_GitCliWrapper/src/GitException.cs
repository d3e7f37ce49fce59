using System;

namespace GitCliWrapper;

/// <summary>
/// Exception thrown when a GIT command didn't complete with exit code 0.
/// </summary>
public class GitException : Exception
{
    public GitException(string message) : base(message) { }
    public GitException(string message, Exception innerException) : base(message, innerException) { }
}

/// <summary>
/// Exception when an operation requires git.exe and none was found
/// </summary>
#pragma warning disable CA1032
public class GitNotFoundException : GitException
{
    /// <summary>
    /// GitException is the base class, so a catch for GitException also sees a missing executable.
    /// </summary>
    public GitNotFoundException() : base("git.exe was not found. Install Git for Windows, or set the path to git.exe in the preferences.")
    {
    }
}
#pragma warning restore CA1032
