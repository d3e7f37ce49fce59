using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services;

/// <summary>
/// A snapshot of the length and last write time of the files that a model watch target matches.
/// </summary>
internal sealed class ModelFilesSnapshot
{
    /// <summary>
    /// Paths compare case-insensitively, so one file reached through two filters, or with
    /// differently cased paths, is stored once.
    /// </summary>
    private readonly Dictionary<string, (long Length, DateTime LastWriteTimeUtc)> files = new(StringComparer.OrdinalIgnoreCase);

    private ModelFilesSnapshot()
    {
    }

    /// <summary>
    /// Records every file matching one of the target's filters, in the target folder and, if requested, its subfolders.
    /// </summary>
    /// <returns>An empty snapshot when there is no target or its folder doesn't exist.</returns>
    public static ModelFilesSnapshot Capture(ModelWatchTarget target)
    {
        var snapshot = new ModelFilesSnapshot();

        if (target == null || !Directory.Exists(target.Path))
            return snapshot;

        var enumerationOptions = target.IncludeSubdirectories
            ? SearchOption.AllDirectories
            : SearchOption.TopDirectoryOnly;

        foreach (var filter in target.Filters)
        {
            var root = new DirectoryInfo(target.Path);
            // Overlapping filters overwrite the same key with the same values, so the count
            // matches the distinct files.
            foreach (var file in root.EnumerateFiles(filter, enumerationOptions))
            {
                snapshot.files[file.FullName] = (file.Length, file.LastWriteTimeUtc);
            }
        }

        return snapshot;
    }

    /// <summary>
    /// True when both snapshots saw the same files with the same length and write time, i.e. nothing
    /// relevant changed between the two captures.
    /// </summary>
    public bool SameAs(ModelFilesSnapshot other)
    {
        // Equal counts plus every entry found in the other snapshot mean both hold the same path
        // set; a file added, removed, resized or rewritten makes them differ.
        return files.Count == other.files.Count
            && files.All(f => other.files.TryGetValue(f.Key, out var x) && x.Length == f.Value.Length && x.LastWriteTimeUtc == f.Value.LastWriteTimeUtc);
    }
}
