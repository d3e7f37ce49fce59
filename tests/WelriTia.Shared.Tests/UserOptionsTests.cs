/*
 * Checks that per-user options for a model are written to a file beside the model and read back,
 * with secrets not stored as plain text. The file name is built from the model's base name and the
 * current user name. Override keys are matched ignoring case, default options write no file, and a
 * .pbit never turns on a workspace. A stub preferences provider supplies default preferences, and
 * the service's second argument is null.
 */
using System;
using System.IO;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class UserOptionsTests
    {
        /// <summary>
        /// Current is a fresh default Preferences, so the service sees no user-changed settings.
        /// </summary>
        private sealed class Prefs : IPreferencesProvider
        {
            public Preferences Current { get; } = new Preferences();
        }

        [Fact]
        public void OptionsSavedBesideAModelLoadBackWithTheirSecretsEncrypted()
        {
            // A unique folder under the temp path keeps runs from seeing each other's .tmuo files.
            var dir = Path.Combine(Path.GetTempPath(), "tmuo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var bim = Path.Combine(dir, "Model.bim");
            File.WriteAllText(bim, "{}");
            var service = new UserOptionsService(new Prefs(), null);

            var options = new UserOptions { UseWorkspace = true, WorkspaceDatabase = "Sales_ws" };
            options.DataSourceOverrides["SQL"] = new DataSourceOverride { Username = "reader", Password = "s3cret-value" };
            service.SaveForModel(bim, options);

            // For Model.bim and user u, the expected file is Model.u.tmuo: the .bim extension is
            // dropped and the user name is placed before .tmuo.
            var file = Path.Combine(dir, "Model." + Environment.UserName + ".tmuo");
            Assert.True(File.Exists(file));
            Assert.DoesNotContain("s3cret-value", File.ReadAllText(file));

            var loaded = service.LoadForModelFile(bim);
            Assert.True(loaded.UseWorkspace);
            Assert.Equal("Sales_ws", loaded.WorkspaceDatabase);
            Assert.Equal("reader", loaded.DataSourceOverrides["SQL"].Username);
            Assert.Equal("s3cret-value", loaded.DataSourceOverrides["SQL"].Password);
            // The override was saved under "SQL" and is read back under "sql", so the loaded
            // dictionary compares keys ignoring case.
            Assert.Equal("reader", loaded.DataSourceOverrides["sql"].Username);
        }

        [Fact]
        public void EmptyOptionsWriteNoFileAndAPbitNeverUsesAWorkspace()
        {
            var dir = Path.Combine(Path.GetTempPath(), "tmuo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var bim = Path.Combine(dir, "Empty.bim");
            var pbit = Path.Combine(dir, "Report.pbit");
            File.WriteAllText(bim, "{}");
            // The .pbit is empty, yet LoadForModelFile still returns options rather than failing.
            File.WriteAllText(pbit, "");
            var service = new UserOptionsService(new Prefs(), null);

            // These options are all defaults, so the save writes nothing, which the empty file
            // list below shows.
            service.SaveForModel(bim, new UserOptions());

            Assert.Empty(Directory.GetFiles(dir, "*.tmuo"));
            Assert.False(service.LoadForModelFile(pbit).UseWorkspace);
        }
    }
}
