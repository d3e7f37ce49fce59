/*
 * Builds the program's service container with dialog and preference services from the test driver,
 * and sets it into Program's private static serviceProvider field by reflection. It then checks
 * that the git service follows the model manager. A temporary folder holds a new git repository
 * next to a model file that sits outside it. The model is first opened from outside, then saved as
 * a folder inside the repository and reopened from there, and each step is awaited through
 * StatusChanged. The finally block clears the static field and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GitCliWrapper;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The program's source control (016's GitService on 006's git service): it follows the model
/// manager, so a model opened from a folder in a repository shows that repository's status.
/// </summary>
[Collection(ProgramServices.Name)]
public class GitServiceTests
{
    /// <summary>
    /// Uses the first PATH directory that holds a file named git. If none does, First throws inside
    /// the static initializer and every test of the class fails.
    /// </summary>
    private static readonly string GitPath = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
        .Select(d => Path.Combine(d, "git")).First(File.Exists);

    /// <summary>
    /// Runs git in dir and returns its standard output trimmed, so an empty log reads as "".
    /// </summary>
    private static string Git(string dir, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(GitPath, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        // Standard output is read to the end before WaitForExit, so a full output pipe cannot
        // block the wait.
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output.Trim();
    }

    [Fact]
    public async Task Model_folder_in_a_repository_shows_its_status_and_commits_but_not_with_an_empty_message()
    {
        var dialog = new ModelDriver.Dialogs();
        dialog.Current.CollectTelemetry = false;
        dialog.Current.Git.GitPath = GitPath;
        var collection = new ServiceCollection();
        WelriTiaModule.ConfigureServices(collection);
        collection.AddSingleton<IMessageDialogService>(dialog);
        collection.AddSingleton<ISimpleMessageDialogService>(dialog);
        collection.AddSingleton<IFileDialogService>(dialog);
        collection.AddSingleton<IPreferencesProvider>(dialog);
        using var services = collection.BuildServiceProvider();
        // Code under test resolves its services from this private static field, so setting it
        // makes that code use the container built above.
        var program = typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic);
        program.SetValue(null, services);
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-git-" + Guid.NewGuid().ToString("N"));
        var repo = Path.Combine(folder, "repo");
        Directory.CreateDirectory(repo);
        Git(repo, "init -q");
        // A repository-local name and email let the commit below run without a global git
        // identity.
        Git(repo, "config user.name Tester");
        Git(repo, "config user.email tester@example.com");
        File.WriteAllText(Path.Combine(folder, "Sales.bim"), ModelDriver.SalesBim);
        var manager = services.GetRequiredService<IModelManagerService>();
        var git = services.GetRequiredService<IGitService>();
        var changed = new TaskCompletionSource<bool>();
        // TrySetResult ignores every raise after the first, so each awaited step needs a fresh
        // source.
        git.StatusChanged += (s, e) => changed.TrySetResult(true);
        try
        {
            // a model file outside any repository has no source control
            manager.OpenFromFile(Path.Combine(folder, "Sales.bim"), true);
            await changed.Task;
            Assert.False(git.IsActive);

            // saved as a folder in the repository and opened from there
            dialog.Path = Path.Combine(repo, "Model");
            Assert.True(manager.SaveAsFolder(true));
            manager.CloseModel();
            // A new source is made before OpenFromFolder, so an event raised by the earlier steps
            // cannot complete this wait.
            changed = new TaskCompletionSource<bool>();
            manager.OpenFromFolder();
            await changed.Task;

            // Repository paths are relative and use forward slashes. The model folder sits under
            // Model/.
            Assert.Equal("Model/", git.ModelFolderPrefix);
            var files = git.Modified.Bfs().ToList();
            Assert.Contains(files, f => f.GitPath == "Model/tables/Sales.tmdl");
            // An empty message throws and no commit is made, so git log prints nothing.
            await Assert.ThrowsAsync<GitException>(() => git.CommitAsync("", files, true));
            Assert.Equal("", Git(repo, "log --oneline"));

            await git.CommitAsync("Sales model", files, true);
            Assert.Equal("Sales model", Git(repo, "log -1 --format=%s"));
            Assert.Equal(0, git.ModifiedCount);
        }
        finally
        {
            program.SetValue(null, null);
            // Deletion errors are swallowed, so cleanup never hides the test's own outcome.
            try { Directory.Delete(folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
