/*
 * Drives the git source-control service against a real temporary repository. The git executable
 * found on PATH serves both the service and the test's own checks. SetUpAsync creates the
 * repository with a model folder and a file outside it, builds the service from its command-line
 * wrapper, feature switches and telemetry, and points it at the model file. One test stages and
 * commits the model file alone. The other commits everything and expects the push that follows to
 * fail while the commit stays.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GitCliWrapper;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    /// <summary>
    /// Git through the source-control service on a temporary repository that holds a model folder.
    /// </summary>
    public class GitSourceControlTests
    {
        /// <summary>
        /// Takes the first PATH directory that holds a file named git. First throws if there is
        /// none, and that fails every test in the class when the type is initialized.
        /// </summary>
        private static readonly string GitPath = Environment.GetEnvironmentVariable("PATH").Split(Path.PathSeparator)
            .Select(d => Path.Combine(d, "git")).First(File.Exists);

        /// <summary>
        /// Only the git integration switch is on.
        /// </summary>
        private sealed class Features : IFeatureSwitchService
        {
            public bool GitIntegrationPreview => true;
            public bool DaxDebugging => false;
            public bool SemanticBridge => false;
            public bool XmlaMetadata => false;
            public bool XmlaEnterpriseTier => false;
            public bool BuiltInBpaRules => false;
            public bool AnyXmlaEndpoint => false;
            public bool PbiDesktopMetadata => false;
            public bool FileMetadata => false;
            public bool BasicPropertiesView => false;
            public bool TmdlPerObjectFiles => false;
            public bool SaveWithSupportingFiles => false;
            public bool CalendarEditor => false;
            public bool PerspectiveEditor => false;
            public bool TranslationsEditor => false;
            public bool AdvancedRefresh => false;
            public bool McpServer => false;
            public bool EnterprisePolicies => false;
            public bool AiAuditLog => false;
        }

        private static string Git(string dir, string arguments)
        {
            // Only standard output is redirected, and it is read to the end before waiting; the
            // trimmed text is returned for comparison.
            using var process = Process.Start(new ProcessStartInfo(GitPath, arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output.Trim();
        }

        /// <summary>A repository with Model/Model.bim and notes.txt, nothing committed yet.</summary>
        private static async Task<(GitSourceControlService, string)> SetUpAsync()
        {
            var dir = Path.Combine(Path.GetTempPath(), "gitsvc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Model"));
            // Author identity is set inside the repository, so commits succeed without a global
            // git user.
            Git(dir, "init -q");
            Git(dir, "config user.email test@example.invalid");
            Git(dir, "config user.name Test");
            File.WriteAllText(Path.Combine(dir, "Model", "Model.bim"), "{ \"name\": \"Sales\" }");
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "to do");
            // The command-line wrapper receives the executable path through a delegate, and
            // telemetry writes to a folder next to the repository.
            var service = new GitSourceControlService(new GitCli(new GitCliPreferences(() => GitPath)), new Features(),
                new Telemetry(Path.Combine(dir, "..", "gitsvc-telemetry"), true));
            // The service is given the model file path and works out the model folder prefix from
            // it.
            await service.SetupAsync(Path.Combine(dir, "Model", "Model.bim"));
            return (service, dir);
        }

        [Fact]
        public async Task ShowsStatusStagesAndCommitsTheModel()
        {
            var (service, dir) = await SetUpAsync();
            Assert.True(service.IsActive);
            Assert.Equal("Model/", service.ModelFolderPrefix);
            // Both new files count as modified before anything is staged.
            Assert.Equal(2, service.ModifiedCount);

            // Bfs walks the modified tree, and the entry typed as Bim is the model file.
            var bim = service.Modified.Bfs().Single(f => f.Type == GitType.Bim);
            await service.StageAsync(new[] { bim }, true);
            // After staging, only notes.txt is left modified.
            Assert.Equal(("Model/Model.bim", 1), (service.Staged.Bfs().Single().GitPath, service.ModifiedCount));
            var plan = await service.PlanCommitAllAsync();
            // The commit-all plan lists files outside the model folder on their own.
            Assert.Equal("notes.txt", plan.OutsideModelFolder.Single().GitPath);

            await service.CommitAsync("Sales model", Array.Empty<GitFile>(), true);

            Assert.Equal(0, service.StagedCount);
            Assert.Equal("notes.txt", service.Modified.Bfs().Single().GitPath);
            Assert.Equal("Sales model", Git(dir, "log -1 --format=%s"));
            // CurrentBranch reports the new commit id once the commit is made.
            Assert.Equal(Git(dir, "rev-parse HEAD"), service.CurrentBranch.CommitId);
        }

        [Fact]
        public async Task APushThatFailsAfterTheCommitNamesTheFailedStepAndKeepsTheCommit()
        {
            var (service, dir) = await SetUpAsync();
            var files = (await service.PlanCommitAllAsync()).FilesToStage;

            // The repository has no remote, so the push after the commit fails, and the exception
            // names the follow-up step that failed.
            var failure = await Assert.ThrowsAsync<GitCommitFollowUpException>(() => service.CommitAndPushAsync("All", files, true));

            Assert.Equal(GitCommitFollowUp.Push, failure.Step);
            Assert.Equal("All", Git(dir, "log -1 --format=%s"));
            // Every file went into the commit before the push failed, so nothing is left modified.
            Assert.Equal(0, service.ModifiedCount);
        }
    }
}
