/*
 * Creates a scratch folder with a unique name under the system temp path and runs git there in two
 * ways. One is the GitCli wrapper bound to that folder. The other is a direct CliWrap call with
 * exit-code checks turned off, for set-up steps the wrapper lacks. Call InitAsync before
 * committing; Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CliWrap;
using CliWrap.Buffered;

namespace GitCliWrapper.Tests;

/// <summary>A temporary folder holding a git repository, driven through <see cref="GitCli"/>.</summary>
internal sealed class TempRepo : IDisposable
{
    /// <summary>The git executable on PATH.</summary>
    public static readonly string GitPath = Environment.GetEnvironmentVariable("PATH")!.Split(Path.PathSeparator)
        .Select(d => Path.Combine(d, OperatingSystem.IsWindows() ? "git.exe" : "git")).First(File.Exists);

    public TempRepo()
    {
        // The GUID in "N" form is 32 hex digits with no dashes, so every instance gets a folder of
        // its own.
        Root = Path.Combine(Path.GetTempPath(), "gitcli-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Root);
        Cli = new GitCli(new GitCliPreferences(() => GitPath)) { WorkingDirectory = Root };
    }

    public string Root { get; }
    public GitCli Cli { get; }
    public string GitDirectory => Path.Combine(Root, ".git");

    public async Task<TempRepo> InitAsync()
    {
        await Cli.InitAsync();
        // Commits need an author, and setting it in the repository's own config makes commits
        // independent of the machine's global git settings.
        await Git("config", "user.email", "test@example.invalid");
        await Git("config", "user.name", "Test");
        return this;
    }

    /// <summary>Runs git directly in <see cref="Root"/>, for set-up steps the wrapper does not offer.</summary>
    public Task<BufferedCommandResult> Git(params string[] arguments) =>
        CliWrap.Cli.Wrap(GitPath).WithWorkingDirectory(Root).WithArguments(arguments)
            .WithValidation(CommandResultValidation.None).ExecuteBufferedAsync().Task;

    public void Write(string file, string content) => File.WriteAllText(Path.Combine(Root, file), content);

    public async Task CommitFileAsync(string file, string content)
    {
        Write(file, content);
        await Cli.AddAsync([file]);
        await Cli.CommitAsync("change " + file);
    }

    public void Dispose()
    {
        // Attributes are reset first because a recursive delete fails on read-only files, which
        // git can leave in its object store.
        foreach (var f in new DirectoryInfo(Root).EnumerateFiles("*", SearchOption.AllDirectories))
            f.Attributes = FileAttributes.Normal;
        Directory.Delete(Root, true);
    }
}
