using Microsoft.Win32;
using System;
using System.IO;
using System.Runtime.Versioning;

namespace GitCliWrapper;

public static class GitCliHelper
{
    /// <summary>
    /// Find the Git executable via the PATH environment variable and, on Windows, the "Git for Windows" registry key.
    /// This function takes more CPU cycles - better call once and cache the result.
    /// </summary>
    /// <returns>The fully-qualified path to the git executable or null if none was found.</returns>
    public static string? LocateGit()
    {
        string? locatedOnPath = LocateGit(Environment.GetEnvironmentVariable("PATH"));
        // PATH is searched first on every platform. The registry is only consulted on Windows, and
        // only when PATH yields nothing.
        if (locatedOnPath is not null || !OperatingSystem.IsWindows())
        {
            return locatedOnPath;
        }

        // The Git for Windows installer records its install location in the registry.
        using RegistryKey _32BitRegistryRoot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        // The search order is 64-bit machine, then current user, then the 32-bit machine view. The
        // first install with an existing cmd\git.exe wins.
        return LocateGitForWindows(Registry.LocalMachine, GitForWindowsKey)
               ?? LocateGitForWindows(Registry.CurrentUser, GitForWindowsKey)
               ?? LocateGitForWindows(_32BitRegistryRoot, GitForWindowsKey);
    }

    private const string GitForWindowsKey = @"SOFTWARE\GitForWindows";

    [SupportedOSPlatform("windows")]
    internal static string? LocateGitForWindows(RegistryKey root, string subKey)
    {
        using RegistryKey? key = root.OpenSubKey(subKey);
        // InstallPath holds the installation folder of Git for Windows.
        if (key?.GetValue("InstallPath") is not string installPath
            || !Path.IsPathFullyQualified(installPath))
        {
            return null;
        }
        // Only <INSTALLPATH>\cmd\git.exe is used.
        string gitExe = Path.Combine(installPath, "cmd", "git.exe");
        return File.Exists(gitExe) ? gitExe : null;
    }

    internal static string? LocateGit(string? searchPath)
    {
        if (string.IsNullOrEmpty(searchPath))
        {
            return null;
        }

        foreach (string element in searchPath.Split(Path.PathSeparator))
        {
            // Quotes are allowed around PATH entries, as in "C:\Program Files\Git\cmd".
            string directory = element.Trim().Trim('"');
            if (directory.Length == 0 || !Path.IsPathFullyQualified(directory))
            {
                // Empty and relative entries would resolve against the current folder.
                continue;
            }

            // The executable is "git.exe" on Windows and "git" on systems whose executables
            // have no extension.
            string candidate = Path.Combine(directory, OperatingSystem.IsWindows() ? "git.exe" : "git");
            if (File.Exists(candidate))
            {
                return candidate;
            }
        }

        return null;
    }

    /// <summary>
    /// Walk from <paramref name="path"/> towards the root and report whether any folder holds a GIT administrative area.
    /// </summary>
    /// <remarks>
    /// No git process is started; only the file system is checked for a ".git" folder or file.
    /// </remarks>
    internal static bool HasGitAncestor(string path)
    {
        // The walk goes up to and includes the root. DirectoryInfo.Parent of the root is null,
        // which ends the loop.
        for (DirectoryInfo? folder = new(path); folder is not null; folder = folder.Parent)
        {
            string marker = Path.Combine(folder.FullName, ".git"); // "gitdir:" files point at worktrees and submodules
            if (Directory.Exists(marker) || File.Exists(marker))
            {
                return true;
            }
        }

        return false;
    }
}
