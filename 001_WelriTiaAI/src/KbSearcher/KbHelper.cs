using System;
using System.IO;
using System.Threading.Tasks;
using WelriTia.Shared.Services;

namespace WelriTia.AI.KbSearcher;

/// <summary>
/// Manages the knowledge base search instance and auto-update lifecycle.
/// Handles threshold checking, background update, and disposal.
/// </summary>
internal sealed class KbHelper : IDisposable
{
    private bool _initialized;

    /// <summary>
    /// The active KB searcher, or null if no KB file is available.
    /// </summary>
    public CorpusSearcher? Searcher { get; private set; }

    /// <summary>
    /// Age of the active KB in days (time since last install/update).
    /// </summary>
    public int KbAgeDays { get; private set; }

    /// <summary>
    /// Whether the last update check found a newer KB that requires a newer app.
    /// </summary>
    public bool UpdateRequiresNewerApp { get; private set; }

    /// <summary>
    /// Initializes the KB helper: optionally checks for updates,
    /// resolves the best KB path, creates the searcher, and calculates age.
    /// </summary>
    public async Task InitializeAsync(
        IKbUpdateService updateService,
        string? aiAssemblyLocation,
        bool checkForUpdates = true)
    {
        // The flag is set before the first await, so a concurrent second call returns at once,
        // possibly before Searcher is assigned.
        if (_initialized) return;
        _initialized = true;

        var userKbPath = Path.Combine(PreferencesService.TE3AppDataPath, "kb.sqlite");
        // With no assembly location, only the user copy is considered.
        var installedKbPath = aiAssemblyLocation is not null
            ? Path.Combine(Path.GetDirectoryName(aiAssemblyLocation)!, "kb.sqlite")
            : null;

        // Check for KB updates (downloads to user data dir if available)
        if (checkForUpdates)
        {
            var kbUpdateResult = await updateService.CheckAndUpdateAsync(userKbPath, installedKbPath);
            // Stays false when checkForUpdates is false.
            UpdateRequiresNewerApp = kbUpdateResult == KbUpdateResult.UnsupportedSchema;
        }

        // Resolve which KB to use: prefer whichever version is higher.
        // User data takes precedence when versions are equal (auto-updated).
        var resolvedPath = ResolveKbPath(userKbPath, installedKbPath);
        if (resolvedPath is not null)
        {
            Searcher = new CorpusSearcher(resolvedPath);
            // Age comes from the file's last write time, truncated to whole days: 47 hours gives
            // 1.
            KbAgeDays = (int)(DateTime.UtcNow - File.GetLastWriteTimeUtc(resolvedPath)).TotalDays;
        }
    }

    /// <summary>
    /// Returns the best KB path when both user and installed exist:
    /// higher version wins; user data wins ties. Falls back to whichever exists.
    /// </summary>
    internal static string? ResolveKbPath(string userKbPath, string? installedKbPath)
    {
        var userExists = File.Exists(userKbPath);
        var installedExists = installedKbPath is not null && File.Exists(installedKbPath);

        if (userExists && installedExists)
        {
            var userVersion = KbUpdateService.GetLocalKbVersion(userKbPath);
            var installedVersion = KbUpdateService.GetLocalKbVersion(installedKbPath!);
            // A missing or unreadable version file counts as 0; ties go to the user copy.
            return installedVersion > userVersion ? installedKbPath : userKbPath;
        }

        if (userExists) return userKbPath;
        return installedExists ? installedKbPath : null;
    }

    public void Dispose()
    {
        // Repeat calls do nothing because Searcher is cleared.
        Searcher?.Dispose();
        Searcher = null;
    }
}
