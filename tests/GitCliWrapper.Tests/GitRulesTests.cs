/*
 * Checks the rules beneath the git jobs. These cover porcelain v2 status parsing, the branch
 * listing's tracking data, detecting an operation in progress from marker files in the git
 * directory, locating the git executable on PATH or from preferences, and how failures are
 * reported. Tests that rewrite PATH restore it in finally, and the git collection keeps them from
 * overlapping with the other git tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GitCliWrapper.Git;
using Xunit;

namespace GitCliWrapper.Tests;

/// <summary>The parsing, lookup and failure rules the git jobs rest on.</summary>
[Collection("git")] // tests change PATH
public class GitRulesTests
{
    [Fact]
    public void Porcelain_v2_records_parse_into_branch_and_file_states()
    {
        // Records are joined with NUL characters. The rename record is followed by a separate
        // record holding the old path, and the final empty string ends the output with a NUL.
        string output = string.Join("\0",
            "# branch.oid (initial)", "# branch.head (detached)", "# branch.upstream origin/main", "# branch.ab +2 -3",
            "1 .M N... 100644 100644 100644 aaaa aaaa dir/my file.bim",
            "2 R. N... 100644 100644 100644 aaaa aaaa R100 new name.json", "old name.json",
            "u AA N... 000000 100644 100644 100644 0000000000000000000000000000000000000000 bbbb cccc both.dax",
            "u DU N... 100644 000000 100644 100644 dddd 0000000000000000000000000000000000000000 eeee gone.cs",
            "? new.tmuo", "");
        var status = StatusResult.ParseGitStatus(output);

        Assert.Equal("(detached)", status.Branch!.Name);
        // A branch.oid of (initial) yields no commit id.
        Assert.Null(status.Branch.CommitId);
        // branch.ab +2 -3 gives ahead 2 and behind 3.
        Assert.Equal((2, 3), (status.Branch.Ahead, status.Branch.Behind));
        // The XY field .M means an unstaged change only, so the file is modified in the working
        // tree, and its path keeps its space.
        Assert.Equal(new StatusEntry("dir/my file.bim", null, FileStatus.WorkingTreeFileModified), status.Files[0]);
        // The rename R. is staged, with the new path from the record and the old path from the
        // record that follows it.
        Assert.Equal(new StatusEntry("new name.json", "old name.json", FileStatus.Staged), status.Files[1]);
        // Unmerged records give the conflict kind from XY, where AA is both added and DU is
        // deleted by us, together with the object ids of their stages.
        Assert.Equal(new Conflict(ConflictKind.BothAdded, null, "bbbb", "cccc"), status.Files[2].Conflict);
        Assert.Equal(new Conflict(ConflictKind.DeletedByUs, "dddd", null, "eeee"), status.Files[3].Conflict);
        Assert.Equal(new StatusEntry("new.tmuo", null, FileStatus.Untracked), status.Files[4]);
        // Header lines and the old-path record produce no entries, so five file records give five
        // files.
        Assert.Equal(5, status.Files.Count);
    }

    [Fact]
    public async Task Branch_list_reads_tracking_and_skips_the_remote_head()
    {
        using var bare = new TempRepo();
        using var seed = await new TempRepo().InitAsync();
        using var clone = new TempRepo();
        await bare.Git("init", "--bare");
        await seed.CommitFileAsync("a.bim", "one");
        await seed.Git("remote", "add", "origin", bare.Root);
        // HEAD is pushed twice, as its own branch and as old, so the bare remote ends up with two
        // branches.
        await seed.Git("push", "origin", "HEAD", "HEAD:refs/heads/old");
        await clone.Git("clone", bare.Root, ".");
        await clone.Git("config", "user.email", "c@example.invalid");
        await clone.Git("config", "user.name", "C");
        // The local old tracks origin/old. Deleting old on the remote and fetching with prune
        // leaves that upstream gone.
        await clone.Git("branch", "old", "origin/old");
        await bare.Git("branch", "-D", "old");
        await clone.Git("fetch", "--prune");
        // This commit puts the clone's head one ahead of its upstream, with the commit's subject.
        await clone.CommitFileAsync("b.json", "two");

        var result = await clone.Cli.GetBranchesAsync();
        var head = result.Head!;
        Assert.Equal(("origin/" + head.Name, 1, 0, "change b.json"), (head.Upstream, head.Ahead, head.Behind, head.Subject));
        Assert.True(result.LocalBranches.Single(b => b.Name == "old").UpstreamGone);
        // The origin/HEAD entry that clone creates is left out of the remote branches.
        Assert.Equal(new[] { "origin/" + head.Name }, result.RemoteBranches.Select(b => b.Name)); // no origin/HEAD
        Assert.True(result.RemoteBranches[0].IsRemote);
    }

    /// <summary>
    /// The first case shows that a rebase marker outranks MERGE_HEAD. The third expects a
    /// rebase-apply folder holding applying to count as no operation.
    /// </summary>
    [Theory]
    [InlineData(new[] { "rebase-merge/", "MERGE_HEAD" }, GitOperation.Rebase)]
    [InlineData(new[] { "rebase-apply/" }, GitOperation.Rebase)]
    [InlineData(new[] { "rebase-apply/applying" }, GitOperation.None)] // "git am", not a rebase
    [InlineData(new[] { "MERGE_HEAD" }, GitOperation.Merge)]
    [InlineData(new[] { "CHERRY_PICK_HEAD" }, GitOperation.CherryPick)]
    [InlineData(new[] { "REVERT_HEAD" }, GitOperation.Revert)]
    public void Operation_in_progress_comes_from_marker_files(string[] markers, GitOperation expected)
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gitdir-" + Guid.NewGuid().ToString("N"))).FullName;
        try
        {
            foreach (string marker in markers)
            {
                string path = Path.Combine(dir, marker);
                Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                // Names ending in / create only the folder; any other name becomes an empty file.
                if (!marker.EndsWith("/")) File.WriteAllText(path, "");
            }
            Assert.Equal(expected, GitCli.OperationInProgressIn(dir));
        }
        finally { Directory.Delete(dir, true); }
    }

    [Fact]
    public void Git_is_searched_on_absolute_path_entries_unless_configured()
    {
        // The folder name contains a space, and the PATH entry below wraps it in quotes.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "gitexe " + Guid.NewGuid().ToString("N"))).FullName;
        string path = Environment.GetEnvironmentVariable("PATH")!;
        try
        {
            string exe = Path.Combine(dir, OperatingSystem.IsWindows() ? "git.exe" : "git");
            File.WriteAllText(exe, "");
            string sep = Path.PathSeparator.ToString();
            // PATH holds a relative entry, an empty entry and the quoted absolute folder. The file
            // named git in that folder is expected to be found.
            Environment.SetEnvironmentVariable("PATH", "relative" + sep + sep + "\"" + dir + "\"");
            Assert.Equal(exe, GitCliHelper.LocateGit());
            // With only the folder's bare name, which is a relative entry, nothing is found.
            Environment.SetEnvironmentVariable("PATH", Path.GetFileName(dir));
            Assert.Null(GitCliHelper.LocateGit());

            // The configured value is expected back without its surrounding spaces and quotes.
            Assert.Equal(exe, new GitCliPreferences(() => " \"" + exe + "\" ").GitExecutablePath);
            // A configured path that names no file is treated as ignored.
            Assert.True(GitCliPreferences.IsIgnored(exe + ".missing"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", path);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public async Task Failures_surface_as_git_errors_or_states()
    {
        using var repo = await new TempRepo().InitAsync();
        // A failed git command throws GitException whose message includes the branch that was
        // asked for.
        var failed = await Assert.ThrowsAsync<GitException>(() => repo.Cli.CheckoutAsync("no-such-branch"));
        Assert.Contains("no-such-branch", failed.Message);

        using var plain = new TempRepo();
        Assert.Equal(RepositoryState.NotARepository, (await plain.Cli.GetRepositoryAsync(plain.Root)).State);
        // Queries on a folder that is not a repository report failure in their result instead of
        // throwing, and the message carries git's text.
        var branches = await plain.Cli.GetBranchesAsync();
        Assert.False(branches.Success);
        Assert.Contains("not a git repository", branches.ErrorMessage);

        // A configured path that names no file, and no git on PATH: git is not found.
        var noGit = new GitCli(new GitCliPreferences(() => "/no/such/git")) { WorkingDirectory = repo.Root };
        int started = 0;
        noGit.BeforeGit += (_, _) => started++;
        string path = Environment.GetEnvironmentVariable("PATH")!;
        Environment.SetEnvironmentVariable("PATH", "");
        try
        {
            // The repository lookup reports a missing git as a state, while a job such as commit
            // throws GitNotFoundException.
            Assert.Equal(RepositoryState.GitNotFound, (await noGit.GetRepositoryAsync(repo.Root)).State);
            await Assert.ThrowsAsync<GitNotFoundException>(() => noGit.CommitAsync("x"));
        }
        finally { Environment.SetEnvironmentVariable("PATH", path); }

        // started is shared by both wrappers' BeforeGit handlers. It staying zero shows that
        // neither the missing git nor an add with no paths started git.
        repo.Cli.BeforeGit += (_, _) => started++;
        await repo.Cli.AddAsync(Array.Empty<string>());
        Assert.Equal(0, started);
    }
}
