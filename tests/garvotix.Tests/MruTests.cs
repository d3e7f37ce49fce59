/*
 * Checks the recent-models and recent-files menus on the real main window built over a test
 * folder. Models opened through File are listed newest first and trimmed to the RecentModels
 * count, while other files go to a separate list. The lists carry over to a new window on the same
 * folder, and opening an entry moves it to the top. The second test clears the lists from the
 * modal Preferences dialog, which a timer finds and drives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using Xunit;

namespace garvotix.Tests;

using Window = CommandsTests.Window;

/// <summary>
/// File > Recent models / Recent files in the program as its composition root builds it (preferences in a
/// temporary folder, file dialogs answered by the test), behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class MruTests
{
    /// <summary>Opens File and then the recent list, as the user does; the list's entries (the menus closed again).</summary>
    private static List<ToolStripMenuItem> OpenRecent(Window window, string name)
    {
        // OpenMenu returns the submenu's entries, and CloseMenus then leaves no menu open for the
        // next click.
        var entries = window.OpenMenu("menuFile", name);
        window.CloseMenus();
        return entries;
    }

    private static string Write(string folder, string name, string content)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void Opened_models_and_query_are_listed_newest_first_up_to_the_count_and_a_listed_model_reopens_at_the_next_start()
    {
        CommandsTests.InFolder(folder =>
        {
            var a = Write(folder, "A.bim", ModelDriver.SalesBim);
            var b = Write(folder, "B.bim", ModelDriver.SalesBim);
            var c = Write(folder, "C.bim", ModelDriver.SalesBim);
            var dax = Write(folder, "Query.dax", "EVALUATE Sales");
            using (var window = new Window(folder))
            {
                // The count is set to 2 before three models are opened, so the oldest, A, drops
                // out.
                Program.DI<IPreferencesProvider>().Current.RecentModels = 2;
                foreach (var path in new[] { a, b, c })
                {
                    window.Dialog.Path = path;
                    window.Click("FileOpenModelFromFile");
                }
                window.Dialog.Path = dax;
                window.Click("FileOpenOtherFile");

                // Newest first gives C then B; the .dax query appears only under the other recent
                // list.
                Assert.Equal([c, b], OpenRecent(window, "menuFileRecentModels").Select(i => i.Text));
                Assert.Equal([dax], OpenRecent(window, "menuFileRecent").Select(i => i.Text));
            }

            // A second window over the same folder reads the lists back and has no model loaded
            // yet.
            using var next = new Window(folder);
            Assert.False(next.Models.IsModelLoaded);
            // Index 1 is B, the older of the two entries.
            OpenRecent(next, "menuFileRecentModels")[1].PerformClick();
            Window.Pump();
            Assert.Equal(b, ((ModelManagerService)next.Models).ModelPath);
            // Opening B moves it ahead of C.
            Assert.Equal([b, c], OpenRecent(next, "menuFileRecentModels").Select(i => i.Text));
        });
    }

    [Fact]
    public void Preferences_clear_recent_models_then_clear_all_empties_the_lists()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new Window(folder);
            window.Models.OpenFromFile(Write(folder, "Sales.bim", ModelDriver.SalesBim), true);
            Program.DI<IViewService>().Open(Write(folder, "Script.csx", "Info(\"a\");"));
            var mru = Program.DI<IMruManager>();

            List<string> models = null, files = null;
            // Preferences is modal, so a UI-thread timer finds the dialog, works it and closes it,
            // which lets Click return.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (_, _) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Window.All(f).OfType<PreferencesDialog>().Any());
                if (form == null) return;
                timer.Dispose();
                var dialog = Window.All(form).OfType<PreferencesDialog>().Single();
                // Navigates to the page that the search for the clear-all text finds.
                dialog.Navigate(dialog.Search(Strings.ClearAllRecentItemsText).First());
                SimpleButton Button(string caption) => Window.All(form).OfType<SimpleButton>().Single(b => b.Name == caption);
                // The lists are copied between the two clicks, showing that clearing models leaves
                // the recent files alone.
                Button(Strings.ClearRecentModelsText).PerformClick();
                models = mru.RecentModels.ToList();
                files = mru.RecentFiles.ToList();
                Button(Strings.ClearAllRecentItemsText).PerformClick();
                form.Close();
            };
            timer.Start();
            window.Click("ToolsPreferences");

            // The first button emptied the models, while the script stayed listed until clear-all
            // removed it as well.
            Assert.Empty(models);
            Assert.Equal([Path.Combine(folder, "Script.csx")], files);
            Assert.Empty(mru.RecentFiles);
            Assert.Empty(OpenRecent(window, "menuFileRecentModels"));
        });
    }
}
