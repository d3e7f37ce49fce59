/*
 * Exercises main-window features that the window sets up when it starts: the View menu, the title
 * bar, Save as folder, the perspective editor, moving lines, scripting and the package manager.
 * Most tests open a Window with the Sales model written to its folder by OpenSales, click commands
 * by name, and check the model, the current document or views reached through Program.DI. The
 * script and package tests run inside UiThread.Run and pump messages until their work ends. The
 * package test serves a package from a local registry whose address it passes through an
 * environment variable, and it clears that variable and the matching cached files afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DaxLib.Packaging;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraTreeList;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using Xunit;
using Window = garvotix.Tests.CommandsTests.Window;

namespace garvotix.Tests;

/// <summary>
/// Jobs of the main window that its start joins: the View menu, the title, Save as folder, the perspective
/// editor, moving lines, a script's new measure and a package installed on the UI thread.
/// </summary>
[Collection(ProgramServices.Name)]
public class MainWindowJoinTests
{
    /// <summary>
    /// Writes json to Sales.bim in the window's folder, opens it, and returns the path that the
    /// title asserts expect.
    /// </summary>
    private static string OpenSales(Window window, string json = ModelDriver.SalesBim)
    {
        var bim = Path.Combine(window.Folder, "Sales.bim");
        File.WriteAllText(bim, json);
        window.Models.OpenFromFile(bim, true);
        return bim;
    }

    [Fact]
    public void View_menu_has_one_entry_per_tool_view_and_shows_a_closed_one_again()
    {
        using var window = new Window();
        var menu = (BarSubItem)window.Item("menuView");
        // Names from both the View and the debug View sub-menus. Comparing them with their
        // Distinct form shows that no entry appears twice.
        var names = menu.ItemLinks.Select(l => l.Item.Name).Concat(((BarSubItem)window.Item("menuDebugView")).ItemLinks.Select(l => l.Item.Name)).ToList();
        Assert.Equal(names.Distinct(), names);
        Assert.Contains("ViewTabularExplorer", names);
        Assert.Contains("ViewQuickEditor", names);
        // The Best Practice Analyzer entry exists but is never shown.
        Assert.Equal(BarItemVisibility.Never, window.Item("ViewBestPracticeAnalyzer").Visibility);

        var messages = Program.DI<IToolViewManager>()[ToolViewType.Messages].ParentPanel;
        // Closing the panel only hides it, and the ViewMessages command makes it visible again.
        messages.Close();
        Assert.Equal(DockVisibility.Hidden, messages.Visibility);
        Assert.True(window.Click("ViewMessages"));
        Assert.Equal(DockVisibility.Visible, messages.Visibility);
    }

    [Fact]
    public void Title_names_the_open_model_and_follows_changes_save_as_and_close()
    {
        using var window = new Window();
        var bim = OpenSales(window);
        var product = DesignerStrings.Main_this_Text;
        // With the model loaded, the title reads "name (path) - product".
        Assert.StartsWith("Sales (" + bim + ") - " + product, window.Main.Text);

        window.Models.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression = "1";
        // An unsaved change adds an asterisk after the closing parenthesis.
        Assert.StartsWith("Sales (" + bim + ")* - ", window.Main.Text);

        // NameOnly makes the next title show only the file name of the model's source.
        UiPreferences.Current.ModelSourceDetail = ModelSourceDetail.NameOnly;
        window.Dialog.Path = Path.Combine(window.Folder, "Copy.bim");
        Assert.True(window.Click("FileSaveAs"));
        Assert.StartsWith("Sales (Copy.bim) - " + product, window.Main.Text);

        // Once the model is closed, the title starts with the product name and, with this
        // preference set, leaves out the build number.
        UiPreferences.Current.HideVersionNumber = true;
        Assert.True(window.Click("FileCloseModel"));
        Assert.StartsWith(product, window.Main.Text);
        Assert.DoesNotContain(PublicVersion.DisplayBuild, window.Main.Text);
    }

    [Fact]
    public void Save_as_folder_writes_the_format_the_preferences_set()
    {
        using var window = new Window();
        OpenSales(window);
        var preferences = Program.DI<IPreferencesProvider>().Current;
        // False writes a JSON folder with database.json, and true writes TMDL with database.tmdl.
        preferences.SaveToFolder_UseTmdl = false;
        window.Dialog.Path = Path.Combine(window.Folder, "Json");
        Assert.True(window.Click("FileSaveAsFolder"));
        Assert.True(File.Exists(Path.Combine(window.Folder, "Json", "database.json")));

        preferences.SaveToFolder_UseTmdl = true;
        window.Dialog.Path = Path.Combine(window.Folder, "Tmdl");
        Assert.True(window.Click("FileSaveAsFolder"));
        Assert.True(File.Exists(Path.Combine(window.Folder, "Tmdl", "database.tmdl")));
    }

    [Fact]
    public void Perspective_editor_column_follows_a_rename()
    {
        using var window = new Window();
        OpenSales(window);
        Assert.True(window.Click("perspectiveEditorNew"));
        var perspective = window.Models.ModelHandler.Model.Perspectives.Single();
        var editor = Program.DI<IToolViewManager>()[ToolViewType.PerspectiveEditor].View;
        // The perspective editor keeps its tree in a private field, so the field is read by
        // reflection.
        var tree = (TreeList)typeof(PerspectiveEditorView).GetField("treeList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);

        perspective.Name = "Retail";
        // Columns are tagged with their perspective, and the caption follows the rename.
        var column = tree.Columns.Single(c => c.Tag == perspective);
        Assert.Equal("Retail", column.Caption);
        ((PerspectiveEditorView)editor).FilterColumns([perspective]);
        Assert.True(column.Visible);
    }

    [Fact]
    public void Edit_move_lines_moves_the_current_line_of_the_query()
    {
        using var window = new Window();
        OpenSales(window);
        window.Dialog.Path = Path.Combine(window.Folder, "Query.dax");
        File.WriteAllText(window.Dialog.Path, "EVALUATE Sales\nEVALUATE Product");
        Assert.True(window.Click("FileOpenOtherFile"));
        var query = Assert.IsType<DaxQueryView>(window.Views.CurrentDocument);
        // Puts the caret at the start of the second line, offset 15.
        query.Editor.Select("EVALUATE Sales\n".Length, 0);

        // The caret is on the last line, so moving down returns false and leaves the text as it
        // was. Moving up swaps the two lines.
        Assert.False(window.Click("EditMoveLinesDown"));
        Assert.True(window.Click("EditMoveLinesUp"));
        Assert.Equal("EVALUATE Product\nEVALUATE Sales", query.Content);
        Assert.True(window.Click("EditMoveLinesDown"));
        Assert.Equal("EVALUATE Sales\nEVALUATE Product", query.Content);
    }

    [Fact]
    public void Script_adds_a_measure_with_AddMeasure_as_one_undo_step()
    {
        UiThread.Run(() =>
        {
            using var window = new Window();
            OpenSales(window);
            var sales = window.Models.ModelHandler.Model.Tables["Sales"];
            Assert.True(window.Click("FileNewCSharpScript"));
            var script = Assert.IsType<CsharpScriptView>(window.Views.CurrentDocument);
            ((WelriTia.Shared.Services.Documents.IWorkDocumentView)script).Content = "Model.Tables[\"Sales\"].AddMeasure(\"Total Sales\", \"SUM(Sales[Amount])\");";
            _ = script.Editor.Scintilla.CalltipManager; // made on the first key press, as typing the script does

            Assert.True(window.Click("CSharpRunScript"));
            // Waits up to 60 seconds until the measure exists or a message has been shown, so a
            // script error ends the wait early.
            OptimizerTests.Pump(() => sales.Measures.Contains("Total Sales") || window.Dialog.Shown.Count > 0, () => string.Join(" | ", window.Dialog.Shown), seconds: 60);
            Assert.Equal("SUM(Sales[Amount])", sales.Measures["Total Sales"].Expression);
            // A single undo removes the measure the script added, leaving only Total.
            Assert.True(window.Click("menuEditModelUndo"));
            Assert.Equal(["Total"], sales.Measures.Select(m => m.Name));
        });
    }

    [Fact]
    public void Installing_a_package_edits_the_model_on_the_UI_thread()
    {
        UiThread.Run(() =>
        {
            // A free port for the local registry server started below.
            var port = OptimizerTests.FreePort();
            // a version never downloaded before, so the package comes from the registry
            var version = "1.0." + new Random().Next(1000, 999999);
            using var window = new Window();
            var packages = Path.Combine(window.Folder, "registry");
            Directory.CreateDirectory(packages);
            // Builds the package and writes it to the registry folder as "Lib.Join.<version>.zip".
            using (var stream = PackageBuilder.Create("Lib.Join", version).WithAuthors(["Ann"]).WithDescription("join")
                .AddDocument(LibraryDocument.Create("functions.tmdl", "createOrReplace\n\tfunction 'Lib.Join.Add' = (a, b) => a + b\n")).Build())
            using (var file = File.Create(Path.Combine(packages, "Lib.Join." + version + ".zip")))
                stream.CopyTo(file);
            using var registry = new global::DaxLibRegistry.RegistryServer(packages, port);
            registry.Start();
            // Points the package manager at the local registry. The finally block clears the
            // variable again.
            Environment.SetEnvironmentVariable(DaxPackageManagerService.RegistryUrlVariable, registry.BaseAddress.ToString());
            try
            {
                OpenSales(window, ModelDriver.SalesBim.Replace("1600", "1702"));
                var threads = new List<int>();
                ((TabularModelHandler)window.Models.ModelHandler).ObjectAdded += (s, e) => threads.Add(Thread.CurrentThread.ManagedThreadId);

                Assert.True(window.Click("ViewDaxPackageManager"));
                var view = (DaxPackageManagerView)Program.DI<IToolViewManager>()[ToolViewType.DaxPackageManager].View;
                // Waits until the listing has loaded with the one package, its details have loaded
                // and a version is selected. ErrorText is passed along with the condition.
                OptimizerTests.Pump(() => view.Loading.IsCompleted && view.Packages.Count == 1 && view.DetailsLoading.IsCompleted && view.SelectedVersion != null, () => view.ErrorText, seconds: 60);
                var install = view.InstallSelectedAsync();
                OptimizerTests.Pump(() => install.IsCompleted, seconds: 60);

                Assert.Equal("Lib.Join.Add", window.Models.ModelHandler.Model.Functions.Single().Name);
                Assert.NotEmpty(threads);
                // Every object was added on the thread running this test, which is the UI thread
                // set up by UiThread.Run.
                Assert.All(threads, id => Assert.Equal(Thread.CurrentThread.ManagedThreadId, id));
            }
            finally
            {
                Environment.SetEnvironmentVariable(DaxPackageManagerService.RegistryUrlVariable, null);
                var cache = Path.Combine(PreferencesService.TE3AppDataPath, "DaxPackages");
                // Removes cached files whose names contain this run's version, so the cache does
                // not keep them after the test.
                if (Directory.Exists(cache)) foreach (var cached in Directory.GetFiles(cache, "*" + version + "*")) File.Delete(cached);
            }
        });
    }
}
