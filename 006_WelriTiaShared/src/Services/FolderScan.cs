/*
 * Builds a tree of folders and files for a git working set. Each file is classified by its
 * extension and carries its git status and old path. Folders own their children and keep each
 * child's Parent in step. Prune folds chains of single-subfolder folders into one node. The
 * extension methods then walk a folder or a mixed selection and return each file once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.Shared.Services;

/// <summary>
/// Holds a name, a file-system path and a git path. The git path always uses forward slashes.
/// </summary>
internal abstract class GitObject {
	public GitObject(string name, string path, string gitPath)
	{
		Name = name;
        Path = path;
        // A null gitPath leaves GitPath null. Otherwise backslashes are swapped, so "a\b.bim"
        // becomes "a/b.bim".
        if (gitPath is not null)
        {
            GitPath = gitPath.Replace('\\', '/');
        }
    }

    /// <summary>
    /// Set by GitFolder.Add. It stays null for a root or for an object never added to a folder.
    /// </summary>
    public GitFolder Parent { get; internal set; }
    public string Name { get; protected set; }
    public string Path { get; protected set; }
    public string GitPath { get; protected set; }

    public abstract GitType Type { get; }
}

internal class GitFolder : GitObject {
    internal GitFolder(string name, string path, string gitPath)
        : base(name, path, gitPath)
    {
    }

    public List<GitObject> Children { get; } = [];
    public override GitType Type => GitType.Folder;

    /// <summary>
    /// Moves the child rather than copying it. Removing it from its old parent first keeps every
    /// object in one Children list at a time. Adding a child to the folder it is already in moves
    /// it to the end of the list.
    /// </summary>
    internal void Add(GitObject child)
    {
        if (child.Parent is not null)
        {
            child.Parent.Children.Remove(child);
        }

        child.Parent = this;
        Children.Add(child);
    }

    /// <summary>
    /// Example: folder "src" whose only child is folder "model" holding two files. "src" is renamed
    /// to "src" combined with "model", takes over model's Path and GitPath, and adopts both files.
    /// The while loop repeats, so a chain a/b/c collapses into one node before the recursion prunes
    /// the remaining subfolders.
    /// </summary>
    internal void Prune()
    {
        // If this folder has only one child and it is a Folder type, we prune it.
        while (Children.Count == 1 && Children[0] is GitFolder folder)
        {
            // Remove the child from this folder
            Children.Remove(folder);

            // Path.Combine uses the platform's directory separator, so on Windows the merged name
            // reads "src\model", unlike the forward slashes in GitPath.
            Name = System.IO.Path.Combine(Name, folder.Name);
            // When this folder has no Path, only the name is merged, and Path and GitPath stay
            // null.
            if (Path is not null)
            {
                this.Path = folder.Path;
                this.GitPath = folder.GitPath;
            }

            // The list is copied because Add removes each child from folder.Children while this
            // loop runs.
            foreach (var child in folder.Children.ToList())
            {
                Add(child);
            }
        }

        // Recursively prune children folders
        foreach (var child in this.Children.OfType<GitFolder>().ToList())
        {
            child.Prune();
        }
    }
}

internal class GitFile : GitObject {
    /// <summary>
    /// Checked in array order with a case-insensitive suffix test, and the first match wins. For
    /// example, "Model.BIM" maps to Bim and "query.msdax" maps to Dax.
    /// </summary>
    private static readonly (string ext, GitType type)[] typeMap =
    [
        (".bim", GitType.Bim),
        (".json", GitType.Json),
        (".vpax", GitType.Vpax),
        (".pbix", GitType.Pbix),
        (".pbit", GitType.Pbit),
        (".dax", GitType.Dax),
        (".msdax", GitType.Dax),
        (".te3daxs", GitType.Dax),
        (".cs", GitType.Csharp),
        (".csx", GitType.Csharp),
        (".tmuo", GitType.UserOptions),
        (".te3diag", GitType.Diagram),
        (".te3pivot", GitType.Diagram),
    ];

    internal GitFile(string name, string path, string gitPath, string oldPath, GitCliWrapper.Git.FileStatus status)
        : base(name, path, gitPath)
    {
        OldPath = oldPath;
        Status = status;
        foreach (var mapping in typeMap)
        {
            if (name.EndsWith(mapping.ext, StringComparison.OrdinalIgnoreCase))
            {
                Type = mapping.type;
                break;
            }
        }

        // A name with none of the listed extensions is reported as OtherFile. No extension maps to
        // Folder, the enum's default, so that value means no match.
        if (Type == default)
        {
            Type = GitType.OtherFile;
        }
    }

    public string OldPath { get; }
    public override GitType Type { get; }
    public GitCliWrapper.Git.FileStatus Status { get; }
}

internal static class GitFolderExtension
{
    /// <summary>
    /// Files are produced lazily. A stack holds the pending folders, so a folder's files come out
    /// in Children order, and its subfolders are then visited last-pushed first.
    /// </summary>
    public static IEnumerable<GitFile> Bfs(this GitFolder root)
    {
        var q = new Stack<GitFolder>();
        q.Push(root);

        while (q.Count > 0)
        {
            var folder = q.Pop();
            if (folder is not null)
            {
                foreach (var child in folder.Children)
                {
                    if (child is GitFolder gf)
                    {
                        q.Push(gf);
                    }
                    else if (child is GitFile file)
                    {
                        yield return file;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The HashSet compares by reference, since GitObject defines no equality of its own. A file
    /// that is selected directly and also found inside a selected folder is returned only once, at
    /// its first occurrence.
    /// </summary>
    public static IEnumerable<GitFile> Flatten(this IEnumerable<GitObject> selection) {
        var files = new HashSet<GitFile>();
        foreach (var obj in selection) {
            if (obj is GitFile file && files.Add(file)) {
                yield return file;
            }
            if (obj is GitFolder folder) {
                foreach (var child in folder.Bfs()) {
                    if (files.Add(child)) {
                        yield return child;
                    }
                }
            }
        }
    }
}
