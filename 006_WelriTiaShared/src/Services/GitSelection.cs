using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GitCliWrapper.Git;

namespace WelriTia.Shared.Services;

/// <summary>What "Undo uncommitted changes" would do to a selection.</summary>
internal sealed record GitUndoPlan(
    IReadOnlyList<GitFile> Restore,           // tracked, modified
    IReadOnlyList<GitFile> OutsideModelFolder,
    int UntrackedCount);

/// <summary>Shared logic for acting on a selection of files.</summary>
internal static class GitSelection
{
    public static IReadOnlyList<GitFile> Files(IEnumerable<GitObject> selection)
        => GitFolderExtension.Flatten(selection).ToList();

    /// <summary>
    /// Tracked and modified.
    /// </summary>
    public static bool IsUndoable(GitFile f)
        => f.Status.HasFlag(FileStatus.WorkingTreeFileModified) || f.Status.HasFlag(FileStatus.Staged);

    public static bool CanUndo(IEnumerable<GitObject> selection)
        => Files(selection).Any(IsUndoable);

    public static string IgnorableExtension(IEnumerable<GitObject> selection)
    {
        var exts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var o in selection)
        {
            // Any folder in the selection means there is no single extension to offer.
            if (o is not GitFile f) return null;
            exts.Add(Path.GetExtension(f.Name));
        }

        // Only one shared extension longer than the bare dot qualifies; mixed extensions, files
        // without one, or an empty selection yield null.
        return exts.Count == 1 && exts.First() is { Length: > 1 } ext ? ext : null;
    }

    /// <summary>
    /// Files that will not land in the expected subfolder on import. <paramref name="folderPrefix"/>
    /// is the trailing-slash folder name, or empty to check against the repository root.
    /// </summary>
    public static IReadOnlyList<GitFile> OutsideFolder(IEnumerable<GitFile> files, string folderPrefix) =>
        string.IsNullOrEmpty(folderPrefix)
            ? new List<GitFile>()
            : files.Where(f => !f.GitPath.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase)).ToList();

    public static GitUndoPlan PlanUndo(IEnumerable<GitObject> selection, string modelFolderPrefix)
    {
        var all = Files(selection);
        var restore = all.Where(IsUndoable).ToList();
        // Every selected file that is not undoable is counted as untracked, e.g. 5 files with 3
        // undoable give 2.
        return new(restore, OutsideFolder(restore, modelFolderPrefix), all.Count - restore.Count);
    }
}
