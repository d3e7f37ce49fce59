/*
 * Runs each job of the git wrapper against real git in temporary folders made by TempRepo, whose
 * Cli works in that folder. Each test builds the state it needs with wrapper calls and with raw
 * git commands through repo.Git. It then reads that state back through StatusAsync,
 * GetBranchesAsync and the other queries. The git collection keeps these tests from running in
 * parallel with the rule tests, which change PATH.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GitCliWrapper.Git;
using Xunit;

namespace GitCliWrapper.Tests;

/// <summary>Each job of the wrapper, run against real git on a temporary repository.</summary>
[Collection("git")]
public class GitJobsTests
{
    [Fact]
    public async Task Init_then_init_again_reports_reinitialized()
    {
        // This TempRepo is not initialized, so the first InitAsync creates the repository and the
        // second finds it already there.
        using var repo = new TempRepo();
        var first = await repo.Cli.InitAsync();
        var second = await repo.Cli.InitAsync();
        Assert.True(first.Success && second.Success);
        Assert.False(first.Reinitialized);
        Assert.True(second.Reinitialized);
    }

    [Fact]
    public async Task Repository_is_detected_from_a_subfolder()
    {
        using var repo = await new TempRepo().InitAsync();
        string sub = Directory.CreateDirectory(Path.Combine(repo.Root, "model")).FullName;
        var result = await repo.Cli.GetRepositoryAsync(sub);
        Assert.Equal(RepositoryState.Found, result.State);
        Assert.True(result.Success);
        // Prefix is the subfolder's path relative to the repository root, with a trailing forward
        // slash. The git directory is the same one seen from the root.
        Assert.Equal("model/", result.Prefix);
        Assert.Equal(repo.GitDirectory, result.GitDirectory);
    }

    [Fact]
    public async Task Add_reset_commit_and_checkout_change_the_file_states()
    {
        using var repo = await new TempRepo().InitAsync();
        repo.Write("a.bim", "{}");
        // The space in this name checks that paths pass whole through the arguments and the status
        // parsing.
        repo.Write("b c.json", "[]");
        Assert.All((await repo.Cli.StatusAsync(repo.GitDirectory)).Files, f => Assert.Equal(FileStatus.Untracked, f.Status));

        await repo.Cli.AddAsync(["a.bim", "b c.json"]);
        // Resetting a file that has never been committed makes it untracked again, while a.bim
        // stays staged.
        await repo.Cli.ResetAsync(["b c.json"]);
        var status = await repo.Cli.StatusAsync(repo.GitDirectory);
        Assert.Equal(FileStatus.Staged, status.Files.Single(f => f.Path == "a.bim").Status);
        Assert.Equal(FileStatus.Untracked, status.Files.Single(f => f.Path == "b c.json").Status);

        await repo.Cli.CommitAsync("first");
        repo.Write("a.bim", "{ \"changed\": true }");
        status = await repo.Cli.StatusAsync(repo.GitDirectory);
        Assert.Equal(FileStatus.WorkingTreeFileModified, status.Files.Single(f => f.Path == "a.bim").Status);
        // Once the first commit exists, the branch reports a commit id.
        Assert.NotNull(status.Branch!.CommitId);

        // Checking out a path discards the working tree change and restores the committed text.
        await repo.Cli.CheckoutAsync(new[] { "a.bim" });
        Assert.Equal("{}", File.ReadAllText(Path.Combine(repo.Root, "a.bim")));
        Assert.True(await repo.Cli.HasTrackedFilesAsync(repo.Root));
    }

    [Fact]
    public async Task Conflicting_merge_is_reported_in_progress_until_aborted()
    {
        using var repo = await new TempRepo().InitAsync();
        await repo.CommitFileAsync("a.bim", "base\n");
        // The default branch name depends on git configuration, so it is read from HEAD rather
        // than assumed.
        string main = (await repo.Cli.GetBranchesAsync()).Head!.Name;
        await repo.Git("branch", "feature");
        await repo.Cli.CheckoutAsync("feature");
        await repo.CommitFileAsync("a.bim", "feature\n");
        await repo.Cli.CheckoutAsync(main);
        await repo.CommitFileAsync("a.bim", "main\n");

        var branches = await repo.Cli.GetBranchesAsync();
        Assert.Equal(main, branches.Head!.Name);
        // Names are sorted so the check does not depend on the order git lists branches in.
        Assert.Equal(new[] { "feature", main }, branches.LocalBranches.Select(b => b.Name).OrderBy(n => n));

        // Both branches changed the same line of a.bim since the base, so the merge stops with a
        // conflict.
        await repo.Git("merge", "feature");
        var status = await repo.Cli.StatusAsync(repo.GitDirectory);
        Assert.Equal(GitOperation.Merge, status.OperationInProgress);
        var conflicted = status.Files.Single();
        Assert.Equal(FileStatus.Conflicted, conflicted.Status);
        Assert.Equal(ConflictKind.BothModified, conflicted.Conflict!.Kind);
        // The file existed in the common base, so the conflict carries a base object id.
        Assert.NotNull(conflicted.Conflict.BaseObjectId);

        await repo.Cli.AbortAsync(GitOperation.Merge);
        Assert.Equal(GitOperation.None, (await repo.Cli.StatusAsync(repo.GitDirectory)).OperationInProgress);
    }

    [Fact]
    public async Task Fetch_pull_and_push_go_through_a_bare_remote()
    {
        using var repo = await new TempRepo().InitAsync();
        using var bare = new TempRepo();
        using var other = new TempRepo();
        // The bare repository serves as origin, and other clones it to act as a second user.
        await bare.Git("init", "--bare");
        await repo.CommitFileAsync("a.bim", "one");
        await repo.Git("remote", "add", "origin", bare.Root);
        await repo.Git("push", "-u", "origin", "HEAD");
        Assert.Equal(new[] { "origin" }, await repo.Cli.GetRemotesAsync());

        await other.Git("clone", bare.Root, ".");
        // The clone needs its own identity before it can commit.
        await other.Git("config", "user.email", "other@example.invalid");
        await other.Git("config", "user.name", "Other");
        await other.CommitFileAsync("b.json", "two");
        await other.Cli.PushAsync();

        await repo.Cli.FetchAsync();
        // After fetching, the local branch is one commit behind: the one pushed from the clone.
        Assert.Equal(1, (await repo.Cli.StatusAsync(repo.GitDirectory)).Branch!.Behind);
        await repo.Cli.PullAsync();
        Assert.True(File.Exists(Path.Combine(repo.Root, "b.json")));

        // The last round goes the other way, from repo through origin to other.
        await repo.CommitFileAsync("c.json", "three");
        await repo.Cli.PushAsync();
        await other.Cli.PullAsync();
        Assert.True(File.Exists(Path.Combine(other.Root, "c.json")));
    }
}
