/*
 * Tests the quick expression editor, the Messages window, the perspective editor, the serialize
 * options and the external-change watcher through the program's model manager, supplied by
 * ModelDriver. Each test writes a model file with the driver, opens it, changes it through a view
 * or service, and often saves, closes and reopens it to check that the change reached disk.
 * Selection goes through the TabularExplorerViewModel that the driver's services provide, and the
 * quick editor and message navigation follow it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Messages;
using WelriTia.TOMWrapper;
using WelriTia.UI;
using WelriTia.UI.Controls;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>The expression editor, the Messages window, the perspective editor and the serialize options, on the program's model manager.</summary>
public class EditorsTests
{
    /// <summary>
    /// Gives ToolViewManager a BarManager without a main form.
    /// </summary>
    private sealed class BarProvider(BarManager barManager) : IBarManagerProvider
    {
        public BarManager BarManager => barManager;
    }

    /// <summary>
    /// Resolves the explorer view model that the driver's service container holds; the quick editor
    /// and navigation react to its selection.
    /// </summary>
    private static TabularExplorerViewModel Explorer(ModelDriver driver) => (TabularExplorerViewModel)driver.Services.GetService(typeof(TabularExplorerViewModel));

    [Fact]
    public void Measure_expression_edited_in_the_expression_editor_is_undone_redone_and_saved()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var path = driver.WriteBim();
        manager.OpenFromFile(path, true);
        using var editor = new QuickEditorView();
        var measure = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];

        // Selecting the measure loads its expression into the quick editor, which picks a DAX
        // editor for it.
        Explorer(driver).SetSelection(new[] { measure });
        Assert.IsType<DaxEditor>(editor.Editor);
        Assert.Equal("SUM(Sales[Amount])", editor.Editor.Text);
        editor.Editor.Text = "SUM(Sales[Amount]) * 2";
        Assert.True(editor.IsDirty);
        // Commit writes the editor text to the measure and clears IsDirty.
        editor.Commit();
        Assert.Equal("SUM(Sales[Amount]) * 2", measure.Expression);
        Assert.False(editor.IsDirty);

        // Undo and Redo through the model's undo manager also update the open editor's text.
        manager.ModelHandler.UndoManager.Undo();
        Assert.Equal("SUM(Sales[Amount])", measure.Expression);
        Assert.Equal("SUM(Sales[Amount])", editor.Editor.Text);
        manager.ModelHandler.UndoManager.Redo();
        Assert.Equal("SUM(Sales[Amount]) * 2", editor.Editor.Text);

        // Saving, closing and reopening checks that the committed expression reached the file.
        Assert.True(manager.Save());
        manager.CloseModel();
        manager.OpenFromFile(path, true);
        Assert.Equal("SUM(Sales[Amount]) * 2", manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression);
    }

    [Fact]
    public void Broken_measure_is_listed_in_the_messages_window_and_going_to_it_selects_it()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var messages = new ModelMessagesService(manager, new Telemetry(Path.Combine(driver.Folder, "telemetry"), true), driver.Dialog, new PreferencesService(driver.Folder));
        var viewModel = Explorer(driver);
        var toolViews = new ToolViewManager(new BarProvider(new BarManager()));
        toolViews[ToolViewType.TabularExplorer].View = new TabularExplorerView(viewModel, manager);
        using var quickEditor = new QuickEditorView();
        toolViews[ToolViewType.QuickEditor].View = quickEditor;
        var navigation = new MessageNavigationService(manager, messages, () => new NavigationService(null, toolViews));
        using var form = new Form();
        var view = new MessagesView(messages, navigation);
        form.Controls.Add(view);
        form.Show();

        // The modified expression refers to a column that does not exist, which makes this measure
        // the single error.
        manager.OpenFromFile(driver.WriteBim(json: ModelDriver.SalesBim.Replace("COUNTROWS(Product)", "SUM(Product[Missing])")), true);
        var broken = manager.ModelHandler.Model.Tables["Product"].Measures["Products"];
        var message = Assert.Single(view.Messages, m => m.MessageType == Dax.Analyzer.Ast.MessageType.Error);
        // The message's source owner is the measure's underlying metadata object, not the wrapper.
        Assert.Equal(broken.MetadataObject, ((Dax.Analyzer.ReferencingObject)message.Source).Owner);

        view.FocusMessage(message);
        // Going to the message selects the measure in the explorer and shows its expression in the
        // quick editor with some text selected.
        view.GoToFocusedMessage();
        Assert.Same(broken, viewModel.Selection.Single());
        Assert.Equal("SUM(Product[Missing])", quickEditor.Editor.Text);
        Assert.True(quickEditor.Editor.SelectionLength > 0);

        // Fixing the expression removes the error from the view with no explicit refresh.
        broken.Expression = "COUNTROWS(Product)";
        Assert.DoesNotContain(view.Messages, m => m.MessageType == Dax.Analyzer.Ast.MessageType.Error);
        form.Close();
    }

    [Fact]
    public void Objects_included_and_excluded_in_a_perspective_through_the_perspective_editor_are_saved()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var path = driver.WriteBim();
        manager.OpenFromFile(path, true);
        using var view = new PerspectiveEditorView();
        var model = manager.ModelHandler.Model;
        Perspective.CreateNew(model, "Reporting");
        var tree = view.Data.TreeList;
        var perspective = tree.Columns["Reporting"];
        Assert.NotNull(perspective);
        var sales = model.Tables["Sales"];

        // Expands the Sales node first so its child nodes exist before FindNode searches for them.
        DevExpress.XtraTreeList.Nodes.TreeListNode Node(object obj)
        {
            tree.FindNode(n => tree.GetDataRecordByNode(n) == sales).Expanded = true;
            return tree.FindNode(n => tree.GetDataRecordByNode(n) == obj);
        }

        // Ticking the table's cell includes every column of Sales and its Total measure in the
        // perspective.
        tree.SetCellValue(Node(sales), perspective, true);
        Assert.All(sales.Columns.Cast<ITabularPerspectiveObject>().Append(sales.Measures["Total"]), o => Assert.True(o.InPerspective["Reporting"]));
        tree.SetCellValue(Node(sales.Columns["ProductKey"]), perspective, false);
        Assert.False(sales.Columns["ProductKey"].InPerspective["Reporting"]);
        // Once one child is excluded, the table's cell reads false.
        Assert.Equal(false, Node(sales).GetValue(perspective));
        // Undo restores ProductKey's inclusion, so the perspective edit was an undo step.
        manager.ModelHandler.UndoManager.Undo();
        Assert.True(sales.Columns["ProductKey"].InPerspective["Reporting"]);
        tree.SetCellValue(Node(sales.Measures["Total"]), perspective, false);

        Assert.True(manager.Save());
        manager.CloseModel();
        manager.OpenFromFile(path, true);
        sales = manager.ModelHandler.Model.Tables["Sales"];
        Assert.True(sales.Columns["Amount"].InPerspective["Reporting"]);
        Assert.False(sales.Measures["Total"].InPerspective["Reporting"]);
        // Product was never ticked, so its columns stay out of the perspective after reloading.
        Assert.False(manager.ModelHandler.Model.Tables["Product"].Columns["Name"].InPerspective["Reporting"]);
    }

    [Fact]
    public void Serialize_options_edited_for_a_tmdl_folder_are_used_by_the_next_save()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        var folder = Path.Combine(driver.Folder, "tmdl");
        Assert.True(manager.SaveTo(folder, WelriTia.TOMWrapper.Serialization.SaveFormat.TMDL));
        Assert.True(manager.CanShowSerializeOptions());
        // Reads the Sales TMDL file wherever the save placed it under the folder.
        string Sales() => File.ReadAllText(Directory.GetFiles(folder, "Sales.tmdl", SearchOption.AllDirectories).Single());
        Assert.Contains("\tmeasure", Sales());

        // the user picks indentation with spaces in the dialog and presses OK
        void Answer(object s, EventArgs e)
        {
            // Application.Idle polls until the settings dialog is open, then unsubscribes so it
            // runs only once, picks spaces and closes the dialog with OK.
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == WelriTia.UI.Resources.Strings.SerializationSettingsTitle);
            if (form == null) return;
            Application.Idle -= Answer;
            var indentation = (DevExpress.XtraEditors.ComboBoxEdit)form.Controls.Find(WelriTia.UI.Resources.Strings.Indentation, true).Single();
            indentation.EditValue = WelriTia.UI.Resources.Strings.IndentationModeSpaces;
            form.DialogResult = DialogResult.OK;
        }
        // The handler is attached before the call because the dialog is modal and blocks until it
        // is closed.
        Application.Idle += Answer;
        Assert.True(manager.ShowSerializeOptions());
        // Choosing spaces sets the indentation to 4 spaces and marks the model dirty, so Save
        // writes again.
        Assert.Equal(4, manager.ModelHandler.SerializeOptions.TmdlOptions.SpacesIndentation);
        Assert.True(manager.IsDirty);

        Assert.True(manager.Save());
        Assert.DoesNotContain("\t", Sales());
        Assert.Contains("    measure", Sales());
    }

    [Fact]
    public void Model_files_changed_outside_the_program_are_reloaded_when_the_user_agrees()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var watcher = new ModelFileWatcherService(manager, driver.Dialog);
        var path = driver.WriteBim();
        manager.OpenFromFile(path, true);
        // No external change is reported right after opening, nor after the program's own save.
        Assert.False(watcher.CheckForExternalChanges());
        manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression = "1";
        Assert.True(manager.Save());
        Assert.False(watcher.CheckForExternalChanges());

        File.WriteAllText(path, ModelDriver.SalesBim.Replace("SUM(Sales[Amount])", "SUM(Sales[Amount]) + 1"));
        // Answering No leaves the in-memory model unchanged, and the check returns false.
        driver.Dialog.Answer = DialogResult.No;
        Assert.False(watcher.CheckForExternalChanges());
        Assert.Equal("1", manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression);
        File.WriteAllText(path, ModelDriver.SalesBim.Replace("SUM(Sales[Amount])", "SUM(Sales[Amount]) + 22"));
        driver.Dialog.Answer = DialogResult.Yes;
        // Answering Yes reloads the file, so the expression from the external write replaces the
        // earlier "1".
        Assert.True(watcher.CheckForExternalChanges());
        Assert.Equal("SUM(Sales[Amount]) + 22", manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression);
    }
}
