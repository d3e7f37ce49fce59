using System.Collections.Generic;
using System.Globalization;
using GitCliWrapper.Git;

namespace GitCliWrapper;

internal static class GitOutputParser
{
    private const string LocalPrefix = "refs/heads/";
    private const string RemotePrefix = "refs/remotes/";

    /// <summary>
    /// Parses "for-each-ref" lines of NUL-separated fields:
    /// HEAD marker, refname, short object name, short upstream, upstream track (no brackets), subject.
    /// </summary>
    public static BranchesResult ParseBranches(string output)
    {
        var local = new List<Branch>();
        var remote = new List<Branch>();
        Branch? head = null;
        foreach (string line in StringHelper.SplitLines(output))
        {
            string[] fields = line.Split('\0');
            if (fields.Length < 6)
            {
                continue;
            }

            string refName = fields[1];
            bool isRemote = refName.StartsWith(RemotePrefix, System.StringComparison.Ordinal);
            string name = refName.Substring(isRemote ? RemotePrefix.Length : LocalPrefix.Length);
            // refs/remotes/<remote>/HEAD is a symbolic ref to the remote's default branch, not a branch.
            if (isRemote && name.EndsWith("/HEAD", System.StringComparison.Ordinal))
            {
                continue;
            }

            string track = fields[4];
            var branch = new Branch(name)
            {
                CanonicalName = refName,
                IsRemote = isRemote,
                IsHead = fields[0] == "*",
                CommitId = fields[2],
                Upstream = fields[3].Length > 0 ? fields[3] : null,
                UpstreamGone = track == "gone",
                Ahead = CountOf(track, "ahead "),
                Behind = CountOf(track, "behind "),
                Subject = fields[5]
            };
            (isRemote ? remote : local).Add(branch);
            if (branch.IsHead)
            {
                head = branch;
            }
        }

        return new BranchesResult { Head = head, LocalBranches = local, RemoteBranches = remote };
    }

    /// <summary>
    /// The number after <paramref name="word"/> in a track text such as "ahead 2, behind 1"; 0 if absent.
    /// </summary>
    private static int CountOf(string track, string word)
    {
        int start = track.IndexOf(word, System.StringComparison.Ordinal);
        if (start < 0)
        {
            return 0;
        }

        start += word.Length;
        int end = start;
        while (end < track.Length && char.IsDigit(track[end]))
        {
            end++;
        }

        return int.Parse(track.Substring(start, end - start), CultureInfo.InvariantCulture);
    }
}
