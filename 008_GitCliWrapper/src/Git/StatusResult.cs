using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GitCliWrapper.Git;

/// <summary>
/// The state of one path in "git status".
/// </summary>
[Flags]
public enum FileStatus
{
    None = 0,
    /// <summary>The index differs from HEAD (added, modified, deleted, renamed or copied).</summary>
    Staged = 1,
    /// <summary>The working tree differs from the index (modified, deleted or type changed).</summary>
    WorkingTreeFileModified = 2,
    /// <summary>Not tracked by git.</summary>
    Untracked = 4,
    /// <summary>Unmerged; see <see cref="StatusEntry.Conflict"/>.</summary>
    Conflicted = 8
}

/// <summary>
/// One path reported by "git status". <see cref="OriginalPath"/> is set for renames and copies.
/// Paths are relative to the repository root, with forward slashes.
/// </summary>
public sealed record StatusEntry(string Path, string? OriginalPath, FileStatus Status, Conflict? Conflict = null);

/// <summary>
/// Outcome of "git status --porcelain=2 --branch -z".
/// </summary>
public class StatusResult : GitResult
{
    /// <summary>The checked-out branch from the "# branch." headers; Name is "(detached)" for a detached HEAD.</summary>
    public Branch? Branch { get; private set; }
    public IReadOnlyList<StatusEntry> Files { get; private set; } = [];
    public GitOperation OperationInProgress { get; set; }

    /// <summary>
    /// Parses the NUL-separated records of porcelain v2 status output.
    /// </summary>
    public static StatusResult ParseGitStatus(string output)
    {
        string[] records = output.Split('\0');
        var files = new List<StatusEntry>();
        string? head = null, oid = null, upstream = null;
        int ahead = 0, behind = 0;
        for (int i = 0; i < records.Length; i++)
        {
            string record = records[i];
            if (record.Length < 2)
            {
                continue;
            }

            switch (record[0])
            {
                case '#':
                    string[] header = record.Split([' '], 3);
                    if (header.Length < 3) break;
                    switch (header[1])
                    {
                        case "branch.oid": oid = header[2] == "(initial)" ? null : header[2]; break;
                        case "branch.head": head = header[2]; break;
                        case "branch.upstream": upstream = header[2]; break;
                        case "branch.ab":
                            string[] ab = header[2].Split(' ');
                            ahead = int.Parse(ab[0].TrimStart('+'), CultureInfo.InvariantCulture);
                            behind = int.Parse(ab[1].TrimStart('-'), CultureInfo.InvariantCulture);
                            break;
                    }
                    break;
                case '1': // 1 XY sub mH mI mW hH hI path
                    string[] changed = record.Split([' '], 9);
                    files.Add(new StatusEntry(changed[8], null, StatusOf(changed[1])));
                    break;
                case '2': // 2 XY sub mH mI mW hH hI Xscore path, then the original path as the next record
                    string[] renamed = record.Split([' '], 10);
                    files.Add(new StatusEntry(renamed[9], i + 1 < records.Length ? records[++i] : null, StatusOf(renamed[1])));
                    break;
                case 'u': // u XY sub m1 m2 m3 mW h1 h2 h3 path
                    string[] unmerged = record.Split([' '], 11);
                    var conflict = new Conflict(ConflictKindOf(unmerged[1]), ObjectId(unmerged[7]), ObjectId(unmerged[8]), ObjectId(unmerged[9]));
                    files.Add(new StatusEntry(unmerged[10], null, FileStatus.Conflicted, conflict));
                    break;
                case '?':
                    files.Add(new StatusEntry(record.Substring(2), null, FileStatus.Untracked));
                    break;
            }
        }

        return new StatusResult
        {
            Branch = head is null ? null : new Branch(head) { CanonicalName = head == "(detached)" ? null : "refs/heads/" + head, IsHead = true, CommitId = oid, Upstream = upstream, Ahead = ahead, Behind = behind },
            Files = files
        };
    }

    private static FileStatus StatusOf(string xy)
    {
        FileStatus status = FileStatus.None;
        if (xy[0] != '.') status |= FileStatus.Staged;
        if (xy[1] != '.') status |= FileStatus.WorkingTreeFileModified;
        return status;
    }

    private static string? ObjectId(string hash) => hash.All(c => c == '0') ? null : hash;

    private static ConflictKind ConflictKindOf(string xy) => xy switch
    {
        "DD" => ConflictKind.BothDeleted,
        "AU" => ConflictKind.AddedByUs,
        "UD" => ConflictKind.DeletedByThem,
        "UA" => ConflictKind.AddedByThem,
        "DU" => ConflictKind.DeletedByUs,
        "AA" => ConflictKind.BothAdded,
        _ => ConflictKind.BothModified
    };
}
